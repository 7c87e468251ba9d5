using UnityEngine;
using System.Collections;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// The base enemies finite state machine. Controls the finite state machines for all enemy types.
/// </summary>
public abstract class BaEnemyFsm : LgFsm
{
	/// <summary>
	/// We define how close enemies travel to the castle based on this distance.
	/// </summary>
	const float DISTANCE_TO_CASTLE = 5.0f;
	/// <summary>
	/// The skeleton lerp rate. Adjusting this adjusts our speed.
	/// </summary>
	protected const float skeletonLerpRate = 0.9f;
	/// <summary>
	/// Simply another way to define how close enemies get to the castle. This value is in relation to the 
	/// distance_to_castle value.
	/// </summary>
	const float CASTLE_DOOR_SPACER = 22.0f;
	/// <summary>
	/// State that the enemy is in when idle.
	/// </summary>
	protected EnemyBaseIdleState enemyBaseIdleState;
	/// <summary>
	/// State that the enemy is in when walking.
	/// </summary>
	protected EnemyBaseWalkingState enemyBaseWalkingState;
	/// <summary>
	/// State that the enemy is in when dying.
	/// </summary>
	protected EnemyBaseDyingState enemyBaseDyingState;
	/// <summary>
	/// State that the enemy is in when being hit.
	/// </summary>
	protected EnemyBaseHitState enemyBaseHitState;
	/// <summary>
	/// State that the enemy is in when starting to stun.
	/// </summary>
	protected EnemyBaseStunStartState enemyBaseStunStartState;
	/// <summary>
	/// State that the enemy is in when looping the stun animation.
	/// </summary>
	protected EnemyBaseStunLoopState enemyBaseStunLoopState;
	/// <summary>
	/// State that the enemy is in when transitioning out of a stun.
	/// </summary>
	protected EnemyBaseStunEndState enemyBaseStunEndState;

	/// <summary>
	/// The enemy's current buffs.
	/// </summary>
    protected Buffs[] myBuffs;
	/// <summary>
	/// The enemy's current debuffs.
	/// </summary>
	protected Debuffs[] myDebuffs;
	/// <summary>
	/// The infected affect.
	/// </summary>
	protected IParticleTicket am;
	/// <summary>
	/// The stun affect.
	/// </summary>
	protected IParticleTicket stunEffect;
	/// <summary>
	/// The slow affect.
	/// </summary>
	protected IParticleTicket slowEffect;
	/// <summary>
	/// The regeneration effect.
	/// </summary>
	protected IParticleTicket regenerationEffect;
	/// <summary>
	/// The haste effect.
	/// </summary>
	protected IParticleTicket hasteEffect;
	/// <summary>
	/// The background process finite state machine. 
	/// </summary>
	private BaEnemyBackgroundFsm backgroundProcessFsm;

	protected float timeSinceSpawn;

	internal float enemyIntervalLength;

	protected float statHealth;

	protected float originalHealth;

	protected float statSpeed;

	public float originalSpeed;

	protected float statStunLength;

	protected Animation an;

	protected GameObject myGameObject;

	protected GameObject myAnimatedObject;

	public float knockbackAmount;

	protected float poisonDamage;

	protected float slowTimer;

	protected float poisonTimer;

	protected float hasteTimer;

	protected float regenTimer;

	protected string myWalkingAnimation;

	protected string myDeathAnimation;

	protected string myHitAnimation;

	protected string[] myStunAnimations;

	protected string myExplosionAnimation;

	protected string myCastAnimation;

	public float animSpeed;

	protected string myHitAudio;

	protected string myMeleeAudio;

	protected string myCastAudio;

	protected static int CurrentSpawnLane;

	protected int MySpawnLane;

	public BaNewEnemyType type;

    protected string[] deathSounds = {"InfantryDeath1", "InfantryDeath2", "InfantryDeath3"};
	/// <summary>
	/// Constructor for the BaseEnemy FSM. 
	/// </summary>
	/// <param name="name">The string representation of the state.</param>
	public BaEnemyFsm(string name)
		: base(name)
	{



		//Create our enemy states and their work.
		enemyBaseIdleState = new EnemyBaseIdleState(this);
		enemyBaseWalkingState = new EnemyBaseWalkingState(this);
		enemyBaseDyingState = new EnemyBaseDyingState(this);
		enemyBaseStunStartState = new EnemyBaseStunStartState(this);
		enemyBaseStunLoopState = new EnemyBaseStunLoopState(this);
		enemyBaseStunEndState = new EnemyBaseStunEndState(this);
		enemyBaseHitState = new EnemyBaseHitState(this);

		backgroundProcessFsm = new BaEnemyBackgroundFsm("EnemyBGFsm", this);


		//Initialize our starting values.
		timeSinceSpawn = 0.0f;
		statHealth = 0.0f;
		statStunLength = 0.0f;
		statSpeed = 0.0f;
		knockbackAmount = 0.0f;
		poisonDamage = 0.0f;

		myWalkingAnimation = "Walk0";
		myDeathAnimation = "Death0";
		myHitAnimation = "Hit0";
		myStunAnimations = new string[3] { "Zapped0", "Zapped1", "Zapped2"};
		myHitAudio = "ArrowHitSkeleton";
		myMeleeAudio = "EnemyMeleeAttack";
		myCastAudio = "MageCastSpell";

        // These are zero-length arrays rather than null, so the buff and debuff loops run zero
        // times until an effect is added.
        myBuffs = (Buffs[])new System.Collections.ArrayList().ToArray(typeof(Buffs));
        myDebuffs = (Debuffs[])new System.Collections.ArrayList().ToArray(typeof(Debuffs));

	}

	public override void Destroy()
	{
		base.Destroy();
		backgroundProcessFsm.Destroy();
	}


