/*
 * Runs a shield-carrying skeleton enemy as a state machine. Nested state classes each keep a typed
 * reference to the owner and switch to one another through SwapState. After Spawn, the skeleton
 * walks toward a target picked by SetCurrentTarget: a mage stop point, an artillery stop point, or
 * the castle wall. Near a stop point it raises its shield through start, loop and end defense
 * states. At the wall it loops a bash that damages the castle. A box collider on the forearm bone
 * is built and torn down as states enter and exit, and arrow hits lead to a plain or a blocking
 * hit reaction depending on isBlocking.
 */
using System;
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

public class BaShieldBearerSkeletonFsm : BaMeleeFsm {

	/// <summary>
	/// Uniform scale of the animated model. The walking state multiplies the x component by the
	/// travel sign, so the model is mirrored to face its direction of travel.
	/// </summary>
	private const float MODEL_SIZE = 0.05f;

	/// <summary>
	/// Each state is created once in the constructor and reused for every SwapState, so each
	/// EnterState resets its own timers.
	/// </summary>
	ShieldBearerAttackState shieldBearerAttackState;
	ShieldBearerWalkingState shieldBearerWalkingState;
	ShieldBearerStartDefenseState shieldBearerStartDefenseState;
	ShieldBearerLoopDefenseState shieldBearerLoopDefenseState;
	ShieldBearerEndDefenseState shieldBearerEndDefenseState;
	ShieldBearerHitDefenseState shieldBearerHitDefenseState;
	ShieldBearerHitState shieldBearerHitState;

	float walkLength;
	float idleLength;

