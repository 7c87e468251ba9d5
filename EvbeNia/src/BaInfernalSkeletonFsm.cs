/*
 * Runs one enemy skeleton as a state machine that walks toward the castle, casts skull projectiles
 * and charges between casts. A second, private state machine (chargeHandler) counts charge time
 * and grows a particle effect with it. Spawn places the skeleton, starts the timer and enters
 * walking. Walking checks the two checkpoints every frame: passing the first triggers a cast, and
 * passing the second triggers charging. Charging waits for a full 8-second charge, then casts.
 * Every cast, on exit, resets the timer. Incoming damage is scaled by element, and unstunned hits
 * interrupt into the hit or cast state.
 */
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

public class BaInfernalSkeletonFsm : BaMissleFsm
{
    private const float MODEL_SIZE = 0.05f;
    public BaInfernalSkeletonFsm.InfernalWalkingState infernalWalkingState;
    public BaInfernalSkeletonFsm.InfernalHitState infernalHitState;
    BaInfernalSkeletonFsm.InfernalCastState infernalCastState;
    BaInfernalSkeletonFsm.InfernalChargeState infernalChargeState;
    float walkLength;
    float idleLength;

    /// <summary>
    /// Assigned by the charge timer's IdleState each time it enters; its particle systems are the
    /// ones resized as charge builds.
    /// </summary>
    public IParticleTicket flameEffect;
    /// <summary>
    /// Static, so every construction replaces the shared reference with a newly instantiated copy.
    /// </summary>
    public static GameObject infernalFireball;

    /// <summary>
    /// Checkpoint markers found by name; only their x positions are compared in ReachedCheckpoint.
    /// </summary>
    GameObject ref1;
    GameObject ref2;
    /// <summary>
    /// Starts at ref1 and is moved to ref2 once the first checkpoint is passed; it is never set
    /// back to ref1 in this class.
    /// </summary>
    GameObject currentTarget;
    /// <summary>
    /// Read by the charge state, reset when the cast state exits, and stopped in Dying.
    /// </summary>
    private ChargeTimerClass chargeHandler;