	/// <summary>
	/// Describes how a game object should start being handled by the FSM.
	/// </summary>
	/// <param name="spawnObject">The game object.</param>
	public virtual void Start(GameObject spawnObject)
	{
		myAnimatedObject = spawnObject;
		an = myAnimatedObject.GetComponent<Animation>();

		//As soon as we spawn, we want to create another layer of of transform to modify
		//our enemies' sizes without affecting their animations.
		GameObject rootObject = new GameObject(spawnObject.name + "dynamicRoot");
		// The old parent must be copied before spawnObject is moved under the root below.
		// Otherwise the root would be given itself as parent.
		rootObject.transform.parent = spawnObject.transform.parent;              //will become the top element
		rootObject.transform.localPosition = Vector3.zero;
		rootObject.transform.localScale = new Vector3(1f, 1f, 1f);
		// EulerRotation takes radians, so this is a half turn about y. It flips the root's local x
		// axis, which the walk and knockback translations move along.
		rootObject.transform.localRotation = Quaternion.EulerRotation(0f, 3.1415927f, 0f);
		spawnObject.transform.parent = rootObject.transform; 

        // The root, not the spawned model, is what walks, collides and receives arrows. The
        // handler is only added when missing, so a reused object never collects a second one.
        myGameObject = rootObject;
        if ( myGameObject.GetComponent<BaCollisionMessageHandler>() == null )
        {
            myGameObject.AddComponent<BaCollisionMessageHandler>();
        }
        SetCollider();
        // Only the root gets this layer; its children keep their own.
        rootObject.layer = 9;

	}

	public virtual void Spawn()
	{
		// Spawn restarts an FSM on an object that Start has already wrapped. It undoes what the
		// dying state does on exit: renderers, the collider and the arrow subscription are all
		// turned back on, and the background FSM that Dying stopped runs again.
		base.Start();
		backgroundProcessFsm.Start();

		// CurrentSpawnLane is static and shared by every enemy, so consecutive spawns of any type
		// cycle through lanes 0, 1, 2, 0 and so on. Each enemy keeps the lane it drew.
		MySpawnLane = CurrentSpawnLane++;
		if ( CurrentSpawnLane >= 3 )
		{
			CurrentSpawnLane = 0;
		}
		float xPosition = 0f;
		switch( MySpawnLane )
		{
		case 0:
			xPosition = 2f;
			break;
		case 1:
			xPosition = 0f;
			break;
		case 2:
			xPosition = -2f;
			break;
		}
		
		// The lane offset goes on the animated child's local z, while the root carries the walk
		// and the knockback. Lanes 0, 1 and 2 sit at z = 2, 0 and -2 relative to the root.
		myAnimatedObject.transform.localPosition = new Vector3(0f, 0f, xPosition);
        SetCollider();
	    // Reset to 1 on every state, clearing any slow or haste speed left over from a previous
	    // life.
	    SetAnimSpeed(1);

		//We want any enemy to respond to incoming arrows.
        myGameObject.GetComponentInChildren<BaCollisionMessageHandler>().HitByArrow += StruckByArrow;

		foreach(MeshRenderer mr in myGameObject.GetComponentsInChildren<MeshRenderer>() )
		{
			mr.enabled = true;
		}
		
		foreach(SkinnedMeshRenderer mr in myGameObject.GetComponentsInChildren<SkinnedMeshRenderer>() )
		{
			mr.enabled = true;
		}
	}
	
    /// <summary>
    /// Gets an animation state by its name.
    /// </summary>
    /// <returns>The animation state.</returns>
    /// <param name="name">The animation's name if it exists.</param>
	protected AnimationState GetAnimationStateByName(string name)
	{
		LgBaseClass.DebugAssert(name.Length > 0, "GetAnimationStateByName(string name), parameter name is bogus value.");
		AnimationState returnValue = null;
		LgBaseClass.DebugAssert(an != null, "myAnimation cannot be null");
		// This is a linear search by name. It returns null when nothing matches, and the states
		// then pass that null to their listener.
		foreach (AnimationState aState in an)
		{
			if (aState.name == name )
			{
				returnValue = aState;
				break;
			}
		}
		return returnValue;
	}


	/// <summary>
	/// Gets if we're in range of target.
	/// </summary>
	/// <returns><c>true</c> if we are in range of target; otherwise, <c>false</c>.</returns>
	protected bool InRangeOfTarget() 
	{    
		float distance = myGameObject.transform.position.x - BaLevelFsm.CastleWallPos.x;
		if( distance < CASTLE_DOOR_SPACER )
		{       
			return true;
		}  
		return false;
	}

    /// <summary>
    /// Applies a buff onto our enemy.
    /// </summary>
    /// <param name="buff">The type of buff being applied.</param>
	public virtual void AddBuff(Buffs buff)
	{
		// The particle ticket doubles as the "already has it" flag. A second Hasted or
		// Regeneration is ignored, so the list holds each buff at most once and the running timer
		// is not reset. Other buff values are never added.
		System.Collections.ArrayList temp = new System.Collections.ArrayList(myBuffs);
		switch(buff)
		{
            case Buffs.Hasted:
			    if ( hasteEffect == null )
	    			{
                    temp.Add(buff);
                    hasteEffect = BaLevelFsm.hasteStatusParticles.RequestTicket(myGameObject.transform,new Vector3(0, 6.5f, 0));
				}
				break;
            	case Buffs.Regeneration:
            		if ( regenerationEffect == null )
			    	{
                        temp.Add(buff);
           		        regenerationEffect = BaLevelFsm.regenrationStatusParticles.RequestTicket(myGameObject.transform,new Vector3(0, 6.5f, 0));
				}
				break;
		}

        myBuffs = (Buffs[])temp.ToArray(typeof(Buffs));
	}

    /// <summary>
    /// Applies a debuff onto our enemy.
    /// </summary>
    /// <param name="debuff">The type of debuff being applied.</param>
	public virtual void AddDebuff(Debuffs debuff)
	{
		// Only Poisoned and Slowed enter the list. Stunned and any other value fall through, so
		// the stun never appears in myDebuffs. A repeat hit leaves the running timer untouched.
		System.Collections.ArrayList temp = new System.Collections.ArrayList(myDebuffs);
		switch(debuff)
		{
            case Debuffs.Poisoned:
                if ( am == null )
                {
                    temp.Add(debuff);
                    am = BaLevelFsm.poisonStatusParticles.RequestTicket(myGameObject.transform,new Vector3(0, 6.5f, 0));
                }
                break;
            case Debuffs.Slowed:
                if ( slowEffect == null )
                {
                    temp.Add(debuff);
                    slowEffect = BaLevelFsm.slowStatusParticles.RequestTicket(myGameObject.transform,new Vector3(0, 6.5f, 0));           
                }
                break;
		}

        myDebuffs = (Debuffs[])temp.ToArray(typeof(Debuffs));
	}

