using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// The black mage: every few seconds on the march it stops to raise a shield or a cloud of despair
/// over the battlefield, and at the castle it casts at the wall. Arcane magic does half damage.
/// </summary>
public class BaMageSkeletonFsm : BaMageFsm
{
    private MageCastState mageCastState;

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

    public override void ReachedCastleWall()
    {
        base.ReachedCastleWall();
        SwapState(mageCastState);
    }

    protected override void InflictDamageOntoCastle(float damage)
    {
        BaLevelFsm.DamageCastle(damage);
    }

    /// <summary>
    /// At the wall the spell strikes the castle. Elsewhere it raises a shield or a cloud, picked at
    /// random while both are free.
    /// </summary>
    private void CastSpell()
    {
        if (InRangeOfTarget())
        {
            InflictDamageOntoCastle(castingDamage);
        }
        else if (BaLevelFsm.ShouldSpawnShield() && (!BaLevelFsm.ShouldSpawnCloud() || LgBaseClass.RandomInt(0, 1) == 0))
        {
            BaLevelFsm.SpawnShield();
        }
        else
        {
            BaLevelFsm.SpawnCloudOfDespair();
        }
    }

    protected override void Dying()
    {
        base.Dying();
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.MageSkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }

    /// <summary>
    /// A mage that survives a hit flinches and then flees for a few seconds.
    /// </summary>
    protected override void HandleHealthAndDeath(ref float damage, ref ArrowData arrowData)
    {
        Health -= damage;
        if (Health <= 0.0f)
        {
            Dying();
        }
        else if (arrowData.Debuff != Debuffs.Stunned)
        {
            SwapState(enemyMageHitState);
        }
    }

    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        if (arrowData.DamageType == DamageType.Arcane)
        {
            damage *= 0.5f;
        }
    }

    /// <summary>
    /// Plays the cast and lets the spell go as it ends. Walking then resumes, which at the wall
    /// leads straight into the next cast.
    /// </summary>
    private class MageCastState : CastingState
    {
        private BaMageSkeletonFsm mageFsm;

        public MageCastState(LgFsm parent)
            : base(parent)
        {
            mageFsm = (BaMageSkeletonFsm)parent;
            castAnimationToPlay = mageFsm.myCastAnimation;
        }

        public override void EnterState()
        {
            mageFsm.an.Play(castAnimationToPlay);
            base.EnterState();
        }

        public override void AnimationComplete(bool bWIllLoop)
        {
            mageFsm.CastSpell();
            mageFsm.SwapWalkingState();
        }
    }
}
