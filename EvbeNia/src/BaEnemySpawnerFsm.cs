/*
 * Runs the enemy waves of one stage. Every enemy kind gets a pool of prebuilt objects, each with
 * its own state machine, and a small state machine walks through the stage's formations: it waits,
 * then spawns each deployment of one formation after its time gap, then waits again until no
 * formations are left. SetStage must run before Start, because filling the pools reads the stage's
 * roles and formations through the static onlyInstance. Spawned enemies go into activeEnemyPool
 * and go back to their typed pool through ReturnToPool, and the static queries read that list.
 */
#define ENABLE_ASSERTS

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// A fixed stack of ready enemy state machines for one enemy kind, all parented under one named
/// scene object. FillPool must run before AvailableCount, Spawn or Push, because the stack is only
/// created there.
/// </summary>
public class EnemyPool<enemyFsm> where enemyFsm : BaEnemyFsm, new()
{
    /// <summary>
    /// Spawn pops from this stack and Push puts items back, so the last returned enemy is the next
    /// one reused.
    /// </summary>
    public Stack<enemyFsm> pool;
    /// <summary>
    /// Returned enemies are parented back under this object, which FillPool finds by name.
    /// </summary>
    private GameObject parentGameObject;
    public BaNewEnemyType type;

    public EnemyPool(BaNewEnemyType type)
    {
        this.type = type;
    }

    public void FillPool(string parentObject)
    {
        parentGameObject = LgBaseClass.FindGameObject(parentObject);
        
        // The parent's first child is the template; it is cloned, and it also becomes a pooled
        // enemy itself.
        GameObject prefab = parentGameObject.transform.GetChild(0).gameObject;

        // Capped at 10. For example, if the stage's formations use this kind's role 7 times, the
        // pool holds 7; if they use it 14 times, it still holds 10.
        int quantity = Mathf.Min(BaEnemySpawnerFsm.GetMaxEnemiesForPool(type), 10);

        // Calling FillPool again replaces the stack, so the count always reflects the current
        // stage's data.
        pool = new Stack<enemyFsm>();
        // With a count of zero the stack stays empty and even the template is not added, so Spawn
        // for this kind logs a warning and returns null.
        if (quantity > 0)
        {
            // Starting at 1 makes quantity - 1 clones; with the template pushed after the loop,
            // the pool holds exactly quantity entries, e.g. 3 clones plus the template for a count
            // of 4.
            for (int j = 1; j < quantity; j++)
            {
                GameObject newEnemy = (GameObject)GameObject.Instantiate(prefab);
                // Clones take the template's parent and local transform, so they begin at the same
                // place as the template.
                newEnemy.transform.parent = prefab.transform.parent;
                newEnemy.transform.localPosition = prefab.transform.localPosition;
                newEnemy.transform.localRotation = prefab.transform.localRotation;
                newEnemy.transform.localScale = prefab.transform.localScale;
                // Each clone gets its own new state machine, which is pushed and then started with
                // that clone's object.
                enemyFsm copyFsm = new enemyFsm();
                pool.Push(copyFsm);
                copyFsm.Start(newEnemy);                
            }

            //Add prefab to pool
            enemyFsm prefabFsm = new enemyFsm();
			// The template goes on last, so it sits on top and is the first enemy handed out.
			pool.Push(prefabFsm);
            prefabFsm.Start(prefab);
        }

        //generate gameObject queue and add all gameObjects to it, start all Fsm's
    }

    public int AvailableCount()
    {
        return (pool.Count);
    }

    /// <summary>
    /// Returns null on an empty stack instead of throwing, so callers must check the result.
    /// </summary>
    private enemyFsm Pop()
    {
        if (pool.Count > 0)
        {
            return pool.Pop();
        }
        else
        {
            LgBaseClass.DebugLogWarning("Trying to extract from an empty pool.");
            return null;
        }
    }  

    /// <summary>
    /// Pops an enemy and calls its own Spawn to activate it; returns null when the pool is empty.
    /// </summary>
    public BaEnemyFsm Spawn()
    {
        BaEnemyFsm enemy = (BaEnemyFsm)Pop();
        if (enemy != null)
        {
            LgBaseClass.DebugLog("Starting EnemyFsm");
            enemy.Spawn();
            return enemy;
        }

        return null;
    }