    /// <summary>
    /// Removes the buff.
    /// </summary>
    /// <param name="buff">The type of buff to remove.</param>
	public virtual void  RemoveBuff(Buffs buff)
	{
		switch(buff)
		{
            case Buffs.Regeneration:
                if ( regenerationEffect != null )
                {
                    regenerationEffect.ReturnTicket();
                }
                // Nulling the ticket and zeroing the timer lets a later AddBuff add the buff again
                // with its full duration.
                regenerationEffect = null;
                regenTimer = 0.0f;
			    break;
            case Buffs.Hasted:
                if ( hasteEffect != null )
                {
                    hasteEffect.ReturnTicket();
		        }
                hasteEffect = null;
                hasteTimer = 0.0f;
			    break;
		}
        
        // AddBuff keeps entries unique, so removing the first match removes the buff completely.
        // Removing an absent buff changes nothing.
        for (int i = 0; i < myBuffs.Length; i++)
        {
            Buffs currentBuff = myBuffs[i];
            if (currentBuff == buff)
            {
                System.Collections.ArrayList temp = new System.Collections.ArrayList(myBuffs);
                temp.RemoveAt(i);
                myBuffs = (Buffs[])temp.ToArray(typeof(Buffs));
                break;
            }
        }
	}

    /// <summary>
    /// Removes the debuff.
    /// </summary>
    /// <param name="debuff">The type of debuff to remove.</param>
	public virtual void RemoveDebuff(Debuffs debuff)
	{
		switch(debuff)
		{
            case Debuffs.Slowed:
                if ( an != null )
                {
			        // Slow is the only effect whose removal resets animation speed directly; every
			        // state goes back to 1.
			        foreach (AnimationState state in this.an)
		    	    {
                        state.speed = 1.0f;
			        }
                }
                if ( slowEffect != null )
                {
                    slowEffect.ReturnTicket();
                }
                slowEffect = null;
                slowTimer = 0.0f;
                break;
            case Debuffs.Stunned:
                break;
            case Debuffs.Poisoned:
                if ( am != null )
                {
                    am.ReturnTicket();
                }
                am = null;
                poisonTimer = 0.0f;
                break;
          default:
                break;
		}

        for (int i = 0; i < myDebuffs.Length; i++)
        {
            Debuffs currentDebuff = myDebuffs[i];
            if (currentDebuff == debuff)
            {
                System.Collections.ArrayList temp = new System.Collections.ArrayList(myDebuffs);
                temp.RemoveAt(i);
                myDebuffs = (Debuffs[])temp.ToArray(typeof(Debuffs));
                break;
            }
        }
	}
    /// <summary>
    /// Handles knockback. Should most likely by incorporated into the arrow data.
    /// </summary>
    /// <param name="amount">How much knockback (and to apply in what direction) should be applied.</param>
    public virtual void HandleDirectTargetKnockback(float amount)
    {
        knockbackAmount += amount;
    }

    /// <summary>
    /// Handles aoe damage for the enemies.
    /// </summary>
    /// <param name="damage">The amount of damage to do.</param>
    /// <param name="aoeData">The AoE arrow data.</param>
	public virtual void HandleAoEDamage(float damage, AoEData aoeData)
	{
		// Dead enemies ignore area damage, so the dying transition runs only once.
		if ( !IsAlive() ) { return; }
		Health -= damage;

		if ( Health <= 0 )
		{
			HandleStateSwap<BaEnemyFsm>(enemyBaseDyingState, this);			               
		}
	}

    /// <summary>
    /// Sets the animation speed.
    /// </summary>
    /// <param name="speed"> The speed to set the animation to.</param>
	public virtual void SetAnimSpeed(float speed)
	{
		//set animation speed
		foreach (AnimationState state in this.an)
		{
			state.speed = speed;
		}
	}

    /// <summary>
    /// Handles our buffs.
    /// </summary>
	public virtual void HandleBuffs()
	{ 
		float regenerationValue = 1f;
		for( int i = 0; i < MyBuffs.Length; i++ )
		{
			switch( MyBuffs[i] )
			{
                case Buffs.Hasted:
                    // Haste lasts 9 seconds of GetDeltaTime. A timer set to -1 never advances, so
                    // the buff then stays until it is removed some other way. While active, speed
                    // is recomputed from originalSpeed every frame, doubling it.
                    if ( hasteTimer >= 9.0f )
                    {
                        RemoveBuff(Buffs.Hasted);
                    }
                    else
                    {
                        if ( hasteTimer != -1.0f )
						{
	                       hasteTimer += GetDeltaTime();
						}

                        statSpeed = originalSpeed * 2f;
                        animSpeed = 2f;
                    }
	           		break;
                case Buffs.Regeneration:
                    if ( regenTimer >= 12.0f )
                    {
                        RemoveBuff(Buffs.Regeneration);
                    }
                    else
                    {
	                    if ( regenTimer != -1.0f )
                        {
				           	regenTimer += GetDeltaTime();
						}
					    
                        // Heals 5 per second, capped at originalHealth. That is up to 60 over the
                        // 12-second duration.
                        float lifeGained = 5.0f * GetDeltaTime(); 
					    Health += lifeGained;
					    Health  = Mathf.Clamp(Health,0.0f,originalHealth);
        			}
                    break;
			}
		}
	}

