using UnityEngine;
using EvbeNia;

/// <summary>
/// A miner with a candle on his helmet and a pickaxe. Used to blasting, he takes half damage from
/// explosions.
/// </summary>
public class BaMinerSkeletonFsm : BaMeleeFsm
{
    private IParticleTicket candleEffect;

    public BaMinerSkeletonFsm()
        : base("MinerFsm")
    {
        type = BaNewEnemyType.MinerSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.5f;
        Health = originalHealth = BaStaticArgs.MINER_HEALTH;
        meleeDamage = 5.0f;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        // The candle rides on the root at head height until the miner dies.
        candleEffect = BaLevelFsm.minerCandleParticles.RequestTicket(myGameObject.transform, new Vector3(0, 6.5f, 0));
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
        candleEffect.ReturnTicket();
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }

    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        if (arrowData.DamageType == DamageType.Explosive)
        {
            damage *= 0.5f;
        }
    }
}