    /// <summary>
    /// Returning an enemy reparents it under the pool's parent at local position zero before
    /// stacking it; nothing is called on its state machine here.
    /// </summary>
    public void Push(enemyFsm item)
    {
        item.MyGameObject.transform.parent = parentGameObject.transform;
        item.MyGameObject.transform.localPosition = Vector3.zero;
		pool.Push(item);
    }

}


/// <summary>
/// A single-instance state machine with three states: WaitingState counts down the stage delay,
/// SpawningState releases one formation's deployments, and AllSpawnedState does nothing once the
/// formations run out.
/// </summary>
public class BaEnemySpawnerFsm : LgFsm 
{
    /// <summary>
    /// Used by GetTypeFromRole when a formation asks for a role that the stage's role list lacks.
    /// </summary>
    private const BaNewEnemyType DEFAULT_ENEMY_TYPE = BaNewEnemyType.HammerSkeleton;

    /// <summary>
    /// Most static members read this field, so calling them before construction or after Destroy
    /// dereferences null.
    /// </summary>
    public static BaEnemySpawnerFsm onlyInstance = null;

    private SpawningState   spawningState;
    private WaitingState    delayState;
    private AllSpawnedState allSpawnedState;
    
    /// <summary>
    /// While set, WaitingState never advances on its own, and spawning happens only through
    /// ManuallySpawnEnemyTut.
    /// </summary>
    private bool manualSpawnMode = false;

    //Enemy Fsm's
    private EnemyPool<BaHammerSkeletonFsm> hammerSkeletonPool;
    private EnemyPool<BaAthleteSkeletonFsm> athleteSkeletonPool;
    private EnemyPool<BaKnightSkeletonFsm>  knightSkeletonPool;
    private EnemyPool<BaArcherSkeletonFsm>  archerSkeletonPool;
    private EnemyPool<BaPygmySkeletonFsm>  pygmySkeletonPool;
    private EnemyPool<BaMinerSkeletonFsm>  minerSkeletonPool;
    private EnemyPool<BaAssassinSkeletonFsm>  assassinSkeletonPool;
    private EnemyPool<BaExplosiveSkeletonFsm>  explosiveSkeletonPool;
    private EnemyPool<BaEnchantedSkeletonFsm>  enchantedSkeletonPool;
    private EnemyPool<BaMageSkeletonFsm>  mageSkeletonPool;
    private EnemyPool<BaShieldBearerSkeletonFsm>  shieldSkeletonPool;
    private EnemyPool<BaVikingSkeletonFsm>  vikingSkeletonPool;
    private EnemyPool<BaInfernalSkeletonFsm>  infernalSkeletonPool;
    private EnemyPool<BaTrollBossFsm>  trollBossPool;

    /// <summary>
    /// The stage's formations, shuffled in SetStage. SpawningState and ManuallySpawnEnemyTut also
    /// reorder this array during play.
    /// </summary>
    private BaEnemyFormation[] formations;
    /// <summary>
    /// Maps each formation role to one or more enemy types. A role that appears several times lets
    /// GetTypeFromRole choose among those types at random.
    /// </summary>
    private BaRole[] roles;
    private float spawnDelay;

    /// <summary>
    /// Enemies currently out of their pools. SpawnEnemy adds them, ReturnToPool removes them, and
    /// an empty list after the last formation means the stage is over.
    /// </summary>
    private List<BaEnemyFsm> activeEnemyPool;

    /// <summary>
    /// Index into formations of the next one to spawn; it only moves forward, in SpawningState.
    /// </summary>
    private int formationIndex;
    private bool allEnemiesSpawned;

