using UnityEngine;
using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;
using EvbeNia.InternalizedFsms;

/// <summary>
/// The battlefield camera. It eases after a target that the player's swipes move along the path,
/// between the camera's starting x and the far spawn point, and jiggles when the castle is hit.
/// </summary>
public class BaCameraFsm : LgBasicCameraRigFsm
{
    /// <summary>
    /// World units the view moves for a swipe across the whole width of the screen.
    /// </summary>
    private const float SWIPE_DISTANCE = 100.0f;

    private static BaCameraFsm onlyInstance;

    private float minX;

    public BaCameraFsm(string name) : base(name)
    {
        onlyInstance = this;
        FollowingState = new SwipingState(this);
    }

    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }

    public override void Start()
    {
        GameObject target = new GameObject("CameraTarget");
        target.transform.position = Camera.main.transform.position;
        minX = target.transform.position.x;
        Start(Camera.main, target, null, false, false);
    }

    /// <summary>
    /// Knocks the camera up to magnitude off its place; the rig eases it back.
    /// </summary>
    public static void Jiggle(float magnitude)
    {
        Vector3 position = onlyInstance.camera.transform.position;
        position.x += LgBaseClass.RandomFloat(-magnitude, magnitude);
        position.y += LgBaseClass.RandomFloat(-magnitude, magnitude);
        onlyInstance.camera.transform.position = position;
    }

    private class SwipingState : LgCamRigFollowingState
    {
        protected BaCameraFsm mainFsm;

        public SwipingState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaCameraFsm)parent;
        }

        /// <summary>
        /// A swipe to the left moves the view to the right, toward the far spawn point.
        /// </summary>
        public override void DoDragging(Vector2 deltaPos, Vector2 screenPos)
        {
            Vector3 position = mainFsm.moveToObject.transform.position;
            position.x = Mathf.Clamp(position.x - deltaPos.x * SWIPE_DISTANCE, mainFsm.minX, BaLevelFsm.FarSpawnLocation.x);
            mainFsm.moveToObject.transform.position = position;
        }

        public override void EnterState()
        {
            base.EnterState();
            LgInputManager.onlyInstance.AddListener(this);
        }

        public override void ExitState()
        {
            LgInputManager.onlyInstance.RemoveListener(this);
            base.ExitState();
        }
    }
}
