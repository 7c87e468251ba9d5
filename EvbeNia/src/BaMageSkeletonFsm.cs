using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// The black mage: every few seconds on the march it stops to raise a shield or a cloud of despair
/// over the battlefield, and at the castle it casts at the wall. Arcane magic does half damage.
/// </summary>
public class BaMageSkeletonFsm : BaMageFsm
{
    public BaMageSkeletonFsm()
        : base("MageFsm")
    {
        type = BaNewEnemyType.BlackMageSkeleton;

        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myCastAnimation = "Cast0";
        // The dying state then plays the mage's own death cry.
        deathSounds = new string[] { myMageDeathAudio };
        enemyIntervalLength = 10.0f;
        mageCastState = new MageCastState(this);
    }

    public override void Spawn()
    {
        base.Spawn();

        Speed = originalSpeed = 2.25f;
        Health = originalHealth = BaStaticArgs.MAGE_HEALTH;
        castingDamage = 5.0f;
        myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        ResetTimeInterval();
        SwapState(enemyBaseWalkingState);
    }

    /// <summary>
    /// Only a walking mage stops to cast, and only while a shield or cloud is free.
    /// </summary>
    internal override void TimeIntervalFinished()
    {
        if (CurrentState == enemyBaseWalkingState && (BaLevelFsm.CanCastShield() || BaLevelFsm.CanCastCloudOfDespair()))
        {
            SwapState(mageCastState);
        }
    }

    /// <summary>
    /// Raises a shield or a cloud, picked at random while both are free.
    /// </summary>
    protected override void CastOnBattlefield()
    {
        if (BaLevelFsm.ShouldSpawnShield() && (!BaLevelFsm.ShouldSpawnCloud() || LgBaseClass.RandomInt(0, 1) == 0))
        {
            BaLevelFsm.SpawnShield();
        }
        else
        {
            BaLevelFsm.SpawnCloudOfDespair();
        }
    }
}
