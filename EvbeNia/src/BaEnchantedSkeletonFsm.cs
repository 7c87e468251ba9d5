using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// The white mage, the enchanted skeleton: every few seconds on the march it stops to haste or heal
/// an ally, and at the castle it casts at the wall. Arcane magic does half damage.
/// </summary>
public class BaEnchantedSkeletonFsm : BaMageFsm
{
    public BaEnchantedSkeletonFsm()
        : base("EnchantedFsm")
    {
        type = BaNewEnemyType.WhiteMageSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myCastAnimation = "Cast0";
        // The dying state then plays the mage's own death cry.
        deathSounds = new string[] { myMageDeathAudio };
        enemyIntervalLength = 8.0f;
        mageCastState = new MageCastState(this);
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.25f;
        Health = originalHealth = BaStaticArgs.ENCHANTED_HEALTH;
        castingDamage = 2.5f;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        ResetTimeInterval();
        SwapState(enemyBaseWalkingState);
    }

    /// <summary>
    /// Only a walking mage stops to cast, and only while some ally can take haste or regeneration.
    /// </summary>
    internal override void TimeIntervalFinished()
    {
        if (CurrentState == enemyBaseWalkingState && (CanBuffEnemy(Buffs.Hasted) || CanBuffEnemy(Buffs.Regeneration)))
        {
            SwapState(mageCastState);
        }
    }

    /// <summary>
    /// Hastes the first ally that can take it, or else heals one; the allies are looked up again as
    /// the spell goes off.
    /// </summary>
    protected override void CastOnBattlefield()
    {
        if (CanBuffEnemy(Buffs.Hasted))
        {
            hasteTarget.AddBuff(Buffs.Hasted);
        }
        else if (CanBuffEnemy(Buffs.Regeneration))
        {
            regenerationTarget.AddBuff(Buffs.Regeneration);
        }
    }
}
