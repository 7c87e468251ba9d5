using EvbeNia;

/// <summary>
/// A sprinter that runs at twice a soldier's pace and kicks up a dust cloud as it skids to a halt
/// at the castle wall.
/// </summary>
public class BaAthleteSkeletonFsm : BaMeleeFsm
{
    public BaAthleteSkeletonFsm()
        : base("AthleteFsm")
    {
        type = BaNewEnemyType.AthleteSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 5.5f;
        Health = originalHealth = BaStaticArgs.ATHLETE_HEALTH;
        meleeDamage = 5.0f;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        SwapState(enemyBaseWalkingState);
    }

    internal override void TimeIntervalFinished()
    {
    }

    public override void ReachedCastleWall()
    {
        base.ReachedCastleWall();
        BaLevelFsm.dustCloudParticles.PlayParticleAtPosition(myGameObject.transform.position);
        SwapState(meleeAttackState);
    }

    protected override void InflictDamageOntoCastle(float damage)
    {
        BaLevelFsm.DamageCastle(damage);
    }

    protected override void Dying()
    {
        base.Dying();
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }
}
