using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// One of the three slots for a black mage's cloud of despair: a CloudSpell cloud that hangs over
/// its CloudOfDespairRef for CLOUD_DURATION seconds. BaLevelFsm plays an idle slot.
/// </summary>
public class BaCloudOfDespairFsm : LgFsm
{
    private const float CLOUD_DURATION = 10.0f;

    private PlayingState playingState;
    private Vector3 position;

    public BaCloudOfDespairFsm(string name, Vector3 position) : base(name)
    {
        this.position = position;
        playingState = new PlayingState(this);
    }

    /// <summary>
    /// True from the call to Play until the cloud has gone.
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
        protected BaCloudOfDespairFsm mainFsm;
        private float deltaTime;

        public PlayingState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaCloudOfDespairFsm)parent;
        }

        public override void DoUpdate()
        {
            deltaTime += GetDeltaTime();
            if (deltaTime > CLOUD_DURATION)
            {
                mainFsm.SwapState(null);
            }
        }

        public override void EnterState()
        {
            deltaTime = 0.0f;
            BaLevelFsm.cloudOfDespairParticles.EmitAtPositionForDuration(mainFsm.position, CLOUD_DURATION);
        }
    }
}