    public BaInfernalSkeletonFsm() : base("InfernalFsm")
    {
        type = BaNewEnemyType.InfernalSkeleton;
        this.infernalWalkingState = new BaInfernalSkeletonFsm.InfernalWalkingState(this);
        this.infernalCastState = new BaInfernalSkeletonFsm.InfernalCastState(this);
        this.infernalChargeState = new BaInfernalSkeletonFsm.InfernalChargeState(this);
        this.infernalHitState = new BaInfernalSkeletonFsm.InfernalHitState(this);
        
        this.myWalkingAnimation = "Walk0";
        // Picked once per construction, so a reused instance keeps the same death animation across
        // spawns.
        myDeathAnimation = "Death" + LgBaseClass.RandomInt(0, 2);
        myHitAnimation = "Hit0";
        myStunAnimations = new string[] { "Zapped0", "Zapped1", "Zapped2" };
        
        myHitAudio = "ArrowHitInfernal";

        ref1 = LgBaseClass.FindGameObject("ArcherStop1Ref");
        ref2 = LgBaseClass.FindGameObject("ArcherStop2Ref");
        currentTarget = ref1;

        // Spawn later sets this to 15, so 75 holds only until the first spawn.
        missleDamage = 75f;
        infernalFireball = Object.Instantiate(LgBaseClass.FindGameObject("InfernalFireball")) as GameObject;
        // A trigger collider needs a rigidbody on one side to raise trigger events in Unity;
        // kinematic without gravity keeps physics from moving the fireball.
        infernalFireball.AddComponent<BoxCollider>();
        infernalFireball.GetComponent<BoxCollider>().size = new Vector3(5, 5, 5);
        infernalFireball.GetComponent<BoxCollider>().isTrigger = true;
        infernalFireball.AddComponent<Rigidbody>();
        infernalFireball.GetComponent<Rigidbody>().useGravity = false;
        infernalFireball.GetComponent<Rigidbody>().isKinematic = true;

        chargeHandler = new ChargeTimerClass(this);
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void Start(GameObject spawnObject)
    {
        LgBaseClass.DebugLog("Starting an Infernal Skeleton");
        base.Start(spawnObject);
    }

    public override void Spawn()
    {
        base.Spawn();
        LgBaseClass.DebugLog("Begin Infernal Spawn");
        // Setting both current and original values means later resets back to the original use
        // these same numbers.
        this.Speed = this.originalSpeed = 2.75f;
        this.Health = this.originalHealth = BaStaticArgs.INFERNAL_HEALTH;
        this.missleDamage = 15;

        // Positioned after base.Spawn so this location takes effect last.
        this.myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;

        // Starting the timer enters its IdleState, which requests the flame particles and begins
        // accumulating charge from zero.
        chargeHandler.Start();
        
        LgBaseClass.DebugLog("End Infernal Spawn");
        
        SwapState(this.infernalWalkingState);            
    }

    /// <summary>
    /// Intentionally empty: nothing happens when the base interval elapses.
    /// </summary>
    internal override void TimeIntervalFinished()
    {
    }

    public override void ReachedCastleWall() 
    {
        LgBaseClass.DebugLog("Reached-Castle-Wall");
        base.ReachedCastleWall();
        // Casting at the wall reuses the cast state, so its exit also resets the charge timer.
        SwapState(this.infernalCastState);        
    }
    
    protected override void InflictDamageOntoCastle(float damage)
    {
        BaLevelFsm.DamageCastle(damage);
    }

    protected override void Dying()
    {
        base.Dying();
        
        // stop cold damage
        this.chargeHandler.Stop();
        
        // The stat update is bracketed by Start and Stop on the game info store.
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled++;
        BaDataGameInfo.Stop();
        SwapState(this.enemyBaseDyingState);
    }

    /// <summary>
    /// Scales damage in place before health is reduced. Example: 40 fire damage becomes 20, 40 cold
    /// becomes 80, and any other type stays 40.
    /// </summary>
    protected override void HandleDamage(ref float damage, ref ArrowData arrowData)
    {
        switch (arrowData.DamageType)
        {
        case DamageType.Fire:
            damage = damage * .5f;
            break;
        case DamageType.Cold:
            damage = damage * 2f;
            break;
        }
    }

    protected override void HandleHealthAndDeath(ref float damage, ref ArrowData arrowData)
    {
        // Health is reduced before the death check. A killing blow always goes to Dying, whatever
        // debuff the arrow carries.
        Health -= damage;
        if (Health <= 0) 
        {
            Dying();
        }
        else 
        {
            // A stunning hit still removes health but causes no state change here.
            if (arrowData.Debuff != Debuffs.Stunned) 
            {
                // infernal charge state and stunned seem to be inconsistently connected
                if (this.CurrentState != this.infernalChargeState)
                {
                    SwapState(this.infernalHitState);
                }
                else
                {
                    // Being hit while charging cuts the charge short and forces an immediate cast
                    // instead of a hit reaction.
                    SwapState(this.infernalCastState);
                }
            }
        }
    }

    /// <summary>
    /// Called each walking frame and on entering walking. Both checks run in the same call, so if
    /// the position is already left of both refs, the cast swap is followed at once by the charge
    /// swap. Once the skeleton is left of ref2, every call sends it back to charging, so it settles
    /// into a charge-then-cast loop there.
    /// </summary>
    void ReachedCheckpoint()
    {
        if (this.currentTarget == this.ref1)		
		{
            // "Passed" means the skeleton's x is smaller than the marker's x; y and z are ignored.
            if (this.myGameObject.transform.position.x < currentTarget.transform.position.x) 
            {
                currentTarget = ref2;
                SwapState(this.infernalCastState);
            }
        }
        if (this.currentTarget == this.ref2)
        {
            if (this.myGameObject.transform.position.x < currentTarget.transform.position.x)
            {
                SwapState(this.infernalChargeState);
            }
        }
    }

    public void FireWeapon()
    {
        GameObject orgin    = LgBaseClass.FindGameObject("ArrowOriginRef");
        // Aims at the arrow origin with x and y each scaled by a random factor of 0.8 to 1.2,
        // keeping z. Example: an origin at (10, 4, z) gives a target x of 8 to 12 and y of 3.2 to
        // 4.8.
        BaArrowManager.onlyInstance.FireEnemyArrow( ArrowType.InfernalSkull,
                                                    this.myGameObject.transform.position,
                                                    new Vector3(LgBaseClass.RandomFloat(.8f,1.2f)*orgin.transform.position.x, LgBaseClass.RandomFloat(.8f,1.2f)*orgin.transform.position.y, orgin.transform.position.z));
    }

    #region Nested Classes
    /// <summary>
    /// Plays the hit animation once, sounds the hit audio at frame 2 and returns to walking when
    /// the clip ends.
    /// </summary>
    public class InfernalHitState : BaEnemyFsm.AnimationListenerState
    {
        protected BaInfernalSkeletonFsm  mainFsm;
        private float                    deltaTime;

        public InfernalHitState(EvbeNia.FsmManagement.LgFsm parent) : base(parent)
        {
            mainFsm = (BaInfernalSkeletonFsm)parent;
        }
        
        public override void DoUpdate()
        {
            this.deltaTime += GetDeltaTime(); 
        }

        public override void AnimationCallback(int frame)
        {
            LgBaseClass.DebugLog("Callback", "LgAnimationManager");
            switch (frame)
            {
                // Frame 2 is the only frame registered with this state's listener, so it is the
                // only case that can arrive.
                case 2:
                    EvbeNia.LgAudioManager.PlaySfx(this.mainFsm.myHitAudio);
                    break;
            }
        }
        
        public override void AnimationComplete(bool bWillLoop)        
        {
            LgBaseClass.DebugLog("Callback", "LgAnimationManager");
            // Completion always resumes walking, whose entry re-runs the checkpoint test.
            this.mainFsm.SwapState(this.mainFsm.infernalWalkingState);
        }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("EnterState() - BaEnemyFsm : EnemyBaseHitState");
            this.deltaTime = 0f;
            // Without a hit animation the state falls straight back to walking.
            if (this.mainFsm.myHitAnimation != null)
            {
                mainFsm.an.Play(this.mainFsm.myHitAnimation);
            }
            else
            {
                LgBaseClass.DebugLogWarning("Called EnemyBaseHitState with no hit animation set!");
                mainFsm.SwapState(mainFsm.infernalWalkingState);
            }
            // The last argument matches whether the state replays its clip: true for walking and
            // charge, false for hit and cast.
            this.thisListenerObject = new EvbeNia.LgAnimationManager.AnimationListener(this,
                                                                                        new int[] { 2 },
                                                                                        this.mainFsm.GetAnimationStateByName(this.mainFsm.myHitAnimation),
                                                                                        30,
                                                                                        false);
            base.EnterState();
        }
        
        public override void ExitState()
        {
            LgBaseClass.DebugLog("ExitState() - BaEnemyFsm : EnemyBaseHitState");
            base.ExitState();
        }
    }    

