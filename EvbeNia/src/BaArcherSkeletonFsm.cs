using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// A skeleton archer: walks to one of the two archer stops and shoots arrows at the castle from
/// there until it dies.
/// </summary>
public class BaArcherSkeletonFsm : BaMissleFsm
{
    private ArcherWalkingState archerWalkingState;
    private GameObject stopRef;

    public BaArcherSkeletonFsm()
        : base("ArcherFsm")
    {
        type = BaNewEnemyType.ArcherSkeleton;
        archerWalkingState = new ArcherWalkingState(this);

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Shoot0";
        missleType = ArrowType.BasicArrows;
        // Each archer keeps one of the two stops for all its lives, so a group spreads over both.
        stopRef = LgBaseClass.FindGameObject("ArcherStop" + LgBaseClass.RandomInt(1, 2) + "Ref");
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.5f;
        Health = originalHealth = BaStaticArgs.ARCHER_HEALTH;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        SwapState(archerWalkingState);
    }

    internal override void TimeIntervalFinished()
    {
    }

    public override void ReachedCastleWall()
    {
        base.ReachedCastleWall();
        SwapState(missleAttackState);
    }

    /// <summary>
    /// Hits and stuns end in the archer's own walk, which goes straight back to shooting once past
    /// the stop.
    /// </summary>
    protected override void SwapWalkingState()
    {
        SwapState(archerWalkingState);
    }

    protected override void Dying()
    {
        base.Dying();
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }

    private class ArcherWalkingState : EnemyBaseWalkingState
    {
        private BaArcherSkeletonFsm mainFsm;

        public ArcherWalkingState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaArcherSkeletonFsm)parent;
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            // As with the Infernal's checkpoints, the stop counts as reached once x drops below it.
            if (mainFsm.myGameObject.transform.position.x < mainFsm.stopRef.transform.position.x)
            {
                mainFsm.SwapState(mainFsm.missleAttackState);
            }
        }
    }
}
