/*
 * Sets up the common melee skeleton. Spawn gives it speed, health and hit strength, places it at
 * the far spawn point and starts it walking. Reaching the wall switches it to the melee attack,
 * and dying adds a kill to the saved stats before the dying state takes over.
 */
using EvbeNia;

/// <summary>
/// The common foot soldier: walks from the far spawn point and hammers the castle wall once in
/// range. No resistances.
/// </summary>
public class BaHammerSkeletonFsm : BaMeleeFsm
{
    public BaHammerSkeletonFsm()
        : base("HammerFsm")
    {
        type = BaNewEnemyType.HammerSkeleton;

        // The death animation is picked once at construction, not on each Spawn.
        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.75f;
        Health = originalHealth = BaStaticArgs.HAMMER_HEALTH;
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
        SwapState(meleeAttackState);
    }

    protected override void InflictDamageOntoCastle(float damage)
    {
        BaLevelFsm.DamageCastle(damage);
    }

    protected override void Dying()
    {
        base.Dying();
        // The kill counter is changed between Start and Stop on the "Guest" record.
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }
}