    /// <summary>
    /// Moves the skeleton along its local x axis at statSpeed and keeps it on the path height,
    /// loops the walk clip and tests checkpoints every frame.
    /// </summary>
    public class InfernalWalkingState : BaEnemyFsm.AnimationListenerState
    {
        protected BaInfernalSkeletonFsm  mainFsm;
        private float                    deltaTime;
        private float                    physicsDelay;

        private Vector3 newPosition;

        public InfernalWalkingState(EvbeNia.FsmManagement.LgFsm parent) : base(parent)
        {
            mainFsm = (BaInfernalSkeletonFsm)parent;
        }
        
        public override void DoUpdate()
        {
            this.deltaTime += GetDeltaTime();
            physicsDelay += GetDeltaTime();
            
            // Distance per frame is speed times frame time, so movement does not depend on frame
            // rate.
            mainFsm.myGameObject.transform.Translate(mainFsm.statSpeed * GetDeltaTime(), 0, 0);
            // Blends the current y toward the last sampled path height using skeletonLerpRate.
            // Example: with a rate of 0.9, y of 10 and target 0, y becomes 9. Until the first
            // sample, newPosition is Vector3.zero, so the blend pulls toward y = 0.
            mainFsm.MyGameObject.transform.position = new Vector3(mainFsm.MyGameObject.transform.position.x, mainFsm.MyGameObject.transform.position.y * skeletonLerpRate + newPosition.y * (1f - skeletonLerpRate), mainFsm.MyGameObject.transform.position.z);

            // The path height is sampled only every quarter second. Each sample snaps y to the
            // path and becomes the blend target for the frames that follow.
            if (physicsDelay > .25f)
            {
                physicsDelay = 0;
                newPosition = mainFsm.myGameObject.transform.position;
                newPosition.y = BaLevelFsm.GetPathHeight(mainFsm.myGameObject.transform.position);
                mainFsm.myGameObject.transform.position = newPosition;
            }
            mainFsm.ReachedCheckpoint();
        }