    /// <summary>
    /// Handles our debuffs.
    /// </summary>
    public virtual void HandleDebuffs()
    {
        for( int i = 0; i < MyDebuffs.Length; i++ )
        {
            switch( MyDebuffs[i] )
            {
            case Debuffs.Poisoned:
                // Poison lasts 12 seconds at poisonDamage per second. With the 5/1.2 set by
                // HandlePoison, that is about 4.17 per second and roughly 50 in total.
                if ( poisonTimer >= 12.0f )
                {
                    RemoveDebuff(Debuffs.Poisoned);
                }
                else
                {
            	    	if ( poisonTimer != -1.0f )
                    {
                       poisonTimer += GetDeltaTime();
					}
			        	Health -= GetDeltaTime() * poisonDamage;
				}
			    // Death is checked on every frame while poisoned. Dying empties myDebuffs, so the
			    // loop ends and the swap is not repeated.
			    if ( Health <= 0.0f )
			    {
		    		HandleStateSwap<BaEnemyFsm>(enemyBaseDyingState, this);			   
				}
				break;
			case Debuffs.Slowed:
		    		if ( slowTimer >= 8.0f )
			    	{
		    			RemoveDebuff(Debuffs.Slowed);
					}
					else
					{
                        if ( slowTimer != -1.0f )
						{
	                       slowTimer += GetDeltaTime();				    		
						}
				    	// Slow holds speed at 30 percent of originalSpeed for 8 seconds.
				    	statSpeed = originalSpeed * 0.30f;
                        animSpeed = 0.30f;
	    			}
					break;
			}
		}
	}

    /// <summary>
    /// Handles the current state swap.
    /// </summary>
    /// <param name="nextState">The next state.</param>
    /// <param name="thisEnemyFsm">The enemy FSM to swap.</param>
	private void HandleStateSwap<EnemyFsm>(LgFsmState nextState, EnemyFsm thisEnemyFsm)
		where EnemyFsm : BaEnemyFsm
	{
		// Only the base state objects are matched, and any other state is ignored. Each branch
		// calls a virtual Swap method, so a subclass can replace the state that is used.
		if ( nextState == enemyBaseIdleState )
		{
			thisEnemyFsm.SwapIdleState();
		}
		else if( nextState == enemyBaseWalkingState )
		{
			thisEnemyFsm.SwapWalkingState();
		}
		else if ( nextState == enemyBaseHitState )
		{
			thisEnemyFsm.SwapHitState();
		}
		else if ( nextState == enemyBaseDyingState )
		{
			// Dying runs before the swap, so effect tickets are returned and the background FSM is
			// stopped before the dying state enters.
			thisEnemyFsm.Dying();		
			thisEnemyFsm.SwapDyingState();
		}
		else if ( nextState == enemyBaseStunStartState )
		{
			thisEnemyFsm.SwapStunStartState();
		}
		else if ( nextState == enemyBaseStunLoopState )
		{
			thisEnemyFsm.SwapStunLoopState();
		}
		else if ( nextState == enemyBaseStunEndState )
		{
			thisEnemyFsm.SwapStunEndState();
		}
	}

    /// <summary>
    /// Swaps us into the idle state.
    /// </summary>
	protected virtual void SwapIdleState()
	{
		SwapState(enemyBaseIdleState);
	}

	/// <summary>
	/// Swaps us into the walking state.
	/// </summary>
	protected virtual void SwapWalkingState()
	{
		SwapState(enemyBaseWalkingState);
	}

    /// <summary>
    /// Swaps us into the hit state.
    /// </summary>
	protected virtual void SwapHitState()
	{
		SwapState(enemyBaseHitState);
	}

    /// <summary>
    /// Swaps us into the dying state.
    /// </summary>
	protected virtual void SwapDyingState()
	{
		SwapState(enemyBaseDyingState);
	}

    /// <summary>
    /// Swaps us into the stun start state.
    /// </summary>
	protected virtual void SwapStunStartState()
	{
		SwapState(enemyBaseStunStartState);
	}

    /// <summary>
    /// Swaps us into the stun loop state.
    /// </summary>
    protected virtual void SwapStunLoopState()
	{
		SwapState(enemyBaseStunLoopState);
	}
    /// <summary>
    /// Swaps us into the stun end state.
    /// </summary>
	protected virtual void SwapStunEndState()
	{
		SwapState(enemyBaseStunEndState);
	}

    /// <summary>
    /// Updates the life timer.
    /// </summary>
	internal void UpdateLifeTimer()
	{
		timeSinceSpawn += GetDeltaTime();
	}

    /// <summary>
    /// Called when the Interval is finished.
    /// </summary>
    internal virtual void TimeIntervalFinished()
	{		
		LgBaseClass.DebugLog("Finished time interval.");
		
	}

    /// <summary>
    /// Resets the time interval.
    /// </summary>
	internal void ResetTimeInterval()
	{
		backgroundProcessFsm.RestartTimeInterval();
	}

	/// <summary>
	/// Callback to handle updating things when an enemy is hit with an arrow.
	/// </summary>
	/// <param name="damage">The incoming  damage.</param>
	/// <param name="arrowData">The incoming arrow data.</param>
	protected virtual void StruckByArrow(float damage, ArrowData arrowData)
	{           
		switch(arrowData.Debuff)
		{
		    case Debuffs.Poisoned:
		        HandlePoison();
		        break;
		    case Debuffs.Slowed:
			    HandleSlow();
		        break;
		    case Debuffs.Stunned:
			    HandleStun();
		        break;
		    case Debuffs.None:
		    default:
		        break;
		}

		// Debuffs are handled first because HandleStun swaps into the stun start state.
		// HandleHealthAndDeath then skips the hit state for stun arrows, so that swap is not
		// overwritten.
		HandleHit(); 
		HandleDamage(ref damage, ref arrowData );
		HandleDirectTargetKnockback(arrowData.KnockbackAmount);
		HandleHealthAndDeath(ref damage, ref arrowData);
		
	}

    /// <summary>
    /// Handles our hit detection.
    /// </summary>
	protected virtual void HandleHit()
	{

	}

