using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// One of the three slots for a black mage's shield: while it plays, a trigger box on its
/// ShieldRef object stops arrows (BaCollider sees "ShieldRef" in the name and sets
/// hitShieldSpell), shown by ShieldSpell particles. BaLevelFsm plays an idle slot.
/// </summary>
public class BaShieldSpellFsm : LgFsm
{
    private const float SHIELD_DURATION = 8.0f;

    private PlayingState playingState;
    private GameObject shieldRef;
    private BoxCollider shieldCollider;

    public BaShieldSpellFsm(string name, GameObject shieldRef) : base(name)
    {
        this.shieldRef = shieldRef;
        playingState = new PlayingState(this);
    }

    public override void Start()
    {
        base.Start();
        shieldCollider = shieldRef.AddComponent<BoxCollider>();
        shieldCollider.size = new Vector3(5.0f, 15.0f, 20.0f);
        shieldCollider.isTrigger = true;
        shieldCollider.enabled = false;
    }

    /// <summary>
    /// True from the call to Play until the shield has dropped.
    /// </summary>
    public bool IsPlaying()
    {
        return !IsNullState();
    }

    public void Play()
    {
        SwapState(playingState);
    }

    private class PlayingState : LgFsmState
    {
        protected BaShieldSpellFsm mainFsm;
        private float deltaTime;

        public PlayingState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaShieldSpellFsm)parent;
        }

        public override void DoUpdate()
        {
            deltaTime += GetDeltaTime();
            if (deltaTime > SHIELD_DURATION)
            {
                mainFsm.SwapState(null);
            }
        }

        public override void EnterState()
        {
            deltaTime = 0.0f;
            mainFsm.shieldCollider.enabled = true;
            BaLevelFsm.shieldSpellParticles.EmitAtPositionForDuration(mainFsm.shieldRef.transform.position, SHIELD_DURATION);
        }

        public override void ExitState()
        {
            mainFsm.shieldCollider.enabled = false;
        }
    }
}
