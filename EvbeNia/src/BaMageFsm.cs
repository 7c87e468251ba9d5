/*
 * Runs a mage enemy as a state machine built on the shared enemy base, moving it between walking,
 * casting, flinching after a hit, fleeing and dying. Reaching the castle wall switches to the cast
 * state. The end of the cast animation fires CastSpell and hands control back to walking, so a
 * mage at the wall keeps casting in a loop. A hit the mage survives runs the hit state, and the
 * end of that animation starts a timed flee that returns to walking when its random timer runs
 * out. CanBuffEnemy scans the spawner's active enemies and records one eligible enemy in
 * hasteTarget or regenerationTarget.
 */
using System.Collections.Generic;
using UnityEngine;

using EvbeNia;
using EvbeNia.FsmManagement;

public class BaMageFsm : BaEnemyFsm
{
    /// <summary>
    /// Scale of the animated model on each axis. The flee state negates only X (-0.05) to mirror
    /// the mage, and restores 0.05 when it exits.
    /// </summary>
    const float MODEL_SIZE = 0.05f;

    /// <summary>
    /// castingState, enemyMageFleeingState and enemyMageHitState are each built once in the
    /// constructor and reused on every swap, so per-visit values such as timers are reset in their
    /// EnterState methods.
    /// </summary>
    protected CastingState castingState;
    protected EnemyMageFleeingState enemyMageFleeingState;
    protected EnemyMageHitState enemyMageHitState;
    /// <summary>
    /// This is the state SwapState uses when the mage reaches the castle wall.
    /// </summary>
    protected MageCastState mageCastState;

    /// <summary>
    /// Damage sent to the castle each time CastSpell runs while InRangeOfTarget is true.
    /// </summary>
    protected float castingDamage;

    /// <summary>
    /// Set by CanBuffEnemy to the first eligible enemy. It is left unchanged when no enemy
    /// qualifies, so it can still hold an earlier pick.
    /// </summary>
    protected BaEnemyFsm hasteTarget;
    protected BaEnemyFsm regenerationTarget;

    protected GameObject cloudOfDespairTarget = null;
    protected GameObject shieldTarget = null;

    protected GameObject cloudOfDespairParent;
    protected GameObject shieldParent;

    protected string myMageDeathAudio;

    public BaMageFsm(string name)
        : base(name)
    {
        castingState = new CastingState(this);
        enemyMageFleeingState = new EnemyMageFleeingState(this);
        enemyMageHitState = new EnemyMageHitState(this);

        // Both parents are looked up by name once, at construction, not on each use.
        cloudOfDespairParent = LgBaseClass.FindGameObject("CloudOfDespairReferences");
        shieldParent = LgBaseClass.FindGameObject("ShieldReferences");

        myMageDeathAudio = "MageDeath";
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void Start()
    {
        base.Start();    
    }

#region Methods
    /// <summary>
    /// Returns true when at least one active enemy can take the buff, and records the first such
    /// enemy in list order as the target. For example, with enemies [hasted, slowed, plain] and
    /// Buffs.Hasted, the first two fail and the third becomes hasteTarget. An empty list, or a buff
    /// other than Hasted or Regeneration, yields false.
    /// </summary>
    protected bool CanBuffEnemy(Buffs buff)
    {
        bool canDoBuff = false;

        List<BaEnemyFsm> activeEnemies = BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies();

        for (int i = 0; i < activeEnemies.Count; ++i)
        {
            // Stops at the first eligible enemy so a later one cannot replace the recorded target.
            // Until then each enemy's result overwrites canDoBuff.
            if (canDoBuff) { break; }
            
            BaEnemyFsm enemy = activeEnemies[i];              

            switch (buff)
            {
                case Buffs.Hasted:
                    // Each check below can only turn it false.
                    bool canReceiveHaste = true;

                    Buffs[] buffs = enemy.MyBuffs;
                    for (int j = 0; j < buffs.Length; ++j)
                    {
                        if (buffs[j] == Buffs.Hasted)
                        {
                            canReceiveHaste = false;
                        }
                    }

                    Debuffs[] debuffs = enemy.MyDebuffs;
                    for (int j = 0; j < debuffs.Length; ++j)
                    {
                        if (debuffs[j] == Debuffs.Slowed)
                        {
                            canReceiveHaste = false;
                        }
                    }

                    // These two types are excluded even when they have no buffs or debuffs.
                    if (enemy.type == BaNewEnemyType.BlackMageSkeleton || enemy.type == BaNewEnemyType.TrollBoss)
                    {
                        canReceiveHaste = false;
                    }

                    if (canReceiveHaste)
                    {
                        hasteTarget = enemy;
                    }

                    canDoBuff = canReceiveHaste;
                    break;
                case Buffs.Regeneration:
                    // Same rule as haste. Already regenerating, slowed,
                    // WhiteMageSkeleton and TrollBoss enemies are skipped.
                    bool canReceiveRegeneration = true;

                    Buffs[] hotBuffs = enemy.MyBuffs;
                    for (int j = 0; j < hotBuffs.Length; ++j)
                    {
                        if (hotBuffs[j] == Buffs.Regeneration)
                        {
                            canReceiveRegeneration = false;
                        }
                    }

                    Debuffs[] hotDebuffs = enemy.MyDebuffs;
                    for (int j = 0; j < hotDebuffs.Length; ++j)
                    {
                        if (hotDebuffs[j] == Debuffs.Slowed)
                        {
                            canReceiveRegeneration = false;
                        }
                    }

                    if (enemy.type == BaNewEnemyType.WhiteMageSkeleton || enemy.type == BaNewEnemyType.TrollBoss)
                    {
                        canReceiveRegeneration = false;
                    }

                    if (canReceiveRegeneration)
                    {
                        regenerationTarget = enemy;
                    }

                    canDoBuff = canReceiveRegeneration;
                    break;
            }
        }

        return canDoBuff;
    }

    /// <summary>
    /// The base handling runs first. Then the mage switches to the cast state, whose
    /// end-of-animation loop does the castle damage.
    /// </summary>
    public override void ReachedCastleWall()
    {
        base.ReachedCastleWall();
        SwapState(mageCastState);
    }

    /// <summary>
    /// Sends the damage straight to the level's castle.
    /// </summary>
    protected override void InflictDamageOntoCastle(float damage)
    {
        BaLevelFsm.DamageCastle(damage);
    }

    /// <summary>
    /// At the wall the spell strikes the castle; elsewhere it is the mage's own battlefield spell.
    /// </summary>
    private void CastSpell()
    {
        // InRangeOfTarget picks between castle damage and the battlefield hook. A spell is cast
        // either way.
        if (InRangeOfTarget())
        {
            InflictDamageOntoCastle(castingDamage);
        }
        else
        {
            CastOnBattlefield();
        }
    }

    /// <summary>
    /// Empty by default, so an out-of-range cast does nothing unless a subclass overrides this.
    /// </summary>
    protected virtual void CastOnBattlefield()
    {
    }

    /// <summary>
    /// Stats are changed only between BaDataGameInfo.Start and Stop, and one mage death raises both
    /// the skeleton count and the mage skeleton count. The swap to the dying state comes last,
    /// after base.Dying.
    /// </summary>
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
        // Exactly zero counts as death. For example, health 10 taking 10 damage reaches 0.0 and
        // calls Dying.
        if (Health <= 0.0f)
        {
            Dying();
        }
        else if (arrowData.Debuff != Debuffs.Stunned)
        {
            // Stunned hits skip the flinch, so the mage stays in its current state. Any other hit
            // it survives starts the hit-then-flee sequence.
            SwapState(enemyMageHitState);
        }
    }