    /// <summary>
    /// Handles our health level and our death.
    /// </summary>
    /// <param name="damage">The damage amount.</param>
    /// <param name="arrowData">The incoming arrow data.</param>
	protected virtual void HandleHealthAndDeath(ref float damage, ref ArrowData arrowData)
	{
		Health -= damage;

		//if the enemy does infact get to 0 health
		if ( Health <= 0.0f )
		{   
			
			Dying();
		}
		//if the enemy still has health and has not been stunned
		else if ( arrowData.Debuff != Debuffs.Stunned )
		{
			// A stun arrow that leaves the enemy alive keeps it in the stun states instead of the
			// hit flinch.
			SwapState(enemyBaseHitState);             
		}
	}

    /// <summary>
    /// Handles the arrow's damage.
    /// </summary>
    /// <param name="damage">The damge amount coming in.</param>
    /// <param name="arrowData">The incoming arrow data.</param>
	protected virtual void HandleDamage(ref float damage, ref ArrowData arrowData)
	{
		// damage is passed by ref so an override can change it before HandleHealthAndDeath
		// subtracts it. Every case here leaves it unchanged.
		switch(arrowData.DamageType)
		{
            case DamageType.Arcane:
            	break;
            case DamageType.Cold:
		       break;
            case DamageType.Explosive:
		       break;
            case DamageType.Fire:
		       break;
            case DamageType.Unholy:
		       break;
            case DamageType.Normal:
			   break;
            case DamageType.None:
            default:
	           break;
		}
	}

    /// <summary>
    /// Handles a direct stun call.
    /// </summary>
	protected virtual void HandleStun()
	{
        AddDebuff(Debuffs.Stunned);
		// statStunLength accumulates one second per stun hit. After three stun hits, the loop
		// state waits more than 3 seconds.
		statStunLength++;
		SwapState(enemyBaseStunStartState);
	}

    /// <summary>
    /// Handles a direct slow call.
    /// </summary>
	protected virtual void HandleSlow()
	{
		// Slow cancels haste first, so the two never run together.
		RemoveBuff(Buffs.Hasted);
        AddDebuff(Debuffs.Slowed);
		if(slowEffect == null)
		{
			slowEffect = BaLevelFsm.slowStatusParticles.RequestTicket(myGameObject.transform,new Vector3(0, 6.5f, 0));
		}
	}

    /// <summary>
    /// Handles a direct poison call.
    /// </summary>
	protected virtual void HandlePoison()
	{
		AddDebuff(Debuffs.Poisoned);
        // Poison cancels regeneration so healing cannot offset it. Reapplying poison resets the
        // rate but not the 12-second timer.
        RemoveBuff(Buffs.Regeneration);
		if(am == null)
		{
            am = BaLevelFsm.poisonStatusParticles.RequestTicket(myGameObject.transform, new Vector3(0, 6.5f, 0));
		}
		// 5 / 1.2 ≈ 4.17 damage per second.
		poisonDamage = 5.0f/1.2f;
	}

	protected void TurnOffCollider()
	{
        foreach (Collider child in myGameObject.GetComponentsInChildren<Collider>())
        {
            child.enabled = false;                      
        }
		// This removal pairs with the subscription made in Spawn. Each spawn must pass through
		// here exactly once, or StruckByArrow would run twice per arrow in the next life.
		myGameObject.GetComponentInChildren<BaCollisionMessageHandler>().HitByArrow -= StruckByArrow;

	}

    /// <summary>
    /// Callback called when we reach castle wall.
    /// </summary>
	public virtual void ReachedCastleWall()
	{
	}

    /// <summary>
    /// Determines whether this instance is alive.
    /// </summary>
    /// <returns><c>true</c> if this instance is alive; otherwise, <c>false</c>.</returns>
	public virtual bool IsAlive()
	{
		bool returnValue = true;
		// Zero health counts as dead.
		if ( Health <= 0.0f )
		{
			returnValue = false;
		}
		return returnValue;
	}

	/// <summary>
	/// Called when an enemy is dying -- clean-up on particles/status effects.
	/// </summary>
	protected virtual void Dying()
	{
		if (am != null )
		{
			am.ReturnTicket();
			am = null;
		}
		if (slowEffect != null )
		{
			slowEffect.ReturnTicket();
			slowEffect = null;
		}
		if (stunEffect != null )
		{
			stunEffect.ReturnTicket();
			stunEffect = null;
		}
		if (hasteEffect != null )
		{
			hasteEffect.ReturnTicket();
			hasteEffect = null;
		}
		if (regenerationEffect != null )
		{
			regenerationEffect.ReturnTicket();
			regenerationEffect = null;
		}
		// The lists are emptied so no buff or debuff keeps ticking after death; the tickets are
		// returned above.
		myDebuffs = (Debuffs[])new System.Collections.ArrayList().ToArray(typeof(Debuffs));
		myBuffs = (Buffs[])new System.Collections.ArrayList().ToArray(typeof(Buffs));
		backgroundProcessFsm.Stop();
	}

    /// <summary>
    /// Processes the knockback onto the enemies.
    /// </summary>
	public virtual void ProcessKnockback()
	{
		if( knockbackAmount >= 0.1f || knockbackAmount <= -0.1f )
		{
			// Walking speed is held at zero for as long as the knockback stays above the
			// threshold.
			statSpeed = 0f;
			// Knockback decays by skeletonLerpRate on every call before it is applied. A push of
			// 2.0 moves 1.8, then 1.62, and so on. It stops after 29 calls, once it falls below
			// 0.1, having moved about 17 in total: a little under nine times the push.
			knockbackAmount *= skeletonLerpRate;
			Vector3 tempVector3 = myGameObject.transform.position;
			// Translate defaults to the object's own space, so the push runs along the same local
			// x axis as the walk in EnemyBaseWalkingState. A positive amount moves the enemy the
			// same way it walks.
			myGameObject.transform.Translate(knockbackAmount, 0f, 0f);
			// This clamp keeps the enemy at least CASTLE_DOOR_SPACER units past the wall on x. At
			// exactly that x, InRangeOfTarget returns false, because it tests strictly less than.
			if( myGameObject.transform.position.x < BaLevelFsm.CastleWallPos.x + CASTLE_DOOR_SPACER )
			{
				Vector3 cwVector3 = myGameObject.transform.position;
				cwVector3.x = BaLevelFsm.CastleWallPos.x + CASTLE_DOOR_SPACER;
				myGameObject.transform.position = cwVector3;
			}
			// Only the new x is kept. y and z are restored from before the translate, so a push
			// never lifts the enemy or shifts it sideways.
			tempVector3.x = myGameObject.transform.position.x;
			myGameObject.transform.position = tempVector3;
		}
	}