    /// <summary>
    /// Builds every pool empty and the three states. The assert means only one spawner may exist
    /// until Destroy clears onlyInstance.
    /// </summary>
    public BaEnemySpawnerFsm(string name) : base(name) 
    {
        LgBaseClass.DebugAssert((onlyInstance == null), "Only one instance of BaEnemySpawnerFsm Allowed");
        onlyInstance = this;

        spawningState   = new SpawningState(this);
        delayState      = new WaitingState(this);
        allSpawnedState = new AllSpawnedState(this);

        hammerSkeletonPool = new EnemyPool<BaHammerSkeletonFsm>(BaNewEnemyType.HammerSkeleton);
        archerSkeletonPool = new EnemyPool<BaArcherSkeletonFsm>(BaNewEnemyType.ArcherSkeleton);
        athleteSkeletonPool = new EnemyPool<BaAthleteSkeletonFsm>(BaNewEnemyType.AthleteSkeleton);
        knightSkeletonPool = new EnemyPool<BaKnightSkeletonFsm>(BaNewEnemyType.KnightSkeleton);
        pygmySkeletonPool = new EnemyPool<BaPygmySkeletonFsm>(BaNewEnemyType.PygmySkeleton);
        minerSkeletonPool = new EnemyPool<BaMinerSkeletonFsm>(BaNewEnemyType.MinerSkeleton);
        assassinSkeletonPool = new EnemyPool<BaAssassinSkeletonFsm>(BaNewEnemyType.AssassinSkeleton);
        explosiveSkeletonPool = new EnemyPool<BaExplosiveSkeletonFsm>(BaNewEnemyType.ExplosiveSkeleton);
        enchantedSkeletonPool = new EnemyPool<BaEnchantedSkeletonFsm>(BaNewEnemyType.WhiteMageSkeleton);
        mageSkeletonPool = new EnemyPool<BaMageSkeletonFsm>(BaNewEnemyType.BlackMageSkeleton);
        shieldSkeletonPool = new EnemyPool<BaShieldBearerSkeletonFsm>(BaNewEnemyType.ShieldSkeleton);
        vikingSkeletonPool = new EnemyPool<BaVikingSkeletonFsm>(BaNewEnemyType.VikingSkeleton);
        infernalSkeletonPool = new EnemyPool<BaInfernalSkeletonFsm>(BaNewEnemyType.InfernalSkeleton);
        trollBossPool = new EnemyPool<BaTrollBossFsm>(BaNewEnemyType.TrollBoss);
        activeEnemyPool = new List<BaEnemyFsm>();
    }

    /// <summary>
    /// Restarts from the first formation. The tutorial flag chooses whether the first formation
    /// spawns at once or only after the spawn delay.
    /// </summary>
    public override void Start()
    {
        base.Start();

        LgBaseClass.DebugLog("EnemySpawner Started");

        formationIndex = 0;
        allEnemiesSpawned = false;
        
        if (BaMainGameTutorialFsm.spawnerGreenLight)
            SwapState(spawningState);
        else
            SwapState(delayState);
    }

    /// <summary>
    /// Formations and roles must be stored before any FillPool call, because FillPool sizes each
    /// pool through GetMaxEnemiesForPool, which reads them from onlyInstance.
    /// </summary>
    public void SetStage(BaStageInfo currentStage)
    {
        formations      = currentStage.GetFormations();
        roles           = currentStage.GetEnemyRoles();
        spawnDelay      = currentStage.GetSpawnDelay();

        // Each string names the scene object whose first child is the template for that kind.
        hammerSkeletonPool.FillPool("HammerSkeletonParent");
        knightSkeletonPool.FillPool("KnightSkeletonParent");
        
        archerSkeletonPool.FillPool("ArcherSkeletonParent");
        athleteSkeletonPool.FillPool("AthleteSkeletonParent");
        pygmySkeletonPool.FillPool("PygmySkeletonParent");
        minerSkeletonPool.FillPool("MinerSkeletonParent");
        assassinSkeletonPool.FillPool("AssassinSkeletonParent");
        explosiveSkeletonPool.FillPool("ExplosiveSkeletonParent");
        enchantedSkeletonPool.FillPool("EnchantedSkeletonParent");
        mageSkeletonPool.FillPool("MageSkeletonParent");
        shieldSkeletonPool.FillPool("ShieldBearerSkeletonParent");
        vikingSkeletonPool.FillPool("VikingSkeletonParent");
        infernalSkeletonPool.FillPool("InfernalSkeletonParent");
        trollBossPool.FillPool("TrollBossParent");

        // Shuffled after the pools are filled; the pool sizes count deployments across all
        // formations, so the order does not change them.
        RandomizeFormations();
    }

    /// <summary>
    /// Counts only enemies that are out of their pools, not the ones still waiting in them.
    /// </summary>
    public static int GetSpawnCount()
    {
        return onlyInstance.activeEnemyPool.Count;
    }

    public override void Stop()
    {
    }

