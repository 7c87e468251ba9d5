using EvbeNia;

/// <summary>
/// An armoured skeleton: slower than a soldier and hits harder, and its armour takes a quarter off
/// plain arrows.
/// </summary>
public class BaKnightSkeletonFsm : BaMeleeFsm
{
    public BaKnightSkeletonFsm()
        : base("KnightFsm")
    {
        type = BaNewEnemyType.KnightSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.25f;
        Health = originalHealth = BaStaticArgs.KNIGHT_HEALTH;
        meleeDamage = 7.5f;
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

    /// <summary>
    /// Normal damage is cut to three quarters, so a 10 hit becomes 7.5; other types pass through.
    /// </summary>
    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        if (arrowData.DamageType == DamageType.Normal)
        {
            damage *= 0.75f;
        }
    }
}
