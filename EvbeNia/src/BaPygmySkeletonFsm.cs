using EvbeNia;

/// <summary>
/// A small, quick minion that comes in swarms and barely scratches the wall. Its type is set
/// before Start so that SetCollider gives it the smaller box.
/// </summary>
public class BaPygmySkeletonFsm : BaMeleeFsm
{
    public BaPygmySkeletonFsm()
        : base("PygmyFsm")
    {
        type = BaNewEnemyType.PygmySkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 3.5f;
        Health = originalHealth = BaStaticArgs.PYGMY_HEALTH;
        meleeDamage = 2.5f;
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
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }
}