	public BaShieldBearerSkeletonFsm() : base("ShieldBearerFsm")
	{
		type = BaNewEnemyType.ShieldSkeleton;

		shieldBearerAttackState = new ShieldBearerAttackState(this);
		shieldBearerWalkingState = new ShieldBearerWalkingState(this);
		shieldBearerStartDefenseState = new ShieldBearerStartDefenseState(this);
		shieldBearerLoopDefenseState = new ShieldBearerLoopDefenseState(this);
		shieldBearerEndDefenseState = new ShieldBearerEndDefenseState(this);
		shieldBearerHitDefenseState = new ShieldBearerHitDefenseState(this);
		shieldBearerHitState = new ShieldBearerHitState(this);

		// The reference objects are looked up once, by name. SetCurrentTarget and the walking
		// state later read their transforms with no null checks.
		ShieldArtyRef = LgBaseClass.FindGameObject("ShieldStopArtilleryRef");
		ShieldMageRef = LgBaseClass.FindGameObject("ShieldStopMageRef");
		castleWallRef = LgBaseClass.FindGameObject("CastleWallRef");

		myWalkingAnimation = "Walk0";
		// The death animation name is chosen once per instance, at construction, not again on each
		// Spawn.
		myDeathAnimation = "Death" + LgBaseClass.RandomInt(0,2);
		myHitAnimation = "Hit0";
		myAttackAnimation = "Bash0";
		myStunAnimations = new string[]{ "Zapped0", "Zapped1", "Zapped2" };
		myHitAudio = "ArrowHitShield";
		myMeleeAudio = "EnemyMeleeShield";
		blockAnimToPlay = "Block0";
		// HandleHealthAndDeath reads this flag to choose between the plain and the blocking hit
		// reaction; the defense states set it on entry and clear it on exit.
		isBlocking = false;
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	public override void Start(GameObject spawnObject)
	{
		LgBaseClass.DebugLog("Starting a ShieldBearer Skeleton");
		base.Start(spawnObject);
	}
	
	// Spawning varies a bit depending on type (flying versus walking)
	public override void Spawn()
	{
		base.Spawn();
		// Speed and health, together with their original values, are reset on every spawn.
		Speed = originalSpeed = 2.75f;
		Health = originalHealth = BaStaticArgs.SHIELD_HEALTH;

		meleeDamage = 5.0f;

		myGameObject.transform.position = BaLevelFsm.FarSpawnLocation;

		LgBaseClass.DebugLog ("Getting shield parent");
		// The forearm bone must be found before any collider is built, and the first one is built
		// when the walking state is entered below.
		shieldColliderParent = LgBaseClass.FindChildObject(myGameObject, "Bip01 L Forearm");

		currentTarget = null;
		// Picks the first target from whichever enemy types are active at spawn time.
		SetCurrentTarget();

		SwapState(shieldBearerWalkingState); 
	}

	internal override void TimeIntervalFinished()
	{
		// this doesn't apply to ShieldSkeleton so we re-define it to do nothing when called.
	}
	
	public override void ReachedCastleWall()
	{
		LgBaseClass.DebugLog("Reached-Castle-Wall");
		base.ReachedCastleWall();
		
		// Bashes the castle until a hit, a stun or death replaces the attack state.
		SwapState(shieldBearerAttackState);
	}

	private bool InRangeOfCurrentTarget()
	{
		bool inRange = false;

		// Only the x distance is compared. For example, with the skeleton at x 10.6 and the target
		// at x 10.0, the gap is 0.6, which is within range.
		if(Mathf.Abs(myGameObject.transform.position.x - currentTarget.transform.position.x) <= 1.0f)
		   inRange = true;

		return inRange;
	}

	protected override void InflictDamageOntoCastle(float damage)
	{
		BaLevelFsm.DamageCastle( damage );
	}

	protected override void Dying()
	{
		base.Dying();
		
		// The kill counter is raised between Start and Stop on the game-info store.
		BaDataGameInfo.Start( "Guest" );
		++BaDataGameInfo.SkeletonsKilled;
		BaDataGameInfo.Stop();

		SwapState(enemyBaseDyingState);
	}


	GameObject ShieldArtyRef;
	GameObject ShieldMageRef;
	GameObject castleWallRef;
	GameObject currentTarget;
	string blockAnimToPlay;

	bool isBlocking;


	class ShieldBearerWalkingState : EnemyBaseWalkingState {
		
		protected BaShieldBearerSkeletonFsm mainFsm;

		public ShieldBearerWalkingState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}

		float deltaTime = 0f;
		float physicsDelay = 0;
		float targetCheckTimer = 0f;

		Vector3 newPosition;

		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
			targetCheckTimer += GetDeltaTime();
			physicsDelay += GetDeltaTime();

			// Re-picks the target every 5 s, so the skeleton can change its goal as supporting
			// enemies appear or die.
			if(targetCheckTimer >= 5.0f)
			{
				targetCheckTimer = 0f;
				mainFsm.SetCurrentTarget();
			}

			float direction = 1.0f;
			// direction is -1 while the skeleton's x is at or below the target's, and +1
			// otherwise. The same sign drives movement along the object's local x axis and mirrors
			// the model.
			if(mainFsm.myGameObject.transform.position.x <= mainFsm.currentTarget.transform.position.x)
				direction = -1.0f;


			// For example, a statSpeed of 2 over a 0.02 s frame moves the skeleton 0.04 units.
			mainFsm.myGameObject.transform.Translate(mainFsm.statSpeed * GetDeltaTime() * direction, 0.0f, 0.0f);
			mainFsm.MyAnimatedGameObject.transform.localScale = new Vector3(MODEL_SIZE*direction, MODEL_SIZE, MODEL_SIZE);


			// Eases y toward the last sampled path height: new y = y * skeletonLerpRate + sampled
			// y * (1 - skeletonLerpRate). With a rate of 0.9, a current y of 1.0 and a sample of
			// 2.0, this gives 1.1.
			mainFsm.MyGameObject.transform.position = new Vector3(mainFsm.MyGameObject.transform.position.x, mainFsm.MyGameObject.transform.position.y * skeletonLerpRate + newPosition.y * (1.0f - skeletonLerpRate), mainFsm.MyGameObject.transform.position.z);

			// Path height and the wall-range check are sampled only every 0.25 s, not every frame.
			// Between samples, the easing above smooths y.
			if(physicsDelay > 0.25)
			{
				physicsDelay = 0f;
				// At each sample, y snaps to the path height, and newPosition holds that height as
				// the easing target until the next sample.
				newPosition = mainFsm.myGameObject.transform.position;
				newPosition.y = BaLevelFsm.GetPathHeight(mainFsm.myGameObject.transform.position);
				mainFsm.myGameObject.transform.position = newPosition;


				// The base class's InRangeOfTarget decides when the switch to the wall attack
				// happens.
				if(mainFsm.InRangeOfTarget())
				{
					mainFsm.ReachedCastleWall();
				}
			}

			// Only the mage and artillery stop points trigger the shield. When the target is the
			// wall, the skeleton keeps walking until the range check above fires.
			if(mainFsm.currentTarget == mainFsm.ShieldMageRef)
			{
				if(mainFsm.InRangeOfCurrentTarget())
				{
					mainFsm.SwapState(mainFsm.shieldBearerStartDefenseState);
				}
			}
			else if(mainFsm.currentTarget == mainFsm.ShieldArtyRef) 
			{
				if(mainFsm.InRangeOfCurrentTarget())
				{
					mainFsm.SwapState(mainFsm.shieldBearerStartDefenseState);
				}
			}

			// The walk animation is restarted only when it is not already playing, so it is not
			// reset every frame.
			if(!mainFsm.an.IsPlaying(mainFsm.myWalkingAnimation))
				mainFsm.an.Play(mainFsm.myWalkingAnimation);


		}

		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerWalkingState");
			// Re-picks the target on every entry, including on return from a defense or hit state.
			mainFsm.SetCurrentTarget();
			deltaTime = 0f;
			targetCheckTimer = 0f;

