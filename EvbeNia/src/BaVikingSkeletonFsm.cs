/*
 * Sets up a melee enemy that walks to the castle wall, then loops its attack animation and damages
 * the castle on frame 7 of each cycle. Spawn sets its stats and a regeneration buff before
 * entering the base walking state. Incoming damage is scaled by arrow element, slows do nothing,
 * and stuns last a fixed two seconds. Each death adds one to the skeleton kill count in the game
 * info store.
 */
using UnityEngine;

public class BaVikingSkeletonFsm : BaMeleeFsm {
	private const float MODEL_SIZE = 0.05f;
	
	private AttackState attackState;
	private float walkLength = 0;
	private float idleLength = 0;
    
	public BaVikingSkeletonFsm()
        : base("VikingFsm")
	{
        type = BaNewEnemyType.VikingSkeleton;

		attackState = new AttackState(this);
        // Animations
		myWalkingAnimation = "Walk0";
        // The death animation name gets a numeric suffix from RandomInt(0, 2), picked once per
        // instance at construction.
        myDeathAnimation = "Death" + EvbeNia.LgBaseClass.RandomInt(0, 2);
        myHitAnimation = "Hit0";
        myAttackAnimation = "Melee0";
        myStunAnimations = new string[] { "Zapped0", "Zapped1", "Zapped2" };
        myHitAudio = "ArrowHitViking";
        myMeleeAudio = "EnemyMeleeViking";
    }
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public override void Start(GameObject spawnObject){
		EvbeNia.LgBaseClass.DebugLog("Starting a Viking Skeleton");
		base.Start(spawnObject);
	}
	
	public override void Spawn(){
		base.Spawn();
		
		// Speed, health and melee damage are assigned here on each spawn rather than in the
		// constructor.
		Speed = originalSpeed = 2.75f;
		Health = originalHealth = BaStaticArgs.VIKING_HEALTH; 
        meleeDamage = 7.5f;
		myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;
        regenTimer = -1f;
        AddBuff(Buffs.Regeneration);
        SwapState(enemyBaseWalkingState);
	}
	
	internal override void TimeIntervalFinished(){
	}

    public override void ReachedCastleWall()
    {
        EvbeNia.LgBaseClass.DebugLog("Reached-Castle-Wall");
        base.ReachedCastleWall();
        // After the base handling the enemy enters its own attack state, which swaps back to
        // walking once the target is out of range.
        SwapState(attackState);
    }

    protected override void InflictDamageOntoCastle(float damage){
		BaLevelFsm.DamageCastle(damage);
	}
	
	protected override void Dying(){
		base.Dying();
        // The kill counter is incremented between Start("Guest") and Stop on the game info store.
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.SkeletonsKilled += 1;
        BaDataGameInfo.Stop();
        SwapState(enemyBaseDyingState);
    }

    /// <summary>
    /// Fire doubles and cold halves the incoming damage, so 10 becomes 20 or 5; other damage types
    /// pass through unchanged.
    /// </summary>
    protected override void HandleDamage(ref float damage, ref ArrowData arrowData) {
        switch (arrowData.DamageType) {
            case DamageType.Fire:
                damage *= 2;
                break;
            case DamageType.Cold:
                damage *= 0.5f;
                break;
        }
    }

    /// <summary>
    /// Left empty, so slowing effects do not change this enemy.
    /// </summary>
    protected override void HandleSlow() {
    }

    protected override void HandleStun() {
        AddDebuff(Debuffs.Stunned);
        statStunLength = 2.0f; // hard coded for now
        SwapState(enemyBaseStunStartState);
    }

    private class AttackState : BaEnemyFsm.AnimationListenerState {
        protected BaVikingSkeletonFsm mainFsm;
        float deltaTime = 0;
        public AttackState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaVikingSkeletonFsm)parent; }

        public override void DoUpdate() {
            deltaTime += GetDeltaTime();
            if (!mainFsm.InRangeOfTarget()) {
                mainFsm.SwapWalkingState();
            }
        }

        /// <summary>
        /// Replaying the attack animation when it completes keeps the attack looping while the
        /// target stays in range.
        /// </summary>
        public override void AnimationComplete(bool bWIllLoop) { mainFsm.an.Play(mainFsm.myAttackAnimation); }

        public override void AnimationCallback(int frame) {
            EvbeNia.LgBaseClass.DebugLog("Animation callback with frame : " + frame);
            switch (frame) {
                // Frame 7 is the only frame registered with the listener in EnterState; on it the
                // melee sound plays and the castle takes meleeDamage.
                case 7: {
                        EvbeNia.LgAudioManager.PlaySfx(mainFsm.myMeleeAudio);
                        mainFsm.InflictDamageOntoCastle(mainFsm.meleeDamage);
                    }
                    break;
            }
        }

        public override void EnterState() {
            deltaTime = 0;
            mainFsm.an.Play(mainFsm.myAttackAnimation);
            // Registers frame 7 for callbacks on the attack animation, so this frame list must
            // match the case in AnimationCallback.
            thisListenerObject = new EvbeNia.LgAnimationManager.AnimationListener(this, new int[] { 7 }, mainFsm.GetAnimationStateByName(mainFsm.myAttackAnimation), 30, true);
            base.EnterState();
        }

        public override void ExitState() {
            base.ExitState();
        }

    }
}
