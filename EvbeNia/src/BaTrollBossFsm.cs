using UnityEngine;
using EvbeNia;

/// <summary>
/// The troll boss, Charles: enters from the boss spawn point, slow and heavy, hits the wall hard.
/// Stuns and knockback do not move him, and fire hurts him half as much again.
/// </summary>
public class BaTrollBossFsm : BaMeleeFsm
{
    public BaTrollBossFsm()
        : base("TrollBossFsm")
    {
        type = BaNewEnemyType.TrollBoss;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myAttackAnimation = "Melee0";
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 1.5f;
        Health = originalHealth = BaStaticArgs.TROLL_HEALTH;
        meleeDamage = 15.0f;
        myGameObject.transform.position = BaLevelFsm.BossSpawnLocation;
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

    /// <summary>
    /// Counts the kill in the boss stats and marks the boss as beaten for the quests.
    /// </summary>
    protected override void Dying()
    {
        base.Dying();
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.BossesKilled++;
        BaDataGameInfo.Stop();
        BaDataPlayer.Start("Guest");
        BaDataPlayer.BossKilledArray[0] = true;
        BaDataPlayer.Stop();
        SwapState(enemyBaseDyingState);
    }

    protected override void HandleHit()
    {
        BaLevelFsm.trollBossHitParticles.PlayParticleAtPosition(myGameObject.transform.position + new Vector3(0, 4.25f, 0));
    }

    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        if (arrowData.DamageType == DamageType.Fire)
        {
            damage *= 1.5f;
        }
    }

    protected override void HandleStun()
    {
    }

    public override void HandleDirectTargetKnockback(float amount)
    {
    }
}
