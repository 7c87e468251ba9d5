using EvbeNia;

/// <summary>
/// A fast, hard-hitting sneak. Every few seconds on the march it vanishes in a puff of smoke and
/// reappears a little closer to the castle.
/// </summary>
public class BaAssassinSkeletonFsm : BaMeleeFsm
{
    /// <summary>
    /// World units skipped by one vanish, along the walking direction.
    /// </summary>
    private const float VANISH_DISTANCE = 8.0f;

    public BaAssassinSkeletonFsm()
        : base("AssassinFsm")
    {
        type = BaNewEnemyType.AssassinSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
        enemyIntervalLength = 5.0f;
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 4.0f;
        Health = originalHealth = BaStaticArgs.ASSASSIN_HEALTH;
        meleeDamage = 10.0f;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        ResetTimeInterval();
        SwapState(enemyBaseWalkingState);
    }

    /// <summary>
    /// Vanishes only while walking and still out of range, so it never lands past the wall. A
    /// pooled or hit assassin stays put.
    /// </summary>
    internal override void TimeIntervalFinished()
    {
        if (CurrentState == enemyBaseWalkingState && !InRangeOfTarget())
        {
            BaLevelFsm.assassinSmokeParticles.PlayParticleAtPosition(myGameObject.transform.position);
            myGameObject.transform.Translate(VANISH_DISTANCE, 0f, 0f);
            BaLevelFsm.assassinSmokeParticles.PlayParticleAtPosition(myGameObject.transform.position);
        }
    }

    public override void ReachedCastleWall()
    {
        base.ReachedCastleWall();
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