    /// <summary>
    /// Clearing the static instance lets a new spawner pass the single-instance assert in its
    /// constructor.
    /// </summary>
    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }

    //* skeleton pooledSpawn-------------------------------------------------------------------
    public static void ReturnToPool(BaEnemyFsm myFsm, BaNewEnemyType enemyType)
    {
        
        LgBaseClass.DebugLog("De-Spawning: " + enemyType.ToString());
            
        // The enemy leaves the active list before the switch, so a type that has no case below is
        // dropped from tracking without being pooled again.
        onlyInstance.activeEnemyPool.Remove(myFsm);

        //return based on skeleton type
        switch(enemyType)
        {
            // The cast must match the pool's type. An enemy passed with the wrong type value
            // throws InvalidCastException here.
            case BaNewEnemyType.HammerSkeleton:
                onlyInstance.hammerSkeletonPool.Push((BaHammerSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.ArcherSkeleton:
                onlyInstance.archerSkeletonPool.Push((BaArcherSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.AthleteSkeleton:
                onlyInstance.athleteSkeletonPool.Push((BaAthleteSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.KnightSkeleton:
                onlyInstance.knightSkeletonPool.Push((BaKnightSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.PygmySkeleton:
                onlyInstance.pygmySkeletonPool.Push((BaPygmySkeletonFsm)myFsm);
                break;                
            case BaNewEnemyType.MinerSkeleton:
                onlyInstance.minerSkeletonPool.Push((BaMinerSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.AssassinSkeleton:
                onlyInstance.assassinSkeletonPool.Push((BaAssassinSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.ExplosiveSkeleton:
                onlyInstance.explosiveSkeletonPool.Push((BaExplosiveSkeletonFsm)myFsm);
                break;
            // The white-mage type goes to the enchanted pool and the black-mage type to the mage
            // pool, matching the types given in the constructor.
            case BaNewEnemyType.WhiteMageSkeleton:
                onlyInstance.enchantedSkeletonPool.Push((BaEnchantedSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.BlackMageSkeleton:
                onlyInstance.mageSkeletonPool.Push((BaMageSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.ShieldSkeleton:
                onlyInstance.shieldSkeletonPool.Push((BaShieldBearerSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.VikingSkeleton:
                onlyInstance.vikingSkeletonPool.Push((BaVikingSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.InfernalSkeleton:
                onlyInstance.infernalSkeletonPool.Push((BaInfernalSkeletonFsm)myFsm);
                break;
            case BaNewEnemyType.TrollBoss:
                onlyInstance.trollBossPool.Push((BaTrollBossFsm)myFsm);
                break;
        }
        
    }

    private void SpawnEnemy(BaNewEnemyType enemyType)
    {

        LgBaseClass.DebugLog("Spawning: " + enemyType.ToString());

        // Stays null for an unknown type or an empty pool, and the null check below then keeps the
        // active list free of nulls.
        BaEnemyFsm enemy = null;

        //Determine which skeleton type to spawn
        switch(enemyType)
        {
            case BaNewEnemyType.HammerSkeleton:
                enemy = (BaHammerSkeletonFsm)hammerSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.ArcherSkeleton:
                enemy = (BaArcherSkeletonFsm)archerSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.AthleteSkeleton:
                enemy = (BaAthleteSkeletonFsm)athleteSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.KnightSkeleton:
                enemy = (BaKnightSkeletonFsm)knightSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.PygmySkeleton:
                enemy = (BaPygmySkeletonFsm)pygmySkeletonPool.Spawn();
                break;
            case BaNewEnemyType.MinerSkeleton:
                enemy = (BaMinerSkeletonFsm)minerSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.AssassinSkeleton:
                enemy = (BaAssassinSkeletonFsm)assassinSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.ExplosiveSkeleton:
                enemy = (BaExplosiveSkeletonFsm)explosiveSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.WhiteMageSkeleton:
                enemy = (BaEnchantedSkeletonFsm)enchantedSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.BlackMageSkeleton:
                enemy = (BaMageSkeletonFsm)mageSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.ShieldSkeleton:
                enemy = (BaShieldBearerSkeletonFsm)shieldSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.VikingSkeleton:
                enemy = (BaVikingSkeletonFsm)vikingSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.InfernalSkeleton:
                enemy = (BaInfernalSkeletonFsm)infernalSkeletonPool.Spawn();
                break;
            case BaNewEnemyType.TrollBoss:
                enemy = (BaTrollBossFsm)trollBossPool.Spawn();
                break;
            default:
                break;
        }

        if (enemy != null)
        {
            activeEnemyPool.Add(enemy);
        }
    }

    // skeleton pooledSpawn-------------------------------------------------------------------
    private bool IsEnemyAvailable(BaNewEnemyType enemyType, int needed) 
    {   
        // Stays zero for a type that has no case, so any nonzero need then reports the type as
        // unavailable.
        int count = 0;

        //get the pool and then the count
        switch(enemyType)
        {
            case BaNewEnemyType.HammerSkeleton:
                count = hammerSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.ArcherSkeleton:
                count = archerSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.AthleteSkeleton:
                count = athleteSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.KnightSkeleton:
                count = knightSkeletonPool.AvailableCount();
                break;                
            case BaNewEnemyType.PygmySkeleton:
                count = pygmySkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.MinerSkeleton:
                count = minerSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.AssassinSkeleton:
                count = assassinSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.ExplosiveSkeleton:
                count = explosiveSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.WhiteMageSkeleton:
                count = enchantedSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.BlackMageSkeleton:
                count = mageSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.ShieldSkeleton:
                count = shieldSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.VikingSkeleton:
                count = vikingSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.InfernalSkeleton:
                count = infernalSkeletonPool.AvailableCount();
                break;
            case BaNewEnemyType.TrollBoss:
                count = trollBossPool.AvailableCount();
                break;
        }        
        
        LgBaseClass.DebugLog("Type:" + enemyType + " Available:" + count + " Needed:" + needed, "Tobin");
        // A need of zero always passes, because a pool count is never negative.
        return ((count) >= needed);
    }


    /// <summary>
    /// For each distinct role in the formation, every enemy type the stage maps to that role must
    /// alone have as many pooled enemies as the formation has deployments of that role. For
    /// example, three Melee deployments with Melee mapped to both Hammer and Knight need at least 3
    /// of each.
    /// </summary>
    protected bool IsSpawnAvailable(BaEnemyFormation formation)
    {

        bool retVal = true;


        // Each distinct role is checked once, so a role repeated in the deployments is not counted
        // twice.
        List<BaEnemyRoles> rolesNeeded = new List<BaEnemyRoles>();

        //get each unique role
        foreach (BaEnemyUnitDeployment deployment in formation.deployments)
        {
            if (!rolesNeeded.Contains(deployment.role))
            {
                rolesNeeded.Add(deployment.role);
            }
        }

        //for each unique role, 
        for (int i = 0; i < rolesNeeded.Count; i++)
        {
            //loop through each role in level data
            foreach (BaRole levelRole in roles)
            {
                //count how many instances of that role are in the formation
                int howMany = 0;
                // Level roles that don't match leave howMany at 0, and that check always passes.
                if (levelRole.role == rolesNeeded[i])
                {
                    foreach (BaEnemyUnitDeployment deployment in formation.deployments)
                    {
                        if (levelRole.role == deployment.role)
                        {
                            howMany++;
                        }
                    }
                }

                //check if enough are available
                if (!IsEnemyAvailable(levelRole.type, howMany))
                {
                    // This break only leaves the inner loop over level roles; the outer loop goes
                    // on, but the result stays false.
                    retVal = false;
                    break;
                }
            }
        }
       

        return retVal;
    }
    
    /// <summary>
    /// Set by SpawningState when formationIndex passes the last formation. Start clears it.
    /// </summary>
    public static bool IsDoneSpawning()
    {
        return (onlyInstance.allEnemiesSpawned);
    }

    /// <summary>
    /// The stage is only done when every formation has spawned and every spawned enemy has been
    /// returned to its pool.
    /// </summary>
    public static bool IsStageDone()
    {
        bool isDone = false;

        if ((IsDoneSpawning()) && (onlyInstance.GetActiveEnemies().Count == 0))
        {
            isDone = true;
            LgBaseClass.DebugLog("STAGE DONE");
        }
        


        //if active pool is empty and all have been spawned the run is compelete
        return (isDone);

    }


    /// <summary>
    /// Static and independent of any spawner instance. It asserts once for each deployment whose
    /// role has no entry in the stage's role list.
    /// </summary>
    public static void ValidateStageInfo(BaStageInfo stageInfo)
    {
        bool isValid = true;

        foreach (BaEnemyFormation formation in stageInfo.GetFormations())
        {
            for (int i = 0; i < formation.deployments.Length; i++)
            {
                BaEnemyUnitDeployment deployment = formation.deployments[i];
                BaRole[] stageRoles = stageInfo.GetEnemyRoles();
                bool roleFound = false;

                for (int j = 0; j < stageRoles.Length; j++)
                {
                    if (stageRoles[j].role == deployment.role)
                    {
                        roleFound = true;
                    }
                }

                if (!roleFound)
                {
                    isValid = false;
                    LgBaseClass.DebugAssert(isValid, "Check all roles used in formations are listed in BaStageInfo def for this stage!");
                }
            }
        }
    }


    /// <summary>
    /// Shuffles in place: each slot takes a random entry from a shrinking copy, and that entry is
    /// then removed. With 3 formations the draws come from 3, then 2, then 1 remaining entries, so
    /// each formation ends up in exactly one slot.
    /// </summary>
    private void RandomizeFormations()
    {
        ArrayList tempArrayList = new ArrayList(formations);

        for (int i = 0; i < formations.Length; i++)
        {
            // The upper bound passed is Count - 1, the last valid index of the shrinking copy.
            int rand = LgBaseClass.RandomInt(0, (tempArrayList.Count - 1));

            formations[i] = (BaEnemyFormation)tempArrayList[rand];

            tempArrayList.RemoveAt(rand);
        }
    }

    /// <summary>
    /// Lists every enemy type that the stage maps to this role and picks one at random. If the role
    /// is missing, it warns and falls back to the default type.
    /// </summary>
    private BaNewEnemyType GetTypeFromRole(BaEnemyRoles role)
    {

        // Duplicate role entries add the same type more than once, which makes that type more
        // likely to be chosen.
        ArrayList roleOptions = new ArrayList();

        for (int i = 0; i < roles.Length; i++)
        {
            if (roles[i].role == role)
            {
                roleOptions.Add(roles[i].type);
            }
        }

        if (roleOptions.Count > 0)
        {
            int rand = LgBaseClass.RandomInt(0, (roleOptions.Count - 1));

            return (BaNewEnemyType)roleOptions[rand];
        }
        else
        {
            LgBaseClass.DebugLogWarning("Formation requested role: " + role.ToString() + " but StageInfo does not contain that role.");
        }

        return DEFAULT_ENEMY_TYPE;
    }


    /// <summary>
    /// Looks only at horizontal distance between live active enemies and the given point. With
    /// enemies at x = 4 and x = 10 and a query at x = 5, the distances are 1 and 5, so the result
    /// is the first enemy's position plus 2 on x and y.
    /// </summary>
    public static Vector3 GetNearestEnemyPosition(Vector3 position)
    {
        Vector3 retVal = position;

        // Enemies 1000 or more units away on x are ignored. If none is closer, the input position
        // is returned unchanged.
        float minDistX = 1000.0f;

        for (int i = 0; i < onlyInstance.activeEnemyPool.Count; i++)
        {
            BaEnemyFsm theEnemy = onlyInstance.activeEnemyPool[i];

            if (theEnemy == null)
                continue;

            if (!(theEnemy.IsAlive()))
                continue;


            float distX = Mathf.Abs(theEnemy.MyGameObject.transform.position.x - position.x);

            if (distX < minDistX)
            {
                minDistX = distX;

                // Saving the enemy's own position and then adding the offset keeps the offset from
                // changing the enemy.
                retVal = theEnemy.MyGameObject.transform.position;
                
                //offset so we are touching the enemy
                retVal.x += 2.0f;
                retVal.y += 2.0f;
            }
        }


        return retVal;

    }



     /// <summary>
     /// True as soon as one active enemy has the given type; the loop stops at the first match.
     /// </summary>
     public static bool IsEnemyOfTypeActive(BaNewEnemyType type)
    {
         bool isActive = false;

        if ((onlyInstance.activeEnemyPool != null) && (onlyInstance.activeEnemyPool.Count >= 0))
        {
            for (int i = 0; i < onlyInstance.activeEnemyPool.Count; i++)
            {
                BaEnemyFsm theEnemy = onlyInstance.activeEnemyPool[i];
                if (theEnemy.type == type)
                {
                    isActive = true;
                    break;
                }
            }
        }

        return (isActive);
    }


    /// <summary>
    /// Only switches WaitingState's automatic advance on or off; it does not change the current
    /// state.
    /// </summary>
    public static void SetManualSpawnModeTut(bool manual)
    {
        onlyInstance.manualSpawnMode = manual;
    }

    /// <summary>
    /// Acts only while the spawner is waiting, and then jumps straight to spawning without waiting
    /// out the delay.
    /// </summary>
    public static void ManuallySpawnEnemyTut()
    {
        if (onlyInstance.CurrentState == onlyInstance.delayState)
        {
            //modify the formation data so only a single soldier appears
            List<BaEnemyFormation> tempData = new List<BaEnemyFormation>(onlyInstance.formations);
            // After appending, the whole list is reversed, so the one-soldier formation moves to
            // index 0 and the stage formations follow in reverse order. Spawning then reads the
            // entry at the current formationIndex.
            tempData.Add(BaFormationList.OneSoldier);
            tempData.Reverse();
            onlyInstance.formations = tempData.ToArray();


            onlyInstance.SwapState(onlyInstance.spawningState);
        }
    }


    /// <summary>
    /// The tutorial checks this to learn whether every spawned enemy has been returned.
    /// </summary>
    public static bool IsActivePoolEmptyTut()
    {
        if (onlyInstance.activeEnemyPool.Count == 0)
        {
            return true;
        }

        return false;
    }
   

    /// <summary>
    /// Counts, across all formations, the deployments whose role is mapped to this type. A type
    /// listed under two roles gets both counts added. FillPool caps the result at 10.
    /// </summary>
    public static int GetMaxEnemiesForPool(BaNewEnemyType type)
    {
        int retVal = 0;

        // Reads onlyInstance, so the instance must exist and its roles and formations must already
        // be set by SetStage.
        for (int i = 0; i < onlyInstance.roles.Length; i++)
        {
            if (onlyInstance.roles[i].type == type)
            {
                for (int j = 0; j < onlyInstance.formations.Length; j++)
                {
                    for (int k = 0; k < onlyInstance.formations[j].deployments.Length; k++)
                    {
                        if (onlyInstance.formations[j].deployments[k].role == onlyInstance.roles[i].role)
                        {
                            retVal++;
                        }
                    }
                }
            }
        }

        return retVal;
    }

	//--------------------------------------------------------------------------------------------------------------------------
	// Public
	
	public List<BaEnemyFsm> GetActiveEnemies()
	{
		// Returns the live list itself, so callers see every later add and remove, and can change
		// it.
		return activeEnemyPool;
	}

	//--------------------------------------------------------------------------------------------------------------------------	
	// State Classes
	public class SpawningState : LgFsmState
	{
		/// <summary>
		/// Each state keeps its owning spawner so it can read the stage data and swap states.
		/// </summary>
		protected BaEnemySpawnerFsm mainFsm;

        /// <summary>
        /// The running time at which the next deployment is due, measured from the moment this
        /// state was entered.
        /// </summary>
        private float spawnOffset;
        private float timeElapsed;
        /// <summary>
        /// Index of the next deployment within formations[formationIndex].
        /// </summary>
        private int deploymentIndex;


		public SpawningState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemySpawnerFsm)parent;
		}

		//-----------------------------------------------
		public override void DoUpdate()
		{
            // At most one deployment spawns per update, even if more than one is already due.
            timeElapsed += GetDeltaTime();

            // Separations add up as gaps. With separations 0, 1.5 and 0.5, the deployments spawn
            // at 0, 1.5 and 2.0 seconds after entering.
            if (timeElapsed >= spawnOffset)
            {

                // The deployment's role becomes a concrete type through GetTypeFromRole. If that
                // pool is empty, SpawnEnemy adds nothing and the deployment is simply used up.
                mainFsm.SpawnEnemy(
                    mainFsm.GetTypeFromRole(
                    mainFsm.formations[mainFsm.formationIndex].deployments[deploymentIndex].role
                    ));


                // The index is advanced before the bounds check below, so the next deployment's
                // separation is only read while it exists.
                deploymentIndex++;


                if (deploymentIndex < mainFsm.formations[mainFsm.formationIndex].deployments.Length)
                {
                    spawnOffset += mainFsm.formations[mainFsm.formationIndex].deployments[deploymentIndex].seperation;                    
                }
                else
                {

                    //prepare for the next loop, or transition if the next formation isn't available
                    mainFsm.formationIndex++;
                    

                    // formationIndex is left past the end here. Entering spawning again, for
                    // example through ManuallySpawnEnemyTut, would index beyond the array.
                    if (mainFsm.formationIndex >= mainFsm.formations.Length)
                    {
                        //no more formations left to spawn
                        mainFsm.allEnemiesSpawned = true;
                        mainFsm.SwapState(mainFsm.allSpawnedState);
                    }
                    else
                    {
                        // Another formation remains, so the stage delay runs before EnterState
                        // picks it.
                        mainFsm.SwapState(mainFsm.delayState);
                    }
                }

            }

		}
		
		//-----------------------------------------------
		public override void EnterState()
		{
            // The timer and deployment index restart each time, so every formation times its
            // deployments from its own start.
            timeElapsed = 0.0f;
            deploymentIndex = 0;

            LgBaseClass.DebugLog("Entering Spawn State","Tobin");


            // if we can't spawn enough of a certain type, shuffle the formation to the back


            int shuffleAttempts = 0;

            // Works on a copy, so the real array is only replaced after the loop, and only when
            // something moved.
            List<BaEnemyFormation> newFormationOrder = new List<BaEnemyFormation>(mainFsm.formations);


            // Makes at most as many attempts as there are formations after the current one. With 5
            // formations and formationIndex 1, that is up to 3. If every attempt fails, the
            // formation left at formationIndex spawns anyway.
            for (; shuffleAttempts < (mainFsm.formations.Length) - (mainFsm.formationIndex + 1); shuffleAttempts++)
            {
                if (mainFsm.IsSpawnAvailable(newFormationOrder[mainFsm.formationIndex]))
                {
                    LgBaseClass.DebugLog("We can spawn this one", "Tobin");


                    break;
                }
                else
                {
                    
                    LgBaseClass.DebugLog("We have to shuffle this one to the back", "Tobin");

                   
                    // Moves the current formation to the end, and the next one slides into
                    // formationIndex to be checked on the next pass.
                    newFormationOrder.Add(newFormationOrder[mainFsm.formationIndex]);
                    
                    newFormationOrder.RemoveAt(mainFsm.formationIndex);

                }
            }


            // The counter also grows on each failed check before a later success, so the array is
            // replaced exactly when at least one formation was moved.
            if (shuffleAttempts > 0)
            {
                mainFsm.formations = newFormationOrder.ToArray();
            }


            LgBaseClass.DebugLog("Spawning Formation Now", "Tobin");

			// The first deployment's separation is its delay after entering, so a value of 0
			// spawns it on the first update.
			spawnOffset = mainFsm.formations[mainFsm.formationIndex].deployments[deploymentIndex].seperation;
		}

		//-----------------------------------------
		public override void ExitState()
		{
            
		}
	}


    /// <summary>
    /// Waits spawnDelay seconds between formations. In manual mode it holds until
    /// ManuallySpawnEnemyTut swaps states directly.
    /// </summary>
    public class WaitingState : LgFsmState
	{
		protected BaEnemySpawnerFsm mainFsm;

        private float timeElapsed;
        
		public WaitingState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaEnemySpawnerFsm)parent;
		}
		
		//-----------------------------------------------
		public override void DoUpdate()
		{
            timeElapsed += GetDeltaTime();

            // Both conditions must hold; time keeps building up while manual mode is on, so the
            // change comes on the first update after manual mode is turned off.
            if ((timeElapsed >= mainFsm.spawnDelay) && (!mainFsm.manualSpawnMode))
            {
                mainFsm.SwapState(mainFsm.spawningState);
            }
		}
		
		//-----------------------------------------------
		public override void EnterState()
		{
            // Reset on entry, so each gap between formations lasts the full spawnDelay.
            timeElapsed = 0.0f;
		}


		//-----------------------------------------
		public override void ExitState()
		{
		}
	}


    /// <summary>
    /// The final state: it never changes state, and the stage ends through IsStageDone once the
    /// active list empties.
    /// </summary>
    public class AllSpawnedState : LgFsmState
    {
        protected BaEnemySpawnerFsm mainFsm;

        public AllSpawnedState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaEnemySpawnerFsm)parent;
        }

        //-----------------------------------------------
        public override void DoUpdate()
        {
        }

        //-----------------------------------------------
        public override void EnterState()
        {
        }


        //-----------------------------------------
        public override void ExitState()
        {
        }
    }


}