    /// <summary>
    /// Inflicts the damage onto the castle.
    /// </summary>
    /// <param name="damage">The amount of damage to do.</param>
	protected virtual void InflictDamageOntoCastle(float damage)
	{
	}
	
	/// <summary>
	/// Sets our collider onto the object depending on our type.
	/// </summary>
	protected virtual void SetCollider()
	{
		LgBaseClass.DebugAssert(myGameObject != null, "Trying to set a collider on a null game object!");
		// The collider and Rigidbody are built only on the first call, and type must already be
		// set by then. Later calls only re-enable the box.
		if ( myGameObject.GetComponent<BoxCollider>() == null )
		{
			myGameObject.AddComponent<BoxCollider>();

            if(type == BaNewEnemyType.PygmySkeleton)
            {
                myGameObject.GetComponent<BoxCollider>().center = new Vector3 (0,3.75f,0.0f);
                myGameObject.GetComponent<BoxCollider>().size = new Vector3 (2.25f,5.0f,20.0f);                
                
            }
            else
            {
                myGameObject.GetComponent<BoxCollider>().center = new Vector3 (-0.35f,4.25f,0.0f);
                myGameObject.GetComponent<BoxCollider>().size = new Vector3 (1.75f,6.25f,20.0f);
            }
			myGameObject.GetComponent<BoxCollider>().isTrigger = true;
			// Unity sends trigger events only when one of the objects has a Rigidbody. It is
			// kinematic with gravity off, so physics never moves the enemy.
			myGameObject.AddComponent<Rigidbody>();
			myGameObject.GetComponent<Rigidbody>().useGravity = false;
			myGameObject.GetComponent<Rigidbody>().isKinematic = true;


		}
		else
		{
			myGameObject.GetComponent<BoxCollider>().enabled = true; 
		}
		
	}	
	/// <summary>
	/// Gets the game object.
	/// </summary>
	/// <value>The game object.</value>
	public GameObject MyGameObject
	{
		get{return myGameObject;}
	}
	
	/// <summary>
	/// Gets the animated game object.
	/// </summary>
	/// <value>The animated game object.</value>
	public GameObject MyAnimatedGameObject
	{
		get{return myAnimatedObject;}
	}

	/// <summary>
	/// Gets or sets the current health of the enemy.
	/// </summary>
	/// <value>The health of the enemy.</value>
	public float Health
	{
		get { return statHealth; }
		set { statHealth = value; }
	}

	/// <summary>
	/// Gets or sets the speed of the enemy.
	/// </summary>
	/// <value>The speed of the enemy.</value>
	public float Speed
	{
		get { return statSpeed; }
		set { statSpeed = value; }
	}
	
	/// <summary>
	/// Gets or sets my buffs.
	/// </summary>
	/// <value>My buffs.</value>
    public Buffs[] MyBuffs
    {
        get { return myBuffs; }
        set { myBuffs = value; }
    }

	/// <summary>
	/// Gets or sets my debuffs.
	/// </summary>
	/// <value>My debuffs.</value>
    public Debuffs[] MyDebuffs
    {
        get { return myDebuffs; }
        set { myDebuffs = value; }
    }

    /// <summary>
    /// Our animation state of the enemy.
    /// </summary>
	public abstract class AnimationListenerState : LgFsmState, ILgAnimationListener
	{
		protected LgAnimationManager.AnimationListener thisListenerObject;
		public AnimationListenerState(LgFsm parent) : base(parent) {	}
		
		public virtual void AnimationCallback(int frame) {}
		public virtual void AnimationComplete(bool bWIllLoop) {}
		
		/// <summary>
		/// Subclasses must assign thisListenerObject before calling this. ExitState removes that
		/// same object, so it must not be replaced while the state is active.
		/// </summary>
		public override void EnterState ()
		{
			base.EnterState();

			LgBaseClass.DebugAssert(thisListenerObject != null, "thisListenerObject is null. Have you set the correct values before invoking base.EnterState()?");

			LgAnimationManager.onlyInstance.AddListener(thisListenerObject);
		}
		
		public override void ExitState()
		{
			base.ExitState();
			
			LgAnimationManager.onlyInstance.RemoveListener(thisListenerObject);
		}
	}

    /// <summary>
    /// Our state of time that we are idle in.
    /// </summary>
	protected class EnemyBaseIdleState : LgFsmState
	{
		private BaEnemyFsm mainFsm;
		private float deltaTime;
		public EnemyBaseIdleState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}

		public override void DoUpdate ()
		{
			deltaTime += GetDeltaTime();
		}

		public override void EnterState ()
		{
			deltaTime = 0f;
			// Idle stops every animation on the enemy.
			mainFsm.an.Stop();
		}