    /// <summary>
    /// Arcane magic does half damage.
    /// </summary>
    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        // Because damage is passed by ref, halving changes the caller's value: an arcane hit of 8
        // becomes 4. Other damage types pass through unchanged.
        if (arrowData.DamageType == DamageType.Arcane)
        {
            damage *= 0.5f;
        }
    }
#endregion

#region States
    /// <summary>
    /// Plays the cast and lets the spell go as it ends. Walking then resumes, which at the wall
    /// leads straight into the next cast.
    /// </summary>
    protected class MageCastState : CastingState
    {
        private BaMageFsm mageFsm;

        public MageCastState(LgFsm parent)
            : base(parent)
        {
            mageFsm = (BaMageFsm)parent;
            // The cast animation name is copied at construction, so a later reassignment of
            // myCastAnimation does not reach this state.
            castAnimationToPlay = mageFsm.myCastAnimation;
        }

        public override void EnterState()
        {
            // The animation starts before base.EnterState, which resets the timer, plays the cast
            // sound and builds the listener for this same animation name.
            mageFsm.an.Play(castAnimationToPlay);
            base.EnterState();
        }

        public override void AnimationComplete(bool bWIllLoop)
        {
            // The spell resolves before the swap, so the castle damage or battlefield effect
            // happens even though the state is left right after.
            mageFsm.CastSpell();
            mageFsm.SwapWalkingState();
        }
    }

    protected class CastingState : AnimationListenerState
    {
        private BaMageFsm mainFsm;

        private float deltaTime;

        /// <summary>
        /// Name that EnterState uses to look up the animation state the listener watches.
        /// MageCastState sets it in its constructor.
        /// </summary>
        protected string castAnimationToPlay;

        public CastingState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaMageFsm)parent;
        }

        public override void DoUpdate()
        {
            deltaTime += GetDeltaTime();
        }

        public override void AnimationCallback(int frame)
        {
        }

        public override void AnimationComplete(bool bWIllLoop)
        {
        }

        public override void EnterState()
        {
            deltaTime = 0f;

            LgAudioManager.PlaySfx(mainFsm.myCastAudio);

            // The listener watches frame 0 of the cast animation, but this class's frame callback
            // is empty. MageCastState acts on completion instead.
            base.thisListenerObject = new LgAnimationManager.AnimationListener(
                this,
                new int[] { 0 },
                mainFsm.GetAnimationStateByName(castAnimationToPlay),
                30,
                false
            );

            base.EnterState();
        }

        public override void ExitState()
        {
            base.ExitState();
        }
    }

    //Flees offscreen at X times its normal walk speed
    protected class EnemyMageHitState : AnimationListenerState
    {
        protected BaMageFsm mainFsm;

        private float deltaTime;

        public EnemyMageHitState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaMageFsm)parent;
        }

        public override void DoUpdate()
        {
            deltaTime += GetDeltaTime();

        }

        public override void AnimationCallback(int frame)
        {
            // Only frame 2, the frame the listener is built for, plays the hit sound.
            switch (frame)
            {
                case 2:
                    LgAudioManager.PlaySfx(mainFsm.myHitAudio);
                    break;
            }
        }

        public override void AnimationComplete(bool bWIllLoop)
        {
            // The end of the flinch always leads into fleeing, and fleeing later returns the mage
            // to walking.
            mainFsm.SwapState(mainFsm.enemyMageFleeingState);
        }

        public override void EnterState()
        {
            deltaTime = 0f;

            //Don't play a hit animation if we didn't specify it
            if (mainFsm.myHitAnimation != null)
            {
                mainFsm.an.Play(mainFsm.myHitAnimation);
            }
            else
            {
                LgBaseClass.DebugLogWarning("Called EnemyMageHitState with no hit animation set!");
                // With no hit animation, the mage goes back to walking instead of flinching.
                SwapState(mainFsm.enemyBaseWalkingState);
            }

            base.thisListenerObject = new LgAnimationManager.AnimationListener(
                this,
                new int[] { 2 },
                mainFsm.GetAnimationStateByName(mainFsm.myHitAnimation),
                30,
                false
            );

            base.EnterState();
        }

        public override void ExitState()
        {
            base.ExitState();
        }
    }

    /// <summary>
    /// Moves the mage in negative local X at twice its walking speed, with a mirrored model and
    /// doubled animation speed, for a random 3 to 5 seconds. It then swaps back to walking, and
    /// ExitState undoes the scale and the animation speed.
    /// </summary>
    protected class EnemyMageFleeingState : EnemyBaseWalkingState
    {
        protected BaMageFsm mainFsm;

        private float deltaTime;

        private float timeToFlee;

        private float physicsDelay = 0f;

        private Vector3 newPosition;

        public EnemyMageFleeingState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaMageFsm)parent;
        }

        public override void AnimationCallback(int frame)
        {

        }

        public override void AnimationComplete(bool bWillLoop)
        {
            // Replays the walking animation each time the state is told an animation completed, so
            // the walk keeps cycling for the whole flee.
            mainFsm.an.Play(mainFsm.myWalkingAnimation);
        }

        /// <summary>
        /// This update does not call the base walking update, so normal walking movement is
        /// replaced while fleeing. For example, statSpeed 1.5 at 0.02 seconds per frame moves the
        /// mage 0.06 units per frame.
        /// </summary>
        public override void DoUpdate()
        {
            deltaTime += GetDeltaTime();

            // The swap happens mid-update, so the update ends there and the translate and flip
            // below are skipped.
            if (deltaTime >= timeToFlee)
            {
                mainFsm.SwapWalkingState();
                return;
            }

            //Fleeing at 2x walking speed
            mainFsm.myGameObject.transform.Translate(-mainFsm.statSpeed * 2f * GetDeltaTime(), 0f, 0f);

            // The mirror is reapplied every frame, so the model stays flipped until ExitState
            // resets the scale.
            mainFsm.MyAnimatedGameObject.transform.localScale = new Vector3(-MODEL_SIZE, MODEL_SIZE, MODEL_SIZE);

            if (physicsDelay > 0.25f)
            {
                physicsDelay = 0f;
                newPosition = mainFsm.myGameObject.transform.position;
                newPosition.y = BaLevelFsm.GetPathHeight(mainFsm.myGameObject.transform.position);
            }
        }

        public override void EnterState()
        {
            base.EnterState();

            deltaTime = 0f;
            // Each flee gets a fresh random duration, so repeated hits give differing flee times.
            timeToFlee = LgBaseClass.RandomFloat(3f, 5f);

            // Every animation state is sped up, not just walking, which is why ExitState resets
            // all of them to 1.
            foreach (AnimationState state in mainFsm.an)
            {
                state.speed = 2f;
            }

            mainFsm.an.Play(mainFsm.myWalkingAnimation);
        }

        public override void ExitState()
        {
            base.ExitState();

            // Undoes the negative X scale applied during the flee.
            mainFsm.MyAnimatedGameObject.transform.localScale = new Vector3(MODEL_SIZE, MODEL_SIZE, MODEL_SIZE);

            foreach (AnimationState state in mainFsm.an)
            {
                state.speed = 1f;
            }

            // Stops whatever animation the flee left playing.
            mainFsm.an.Stop();
        }
    }
#endregion
}
