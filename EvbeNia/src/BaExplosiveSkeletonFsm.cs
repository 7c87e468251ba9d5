using UnityEngine;
using EvbeNia;

/// <summary>
/// Carries a powder barrel with a lit fuse to the castle and blows itself up against the wall.
/// Fire and explosions hurt it twice as much.
/// </summary>
public class BaExplosiveSkeletonFsm : BaMeleeFsm
{
    private IParticleTicket fuseEffect;

    public BaExplosiveSkeletonFsm()
        : base("ExplosiveFsm")
    {
        type = BaNewEnemyType.ExplosiveSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.75f;
        Health = originalHealth = BaStaticArgs.EXPLOSIVE_HEALTH;
        // The blast at the wall, dealt once.
        meleeDamage = 20.0f;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        fuseEffect = BaLevelFsm.explosiveSparkParticles.RequestTicket(myGameObject.transform, new Vector3(0, 6.5f, 0));
        SwapState(enemyBaseWalkingState);
    }

    internal override void TimeIntervalFinished()
    {
    }

    /// <summary>
    /// The barrel goes off at once, damaging the castle and killing its carrier.
    /// </summary>
    public override void ReachedCastleWall()
    {
        base.ReachedCastleWall();
        BaLevelFsm.barrelExplodeParticles.PlayParticleAtPosition(myGameObject.transform.position);
        InflictDamageOntoCastle(meleeDamage);
        Health = 0.0f;
        Dying();
    }

    protected override void InflictDamageOntoCastle(float damage)
    {
        BaLevelFsm.DamageCastle(damage);
    }

    protected override void Dying()
    {
        base.Dying();
        fuseEffect.ReturnTicket();
        BaLevelFsm.skeletonExplodeParticles.PlayParticleAtPosition(myGameObject.transform.position);
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }

    /// <summary>
    /// Arrows strike the barrel, which throws splinters.
    /// </summary>
    protected override void HandleHit()
    {
        BaLevelFsm.barrelHitParticles.PlayParticleAtPosition(myGameObject.transform.position + new Vector3(0, 4.25f, 0));
    }

    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        switch (arrowData.DamageType)
        {
            case DamageType.Fire:
            case DamageType.Explosive:
                damage *= 2;
                break;
        }
    }
}