		public override void ExitState()
		{
		}
	}

    /// <summary>
    /// Our walking state for our enemy.
    /// </summary>
	protected class EnemyBaseWalkingState : AnimationListenerState
	{
		private BaEnemyFsm mainFsm;
		private float deltaTime;
		private float physicsDelay;
		private Vector3 newPosition;
		public EnemyBaseWalkingState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}
		
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();
			physicsDelay += GetDeltaTime();

			// A positive statSpeed moves along the root's local x, which the half turn set in
			// Start flips relative to its parent.
			mainFsm.myGameObject.transform.Translate(mainFsm.statSpeed * GetDeltaTime(), 0, 0);                   

			// Here skeletonLerpRate smooths height rather than speed. Each frame y keeps 90
			// percent of its value and moves 10 percent toward the sampled path height, so a 1.0
			// gap shrinks to 0.9, then 0.81.
			mainFsm.MyGameObject.transform.position = new Vector3(mainFsm.MyGameObject.transform.position.x,
			                                                      (mainFsm.MyGameObject.transform.position.y * skeletonLerpRate) +
			                                                      (newPosition.y * (1f - skeletonLerpRate)),
			                                                      mainFsm.MyGameObject.transform.position.z);
			
            // The path height and the castle range are sampled only every 0.25 seconds.
            // ReachedCastleWall can fire up to a quarter second after range is reached, and again
            // on every later sample while still in range.
            if (physicsDelay > 0.25f)
            {
				physicsDelay = 0f;
				newPosition = mainFsm.myGameObject.transform.position;
				newPosition.y = BaLevelFsm.GetPathHeight(mainFsm.myGameObject.transform.position);

				if( mainFsm.InRangeOfTarget() ) 
				{
                    mainFsm.ReachedCastleWall();					
                }
            }

		}

		public override void AnimationCallback(int frame)
		{
		}

		public override void AnimationComplete(bool bWillLoop)
		{
			mainFsm.an.Play(mainFsm.myWalkingAnimation);
		}
		public override void EnterState ()
		{
			// Already in range: hand straight to ReachedCastleWall without starting the walk.
			if( mainFsm.InRangeOfTarget() ) 
			{
				mainFsm.ReachedCastleWall();
				return;
			}
			
			deltaTime = 0f;
			physicsDelay = 0f;
			//here we specify our animation
			if ( mainFsm.myWalkingAnimation != null )
			{
				mainFsm.an.Play(mainFsm.myWalkingAnimation);
			}
			else
			{
				LgBaseClass.DebugLogWarning("Called EnemyBaseDyingState with no death animation set!");
			}

			newPosition = mainFsm.myGameObject.transform.position;
			thisListenerObject = new LgAnimationManager.AnimationListener(this, new int[] {15}, mainFsm.GetAnimationStateByName(mainFsm.myWalkingAnimation), 30, true);
			
			base.EnterState();
		}

		public override void ExitState()
		{
			base.ExitState();
		}
	}

    /// <summary>
    /// Our enemy dying state.
    /// </summary>
	protected class EnemyBaseDyingState : AnimationListenerState
	{
		protected BaEnemyFsm mainFsm;
		private float deltaTime;
		public EnemyBaseDyingState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}
		
		public override void DoUpdate ()
		{
			deltaTime += GetDeltaTime();
		}

		public override void AnimationCallback(int frame)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
		}
		
		public override void AnimationComplete(bool bWillLoop)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
            // Swapping to no state exits this one, which returns the enemy to the pool.
            mainFsm.SwapState(null);
		}

		public override void EnterState ()
		{
			LgBaseClass.DebugLog("Enter state of DyingState");
			// Colliders and the arrow handler are switched off first, so no arrow lands during the
			// death animation.
			mainFsm.TurnOffCollider();		
			//here we specify our animation
			if ( mainFsm.myDeathAnimation != null )       
			{
				mainFsm.an.Play(mainFsm.myDeathAnimation);
			}
			else
			{
				LgBaseClass.DebugLogWarning("Called EnemyBaseDyingState with no death animation set!");
				mainFsm.HandleStateSwap<BaEnemyFsm>(mainFsm.enemyBaseWalkingState, mainFsm);
			}
            LgAudioManager.PlaySfx(LgBaseClass.RandomString(mainFsm.deathSounds));
			deltaTime = 0f;
			
			//Score
				BaDataPlayer.Start("Guest");
                BaDataPlayer.KillCount++;
				BaDataPlayer.Stop();
			         
            // Scoring stuffs
            ++BaStaticArgs.scoreEnemiesKilledCurrentStage;
			thisListenerObject = new LgAnimationManager.AnimationListener(this, new int[] {}, mainFsm.GetAnimationStateByName(mainFsm.myDeathAnimation), 30, false);
			
			base.EnterState();
		}
		
		public override void ExitState()
		{
            // Returned to the pool and hidden; Spawn turns the renderers back on.
            BaEnemySpawnerFsm.ReturnToPool(mainFsm, mainFsm.type);
            foreach (MeshRenderer mr in mainFsm.myGameObject.GetComponentsInChildren<MeshRenderer>())
            {
                mr.enabled = false;
            }
            foreach (SkinnedMeshRenderer mr in mainFsm.myGameObject.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                mr.enabled = false;
            }
			base.ExitState();
			mainFsm.Stop();
		}
	}

    /// <summary>
    /// Our state of when we're hit by the arrow.
    /// </summary>
	protected class EnemyBaseHitState : AnimationListenerState
	{
		protected BaEnemyFsm mainFsm;
		private float deltaTime;
		public EnemyBaseHitState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}

		public override void DoUpdate ()
		{
			deltaTime += GetDeltaTime();
		}

		public override void AnimationCallback(int frame)
		{
                LgBaseClass.DebugLog("Callback", "LgAnimationManager");
			switch( frame )
			{
				case 2:
					LgAudioManager.PlaySfx(mainFsm.myHitAudio);
					break;
			}
		}

		public override void AnimationComplete(bool bWillLoop)
		{
               LgBaseClass.DebugLog("Callback", "LgAnimationManager");
               // An enemy killed during the flinch keeps its swap to the dying state.
               if ( !mainFsm.IsAlive() ) { return; }
               mainFsm.HandleStateSwap<BaEnemyFsm>(mainFsm.enemyBaseWalkingState, mainFsm); 
		}
		
		public override void EnterState ()
		{
                LgBaseClass.DebugLog("EnterState() - BaEnemyFsm : EnemyBaseHitState");
			deltaTime = 0f;
			//here we specify our animation
			if ( mainFsm.myHitAnimation != null)		
			{
				mainFsm.an.Play(mainFsm.myHitAnimation);
			}
			else
			{
				LgBaseClass.DebugLogWarning("Called EnemyBaseHitState with no hit animation set!");
				mainFsm.HandleStateSwap<BaEnemyFsm>(mainFsm.enemyBaseWalkingState, mainFsm);
			}
			thisListenerObject = new LgAnimationManager.AnimationListener(this, new int[] {2}, mainFsm.GetAnimationStateByName( mainFsm.myHitAnimation ), 30, false);
			
			base.EnterState();
		}
		
		public override void ExitState()
		{
                LgBaseClass.DebugLog("ExitState() - BaEnemyFsm : EnemyBaseHitState");
			base.ExitState();
		}
	} 
	
    /// <summary>
    /// Our state that we're in when starting to stun.
    /// </summary>
	protected class EnemyBaseStunStartState : AnimationListenerState
	{
		protected BaEnemyFsm mainFsm;
		private float deltaTime;
		public EnemyBaseStunStartState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}
		
		public override void DoUpdate ()
		{
			deltaTime += GetDeltaTime();
		}
		
		public override void AnimationCallback(int frame)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
		}
		
		public override void AnimationComplete(bool bWillLoop)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
			mainFsm.HandleStateSwap<BaEnemyFsm>(mainFsm.enemyBaseStunLoopState, mainFsm);
		}
		
		public override void EnterState ()
		{
			LgBaseClass.DebugLog("EnterState() of StunStart");
			deltaTime = 0f;

            // A ticket is requested on every stun start, and the stun end state returns it.
            mainFsm.stunEffect = BaLevelFsm.stunStatusParticles.RequestTicket(mainFsm.myGameObject.transform,new Vector3(-50,180,0));
			
			
			LgBaseClass.DebugAssert(mainFsm.myStunAnimations != null, "Stun animations are not set properly; cannot execute EnemyBaseStunStartState!");
			// The three stun animations are indexed as start, loop and end.
			LgBaseClass.DebugAssert(mainFsm.myStunAnimations.Length == 3, "Stun animations are not set properly; cannot execute EnemyBaseStunStartState!");

			mainFsm.an.Play(mainFsm.myStunAnimations[0]);
			LgAudioManager.PlaySfx("EnemyBaseStun");
			thisListenerObject = new LgAnimationManager.AnimationListener(this, new int[] {}, mainFsm.GetAnimationStateByName( mainFsm.myStunAnimations[0] ), 30, false);
			
			base.EnterState();
		}
		
		public override void ExitState()
		{
			LgBaseClass.DebugLog("ExitState() of StunStart");
			base.ExitState();
		}
	}

    /// <summary>
    /// Our state of time that we're stunned in.
    /// </summary>
	protected class EnemyBaseStunLoopState : AnimationListenerState
	{
		protected BaEnemyFsm mainFsm;
		private float deltaTime;
		public EnemyBaseStunLoopState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}
		
		public override void DoUpdate ()
		{
			deltaTime += GetDeltaTime();
			
			//this is a little bit of sloppy code to make sure the skeleton doesn't ever break out of th zapped animation before the stun duration is over
			if ( !mainFsm.an.IsPlaying( mainFsm.myStunAnimations[1] ) ) 
			{ 
				mainFsm.an.Play( mainFsm.myStunAnimations[1] ); 
			}

			// Leaves the loop once deltaTime passes statStunLength seconds.
			if ( deltaTime > mainFsm.statStunLength )
			{
				mainFsm.HandleStateSwap<BaEnemyFsm>(mainFsm.enemyBaseStunEndState, mainFsm);
			}
		}

		public override void AnimationCallback(int frame)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
		}
		
		public override void AnimationComplete(bool bWIllLoop)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
		}
		
		public override void EnterState ()
		{
			LgBaseClass.DebugLog("EnterState() of StunLoop");
			deltaTime = 0f;

			LgBaseClass.DebugAssert(mainFsm.myStunAnimations != null, "Stun animations are not set properly; cannot execute EnemyBaseStunStartState!");
			LgBaseClass.DebugAssert(mainFsm.myStunAnimations.Length == 3, "Stun animations are not set properly; cannot execute EnemyBaseStunStartState!");

			mainFsm.an.Play(mainFsm.myStunAnimations[1]);
			thisListenerObject = new LgAnimationManager.AnimationListener(this, new int[] {}, mainFsm.GetAnimationStateByName( mainFsm.myStunAnimations[1] ), 30, true);
			
			base.EnterState();
		}
		
		public override void ExitState()
		{
			base.ExitState();
		}
	}


    /// <summary>
    ///  Our state of time that we have transitioned out of a stun.
    /// </summary>
	protected class EnemyBaseStunEndState : AnimationListenerState
	{
		protected BaEnemyFsm mainFsm;
		private float deltaTime;
		public EnemyBaseStunEndState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemyFsm)parent;
		}
		
		public override void DoUpdate ()
		{
			deltaTime += GetDeltaTime();
		}
		
		public override void AnimationComplete(bool bWIllLoop)
		{
			LgBaseClass.DebugLog("Callback", "LgAnimationManager");
			mainFsm.HandleStateSwap<BaEnemyFsm>(mainFsm.enemyBaseWalkingState, mainFsm);
		}
		
		public override void EnterState ()
		{
			LgBaseClass.DebugLog("EnterState() of StunEnd");
			deltaTime = 0f;
			
			
			LgBaseClass.DebugAssert(mainFsm.myStunAnimations != null, "Stun animations are not set properly; cannot execute EnemyBaseStunStartState!");
			LgBaseClass.DebugAssert(mainFsm.myStunAnimations.Length == 3, "Stun animations are not set properly; cannot execute EnemyBaseStunStartState!");

			mainFsm.an.Play(mainFsm.myStunAnimations[2]);
			thisListenerObject = new LgAnimationManager.AnimationListener(this, new int[] {}, mainFsm.GetAnimationStateByName( mainFsm.myStunAnimations[2] ), 30, false);
			
			base.EnterState();
		}
		
		public override void ExitState()
		{
            if ( mainFsm.stunEffect != null )
            {
                mainFsm.stunEffect.ReturnTicket();
                mainFsm.stunEffect = null;
            }
			base.ExitState();
		}
	}
}