			mainFsm.SetWalkingShieldCollider();
			
			base.EnterState();
		}
		public override void ExitState() {
			base.ExitState();
			LgBaseClass.DebugLog("ExitState ShieldBearerWalkingState");

			// The collider is removed on exit so the next state can build its own in its pose.
			mainFsm.RemoveShieldCollider();
		}
	}

	class ShieldBearerStartDefenseState : AnimationListenerState {

		protected BaShieldBearerSkeletonFsm mainFsm;
		private float deltaTime;

		public ShieldBearerStartDefenseState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}

		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
		}

		public override void AnimationComplete(bool bWIllLoop)
		{
			// Once the raise animation finishes, the skeleton holds the shield in the loop state.
			mainFsm.SwapState(mainFsm.shieldBearerLoopDefenseState);
		}

		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerStartDefenseState");
			deltaTime = 0f;
			// Resets the model to unmirrored x scale while blocking, undoing the walking flip.
			mainFsm.MyAnimatedGameObject.transform.localScale = new Vector3(MODEL_SIZE, MODEL_SIZE, MODEL_SIZE);
			
			mainFsm.isBlocking = true;
			mainFsm.an.Play("BlockStart");

			mainFsm.SetShieldCollider();

			// With an empty frame list, no AnimationCallback fires; only AnimationComplete moves
			// the skeleton on.
			thisListenerObject = new global::EvbeNia.LgAnimationManager.AnimationListener( this, new int[] {}, mainFsm.GetAnimationStateByName("BlockStart"), 30, false );
			
			base.EnterState();
		}
		public override void ExitState() {
			LgBaseClass.DebugLog("ExitState ShieldBearerStartDefenseState");
			mainFsm.isBlocking = false;
			mainFsm.RemoveShieldCollider();
			base.ExitState();
		}
	}

	class ShieldBearerLoopDefenseState : AnimationListenerState {
		
		protected BaShieldBearerSkeletonFsm mainFsm;
		private float deltaTime;
		
		public ShieldBearerLoopDefenseState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}
		
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();

			// Every 5 s the target is re-picked. Any result other than the artillery stop point,
			// including the mage stop point, sends the skeleton back to walking, which raises the
			// shield again if it is still within 1 unit of x.
			if(deltaTime >= 5.0f)
			{
				deltaTime = 0f;

				mainFsm.SetCurrentTarget();

				if(mainFsm.currentTarget != mainFsm.ShieldArtyRef)
				{
					mainFsm.SwapState(mainFsm.shieldBearerWalkingState);
				}
			}

		}

		public override void AnimationComplete(bool bWIllLoop)
		{
			// Each time BlockLoop completes, it is replayed while the skeleton is still within
			// range; otherwise the shield is lowered.
			if(mainFsm.InRangeOfCurrentTarget())
			{
				mainFsm.an.Play("BlockLoop");
			}
			else
			{
				mainFsm.SwapState(mainFsm.shieldBearerEndDefenseState);
			}
		}
		
		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerLoopDefenseState");
			deltaTime = 0f;

			mainFsm.SetShieldCollider();

			mainFsm.isBlocking = true;
			mainFsm.an.Play("BlockLoop");
			
			thisListenerObject = new global::EvbeNia.LgAnimationManager.AnimationListener( this, new int[] {}, mainFsm.GetAnimationStateByName("BlockLoop"), 30, true );
			
			base.EnterState();
		}
		public override void ExitState() {
			LgBaseClass.DebugLog("ExitState ShieldBearerLoopDefenseState");
			mainFsm.isBlocking = false;
			mainFsm.RemoveShieldCollider();
			base.ExitState();
		}
	}

	class ShieldBearerEndDefenseState : AnimationListenerState {
		
		protected BaShieldBearerSkeletonFsm mainFsm;
		private float deltaTime;
		
		public ShieldBearerEndDefenseState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}
		
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
		}
		
		public override void AnimationComplete(bool bWIllLoop)
		{
			// After BlockEnd finishes, the skeleton resumes walking, and the walking state
			// re-picks the target.
			mainFsm.SwapState(mainFsm.shieldBearerWalkingState);
		}

		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerEndDefenseState");

			deltaTime = 0f;
			
			mainFsm.SetShieldCollider();
			// isBlocking stays true while the shield is lowering, so arrows in this window still
			// get the blocking reaction.
			mainFsm.isBlocking = true;
			mainFsm.an.Play("BlockEnd");

			thisListenerObject = new global::EvbeNia.LgAnimationManager.AnimationListener( this, new int[] {}, mainFsm.GetAnimationStateByName("BlockEnd"), 30, false );
			
			base.EnterState();
		}
		public override void ExitState() {
			LgBaseClass.DebugLog("ExitState ShieldBearerEndDefenseState");
			mainFsm.isBlocking = false;
			mainFsm.RemoveShieldCollider();
			base.ExitState();
		}
	}

	class ShieldBearerHitDefenseState : AnimationListenerState {
		
		protected BaShieldBearerSkeletonFsm mainFsm;
		private float deltaTime;
		
		public ShieldBearerHitDefenseState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}
		
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
		}
		
		public override void AnimationComplete(bool bWIllLoop)
		{
			// After the blocked-hit reaction, the skeleton raises the shield again if it is still
			// within range; otherwise it walks on.
			if(mainFsm.InRangeOfCurrentTarget())
			{
				mainFsm.SwapState(mainFsm.shieldBearerStartDefenseState);
			}
			else
			{
				mainFsm.SwapState(mainFsm.shieldBearerWalkingState);
			}
		}

		public override void AnimationCallback(int frame) {
			switch (frame) {
			// Plays the hit sound on frame 2, which is the only frame registered on the listener
			// built in EnterState.
			case 2:
				LgAudioManager.PlaySfx( mainFsm.myHitAudio );
				break;
			}
		}
		
		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerEndDefenseState");
			deltaTime = 0f;
			
			// Keeps isBlocking true during the reaction, so another arrow arriving now re-enters
			// this same state.
			mainFsm.isBlocking = true;
			mainFsm.an.Play("Block1");

			thisListenerObject = new global::EvbeNia.LgAnimationManager.AnimationListener( this, new int[] {2}, mainFsm.GetAnimationStateByName("Block1"), 30, false );
			
			base.EnterState();
		}
		public override void ExitState() {
			LgBaseClass.DebugLog("ExitState ShieldBearerEndDefenseState");
			mainFsm.isBlocking = false;
			base.ExitState();
		}
	}

	class ShieldBearerHitState : AnimationListenerState {
		
		protected BaShieldBearerSkeletonFsm mainFsm;
		private float deltaTime;
		
		public ShieldBearerHitState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}
		
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
		}
		
		public override void AnimationCallback(int frame) {
			switch (frame) {
			case 2:
				LgAudioManager.PlaySfx( mainFsm.myHitAudio );
				break;
			}
		}

		public override void AnimationComplete(bool bWIllLoop)
		{
			mainFsm.SwapState(mainFsm.shieldBearerWalkingState);
		}
		
		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerHitState");
			deltaTime = 0f;

			// The walking-pose collider stays up during the plain hit reaction, and ExitState
			// removes it before the skeleton returns to walking.
			mainFsm.SetWalkingShieldCollider();

			mainFsm.an.Play("Hit0");
			
			thisListenerObject = new global::EvbeNia.LgAnimationManager.AnimationListener( this, new int[] {2}, mainFsm.GetAnimationStateByName("Hit0"), 30, false );
			
			base.EnterState();
		}
		public override void ExitState() {
			LgBaseClass.DebugLog("ExitState ShieldBearerHitState");
			mainFsm.RemoveShieldCollider();
			base.ExitState();
		}
	}
	
	class ShieldBearerAttackState : AnimationListenerState {
		
		protected BaShieldBearerSkeletonFsm mainFsm;
		private float deltaTime;

		string currAttackAnimationToPlay;

		private bool inflictDamageFlag;

		public ShieldBearerAttackState(LgFsm parent) : base(parent) {
			mainFsm = (BaShieldBearerSkeletonFsm)parent;
		}
		
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
		}
		
		public override void AnimationComplete(bool bWIllLoop)
		{
			// Replaying the bash on each completion makes the attack repeat for as long as the
			// state is active.
			mainFsm.an.Play(mainFsm.myAttackAnimation);
		}

		public override void AnimationCallback(int frame) {
			switch (frame) {
			// Frame 7 is the only frame registered for the bash. It deals meleeDamage, which is 5
			// after Spawn, to the castle and plays the melee sound.
			case 7:	// Bash
				mainFsm.InflictDamageOntoCastle( mainFsm.meleeDamage );
				LgAudioManager.PlaySfx( mainFsm.myMeleeAudio );
				break;
			}
		}

		public override void EnterState() {
			LgBaseClass.DebugLog("EnterState ShieldBearerAttackState");
			deltaTime = 0f;
			
			mainFsm.an.Play(mainFsm.myAttackAnimation);

			thisListenerObject = new global::EvbeNia.LgAnimationManager.AnimationListener( this, new int[] {7}, mainFsm.GetAnimationStateByName(mainFsm.myAttackAnimation), 30, true );
			
			base.EnterState();
		}
		public override void ExitState() {
			LgBaseClass.DebugLog("ExitState ShieldBearerAttackState");
			base.ExitState();
		}
	}

	/// <summary>
	/// Target priority: the mage stop point, if a white or black mage skeleton is active and the
	/// point is not behind; otherwise the artillery stop point, if an infernal or archer skeleton
	/// is active and that point is not behind; otherwise the castle wall. For example, with a mage
	/// active, the skeleton at x 3 and the mage point at x 5, the mage point counts as behind, so
	/// the check falls through.
	/// </summary>
	private void SetCurrentTarget()
	{
		if (  ( BaEnemySpawnerFsm.IsEnemyOfTypeActive( BaNewEnemyType.WhiteMageSkeleton )
		     || BaEnemySpawnerFsm.IsEnemyOfTypeActive( BaNewEnemyType.BlackMageSkeleton ) )
		   && !IsTargetBehind(ShieldMageRef) )
		{
			currentTarget = ShieldMageRef;
		}
		else if (  ( BaEnemySpawnerFsm.IsEnemyOfTypeActive( BaNewEnemyType.InfernalSkeleton )
		          || BaEnemySpawnerFsm.IsEnemyOfTypeActive( BaNewEnemyType.ArcherSkeleton ) )
		        && !IsTargetBehind(ShieldArtyRef) )
		{
			currentTarget = ShieldArtyRef;
		}
		else
		{
			currentTarget = castleWallRef;
		}

		LgBaseClass.DebugLog("Current target for ShieldBearer set to : " + currentTarget.name);
	}

	private bool IsTargetBehind(GameObject target)
	{
		bool behind = false;

		// A target at exactly the skeleton's x also counts as behind.
		if(myGameObject.transform.position.x <= target.transform.position.x)
			behind = true;

		return behind;
	}

	GameObject shieldColliderParent;
	GameObject shieldCollider;

	private void SetShieldCollider()
	{
		// Every call creates a new child object and overwrites the field, so RemoveShieldCollider
		// must run between calls; otherwise the earlier object is no longer tracked.
		shieldCollider = new GameObject("EnemyShield");
		shieldCollider.transform.parent = shieldColliderParent.transform;
		// The offsets, rotation and scale are in the forearm bone's local space, and they place
		// the box over the raised shield.
		shieldCollider.transform.localPosition = new Vector3(-40.0f, 13.0f, -15.0f);
		shieldCollider.transform.localRotation = Quaternion.Euler(19.47f, 176.9f, 304.1f);
		shieldCollider.transform.localScale = new Vector3(19.9f, 19.9f, 19.9f);
		shieldCollider.AddComponent<BoxCollider>();
		shieldCollider.GetComponent<BoxCollider>().center = new Vector3(0.0f, 0.0f, 0.0f);
		shieldCollider.GetComponent<BoxCollider>().size = new Vector3(4.58f, 0.7f, 17.63f);

		shieldCollider.AddComponent<BaCollisionMessageHandler>();
		// Arrows striking the box reach StruckByArrow through the handler's HitByArrow event.
		shieldCollider.GetComponent<BaCollisionMessageHandler>().HitByArrow += StruckByArrow;
	}

	/// <summary>
	/// Builds the same box and handler as SetShieldCollider, but with the local pose and scale used
	/// while walking or being hit.
	/// </summary>
	private void SetWalkingShieldCollider()
	{
		shieldCollider = new GameObject("EnemyShield");
		shieldCollider.transform.parent = shieldColliderParent.transform;
		shieldCollider.transform.localPosition = new Vector3(-44.3499f, 5.6722f, -14.0345f);
		shieldCollider.transform.localRotation = Quaternion.Euler(10.07676f, 181.4092f, 283.5815f);
		shieldCollider.transform.localScale = new Vector3(24.25327f, 19.9f, 19.9f);
		shieldCollider.AddComponent<BoxCollider>();
		shieldCollider.GetComponent<BoxCollider>().center = new Vector3(0.0f, 0.0f, 0.0f);
		shieldCollider.GetComponent<BoxCollider>().size = new Vector3(4.58f, 0.7f, 17.63f);
		
		shieldCollider.AddComponent<BaCollisionMessageHandler>();
		shieldCollider.GetComponent<BaCollisionMessageHandler>().HitByArrow += StruckByArrow;
	}

	private void RemoveShieldCollider()
	{
		if(shieldCollider != null)
		{
			// The handler is unsubscribed before the object is destroyed. Calling this with no
			// collider does nothing apart from clearing the field.
			shieldCollider.GetComponent<BaCollisionMessageHandler>().HitByArrow -= StruckByArrow;
			UnityEngine.Object.Destroy(shieldCollider);
		}
		shieldCollider = null;
	}

	protected override void HandleDamage (ref float damage, ref ArrowData arrowData)
	{
		switch (arrowData.DamageType) {
		case DamageType.Arcane:
			// Arcane arrows deal 1.5 times damage, so 10 becomes 15. Other damage types pass
			// through unchanged.
			damage *= 1.5f;
			break;
		}
	}

	protected override void HandleHealthAndDeath ( ref float damage, ref ArrowData arrowData )
	{
		Health -= damage;
		
		if ( Health <= 0.0f ) {
			// Health at or below zero ends in the dying state. Stunning arrows take their damage
			// but start no hit reaction here.
			Dying();
		} else if ( arrowData.Debuff != Debuffs.Stunned ) {
			// The blocking flag decides which reaction follows a non-lethal, non-stunning hit.
			if(!isBlocking)
			{
				LgBaseClass.DebugLog("Struck by arrow, and not blocking.  Regular hit state");
				SwapState(shieldBearerHitState);
			}
			else
			{
				LgBaseClass.DebugLog("Struck by arrow, and blocking.  Denfense hit state");
				SwapState(shieldBearerHitDefenseState);
			}
		}
	}

	protected override void HandleStun()
	{
		// Adds the stun debuff, sets the stun to 2 s, and hands control to the base stun start
		// state.
		AddDebuff( Debuffs.Stunned );
		statStunLength = 2.0f;
		SwapState( enemyBaseStunStartState );
	}
}