        /// <summary>
        /// The walk clip is replayed on completion so walking never stops animating.
        /// </summary>
        public override void AnimationComplete(bool bWIllLoop)        
        {
            this.mainFsm.an.Play(this.mainFsm.myWalkingAnimation);
        }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("EnterState InfernalWalkingState");

            // Tested before the clip and listener are set up, so re-entering walk left of ref2
            // swaps straight back to charging.
            mainFsm.ReachedCheckpoint();
            this.deltaTime = 0f;
            
            mainFsm.an.Play(this.mainFsm.myWalkingAnimation);
            this.thisListenerObject = new EvbeNia.LgAnimationManager.AnimationListener(this,
                                                                                        new int[] { },
                                                                                        this.mainFsm.GetAnimationStateByName(this.mainFsm.myWalkingAnimation),
                                                                                        30,
                                                                                        true);
            base.EnterState();
        }
        
        public override void ExitState()
        {
            LgBaseClass.DebugLog("ExitState InfernalWalkingState");
            base.ExitState();
        }
    }    

    /// <summary>
    /// Plays ReleaseCast0 once, launches a skull at frame 21 and then returns to walking.
    /// </summary>
    class InfernalCastState : BaEnemyFsm.AnimationListenerState
    {
        protected BaInfernalSkeletonFsm  mainFsm;
        private float                    deltaTime;

        public InfernalCastState(EvbeNia.FsmManagement.LgFsm parent) : base(parent)
        {
            mainFsm = (BaInfernalSkeletonFsm)parent;
        }
        
        public override void DoUpdate()
        {
            this.deltaTime += GetDeltaTime(); 
        }
        
        public override void AnimationComplete(bool bWIllLoop)        
        {
            mainFsm.SwapState(mainFsm.infernalWalkingState);
        }
        
        public override void AnimationCallback(int frame)
        {
            switch (frame)
            {
                case 21:
                    // The projectile starts at the Bip01 bone, not the object's root. The target
                    // uses the same 0.8 to 1.2 jitter as FireWeapon but is raised 5 units on y.
                    GameObject orgin            = LgBaseClass.FindGameObject("ArrowOriginRef");
                    Transform bip01             = LgBaseClass.FindChildObject(mainFsm.myGameObject.transform, "Bip01");
                    BaArrowManager.onlyInstance.FireEnemyArrow( ArrowType.InfernalSkull,
                                                                bip01.position,
                                                                new Vector3(LgBaseClass.RandomFloat(.8f,1.2f)*orgin.transform.position.x, LgBaseClass.RandomFloat(.8f,1.2f)*orgin.transform.position.y + 5f, orgin.transform.position.z));
                    break;
            }
        }

        public override void EnterState()
        {
            this.deltaTime = 0f;
         
            mainFsm.an.Play("ReleaseCast0");            
            this.thisListenerObject = new EvbeNia.LgAnimationManager.AnimationListener(this,
                                                                                        new int[] { 21 },
                                                                                        this.mainFsm.GetAnimationStateByName("ReleaseCast0"),
                                                                                        30,
                                                                                        false);
            base.EnterState();
        }
        
        public override void ExitState()
        {
            // Resetting on exit means every cast, whatever triggered it, restarts the 8-second
            // charge from zero.
            this.mainFsm.chargeHandler.ResetTimer();
            base.ExitState();
        }
    }   
    
    /// <summary>
    /// Loops ChargeCast0 until the charge timer is full, then casts.
    /// </summary>
    class InfernalChargeState : BaEnemyFsm.AnimationListenerState
    {
        protected BaInfernalSkeletonFsm  mainFsm;
        private float                    deltaTime;

        public InfernalChargeState(EvbeNia.FsmManagement.LgFsm parent) : base(parent)
        {
            mainFsm = (BaInfernalSkeletonFsm)parent;
        }
        
        public override void DoUpdate()
        {
            this.deltaTime += GetDeltaTime();
            // GetChargePower is clamped at MAX_TIMER, so this test becomes true the first frame
            // the timer reaches 8 seconds.
            if (this.mainFsm.chargeHandler.GetChargePower() >= mainFsm.chargeHandler.GetMaxChargeAmount())
            {
                mainFsm.SwapState(mainFsm.infernalCastState);
            }
        }
        
        public override void AnimationComplete(bool bWIllLoop)        
        {
            // The charge clip is restarted on completion so it keeps playing for as long as
            // charging lasts.
            this.mainFsm.an.Play("ChargeCast0");
        }

        public override void EnterState()
        {
            this.deltaTime = 0f;
            
            mainFsm.an.Play("ChargeCast0");
            this.thisListenerObject = new EvbeNia.LgAnimationManager.AnimationListener(this,
                                                                                        new int[] { },
                                                                                        this.mainFsm.GetAnimationStateByName("ChargeCast0"),
                                                                                        30,
                                                                                        true);
            base.EnterState();
        }
        
        public override void ExitState()
        {
            base.ExitState();
        }
    }    

    /// <summary>
    /// A separate LgFsm with a single state that sums frame time into chargeTimer and scales three
    /// particle systems with it. The owner reads and resets the timer through the public methods.
    /// </summary>
    private class ChargeTimerClass : LgFsm
    {
        #region Constants

        /// <summary>
        /// Charge is counted in the same time units as GetDeltaTime, so a full charge takes 8 of
        /// them.
        /// </summary>
        private const float         MAX_TIMER = 8f;
        /// <summary>
        /// Each MIN and MAX pair bounds the start size of one particle system, from empty to full
        /// charge.
        /// </summary>
        private const float         MIN_EFFECT_SIZE = .5f;
        private const float         MAX_EFFECT_SIZE = 1.35f;
        private const float         MIN_COLD_SIZE = .5f;
        private const float         MAX_COLD_SIZE = 2.625f;
        private const float         MIN_SMOKE_SIZE = .5f;
        private const float         MAX_SMOKE_SIZE = 2.99f;

        #endregion Constants

        #region Private Variables

        // states
        private IdleState       idleState;
        
        // other stuff
        private BaInfernalSkeletonFsm   mainFsm;
        /// <summary>
        /// This value is not capped; it keeps growing past MAX_TIMER until ResetTimer is called,
        /// and readers get a clamped copy.
        /// </summary>
        public float            chargeTimer;

        #endregion Private Variables

        #region Public Methods

        public ChargeTimerClass(BaInfernalSkeletonFsm parentFsm) : base ("ChargeTimerClass")
        {
            LgBaseClass.DebugLog("start constructor of ChargeTimerClass");
            
            // create states
            this.idleState      = new IdleState(this);

            // construct vars
            mainFsm             = parentFsm;
            chargeTimer         = 0f;
            LgBaseClass.DebugLog("end constructor of ChargeTimerClass");
        }

        public override void Start()
        {
            base.Start();
            // Entering idle is what begins counting and attaches the particle effect, so Start
            // must run before charge is read.
            SwapState(idleState);
            LgBaseClass.DebugLog("end Start() of ChargeTimerClass");
        }
        
        public override void Destroy()
        {
            base.Destroy();
        }
        
        public float GetChargePower()
        {
             // Example: a timer of 9.3 returns 8, and a timer of 3 returns 3.
             return Mathf.Clamp(this.chargeTimer, 0f, ChargeTimerClass.MAX_TIMER);
        }
        
        public float GetMaxChargeAmount()
        {
             return ChargeTimerClass.MAX_TIMER;
        }
        
        public void ResetTimer()
        {
            this.chargeTimer = 0f;
        }

        #endregion Public Methods

        #region Private Subclasses

        /// <summary>
        /// The timer's only state: adds frame time every update and maps the charge fraction onto
        /// the three particle start sizes.
        /// </summary>
        private class IdleState : LgFsmState
        {
            protected ChargeTimerClass      mainFsm;
            private float                   deltaTime;

            // vars
            private ParticleSystem          effectSystem;
            private ParticleSystem          flameSystem;
            private ParticleSystem          smokeSystem;
            
            public IdleState(LgFsm parent): base (parent)
            {
                mainFsm = (ChargeTimerClass)parent;
            }
            
            public override void DoUpdate()
            {
                mainFsm.chargeTimer += GetDeltaTime();
                // The fraction exceeds 1 after a full charge; UpdateParticles clamps each size to
                // its maximum.
                UpdateParticles(mainFsm.chargeTimer / ChargeTimerClass.MAX_TIMER);
            }

            public void UpdateParticles(float value)
            {
                // Linear interpolation then clamp. Example: at a fraction of 0.5 the sizes are
                // 0.925, 1.5625 and 1.745.
                this.effectSystem.startSize = Mathf.Clamp(MIN_EFFECT_SIZE + ((MAX_EFFECT_SIZE - MIN_EFFECT_SIZE) * value), MIN_EFFECT_SIZE, MAX_EFFECT_SIZE);
                this.flameSystem.startSize  = Mathf.Clamp(MIN_COLD_SIZE + ((MAX_COLD_SIZE - MIN_COLD_SIZE) * value), MIN_COLD_SIZE, MAX_COLD_SIZE);
                this.smokeSystem.startSize  = Mathf.Clamp(MIN_SMOKE_SIZE + ((MAX_SMOKE_SIZE - MIN_SMOKE_SIZE) * value), MIN_SMOKE_SIZE, MAX_SMOKE_SIZE);
            }

            public override void EnterState()
            {
                LgBaseClass.DebugLog("EnterState of IdleState of ChargeTimer");
                // The ticket is attached to the skeleton's transform with zero offset and stored
                // on the outer FSM.
                mainFsm.mainFsm.flameEffect = BaLevelFsm.infernalFlameParticles.RequestTicket(mainFsm.mainFsm.myGameObject.transform, new Vector3(0, 0, 0));
                ParticleSystem[] pSystems = mainFsm.mainFsm.flameEffect.GetParticles();
                
                foreach (ParticleSystem particles in pSystems)
                {
                    // Systems are identified by name; any others in the ticket are ignored.
                    switch (particles.name)
                    {
                        case "effect_infernal":
                            this.effectSystem   = particles;
                            break;
                        case "coldFlames":
                            this.flameSystem    = particles;
                            break;
                        case "smoke":
                            this.smokeSystem    = particles;
                            break;
                    }
                }
                
                // All three must be found, since the size writes below and every UpdateParticles
                // call use them.
                LgBaseClass.DebugAssert(this.effectSystem != null && this.flameSystem != null && this.smokeSystem != null, "Did not find all of the particles for the Infernal Skeleton.");
                // Starts each system at 0.5, the same value as the MIN constants, which is also
                // what a zero timer would give.
                this.effectSystem.startSize = .5f;
                this.flameSystem.startSize = .5f;
                this.smokeSystem.startSize = .5f;
                
                this.deltaTime = 0f;
            }
            
            public override void ExitState()
            {
            }
        }

        #endregion Private Subclasses
    }
    #endregion
}
