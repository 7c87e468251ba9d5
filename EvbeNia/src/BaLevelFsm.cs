/*
 * Runs one battle stage as a two-state machine: the constructor builds the effect pools, spell
 * slots and helper machines, and Start loads the current stage, wires colliders and spawn points,
 * starts everything and enters GamePlayState. A single live instance is kept in onlyInstance, and
 * the static helpers (path height, castle damage, cloud and shield spells, epilogue trigger) reach
 * shared data through it, so they depend on the constructor and Start having run. GamePlayState
 * watches castle health and the spawner each frame and ends the stage either by loading the
 * summary on a win or by switching to DefeatEpilogueState. DefeatEpilogueState shows a random
 * epilogue popup and leaves for the summary once it is confirmed.
 */
using UnityEngine;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;

public class BaLevelFsm : LgFsm
{

    /// <summary>
    /// Set by the constructor and cleared in Destroy; every static helper below dereferences it, so
    /// they may only be called while a level exists.
    /// </summary>
    public static BaLevelFsm onlyInstance;
   
    //game data
    BaStageInfo currentStage;
    //game version fsms:
    private BaEnemySpawnerFsm spawnerFsm;
    //irregular measure, instead of using level parenting or oop methods.
    public static Vector3 FarSpawnLocation;
    public static Vector3 BossSpawnLocation;

    private BaLevelFsm.GamePlayState gamePlayState;
    private BaLevelFsm.DefeatEpilogueState defeatEpilogueState;

    private BaEnvironmentFsm environmentFsm;
    //particle pools:
    //status effects:
    public static BaParticlePoolFsm poisonStatusParticles;
    /// <summary>
    /// Each pool is created in the constructor but only preloaded by the Start call that gives it a
    /// prefab name and a size.
    /// </summary>
    public static BaParticlePoolFsm slowStatusParticles;
    public static BaParticlePoolFsm stunStatusParticles;
    public static BaParticlePoolFsm hasteStatusParticles;
    public static BaParticlePoolFsm regenrationStatusParticles;

    //impact effects
    public static BaParticlePoolFsm smallExplosionImpactParticles;
    public static BaParticlePoolFsm boulderImpactParticles;
    public static BaParticlePoolFsm arrowTingParticles;
    public static BaParticlePoolFsm dustCloudParticles;
    public static BaParticlePoolFsm skeletonHitParticles;
    public static BaParticlePoolFsm trollBossHitParticles;
    public static BaParticlePoolFsm barrelHitParticles;

    public static BaParticlePoolFsm skeletonExplodeParticles;

    public static BaParticlePoolFsm boulderEffectParticles;
    public static BaParticlePoolFsm explosiveArrowEffectParticles;
    public static BaParticlePoolFsm poisonArrowEffectParticles;
    public static BaParticlePoolFsm fireArrowEffectParticles;
    public static BaParticlePoolFsm iceArrowEffectParticles;
    public static BaParticlePoolFsm lightningArrowEffectParticles;
    public static BaParticlePoolFsm seekerArrowEffectParticles;

    public static BaParticlePoolFsm infernalFireballParticles;
    public static BaParticlePoolFsm groundFireParticles;
    public static BaParticlePoolFsm shieldSpellParticles;
    public static BaParticlePoolFsm cloudOfDespairParticles;

    public static BaParticlePoolFsm explosiveSparkParticles;
    public static BaParticlePoolFsm infernalFlameParticles;
    public static BaParticlePoolFsm minerCandleParticles;
    public static BaParticlePoolFsm barrelExplodeParticles;
    public static BaParticlePoolFsm assassinSmokeParticles;

    /// <summary>
    /// Added to the "path" object in Start and used only by GetPathHeight for raycasts.
    /// </summary>
    private MeshCollider walkPathCollider;
    public static Vector3 CastleWallPos;
    /// <summary>
    /// Fixed slots of three each, placed at the CloudOfDespairRef1..3 and ShieldRef1..3 scene
    /// objects; a spell can only be played when one of its slots is idle.
    /// </summary>
    private BaCloudOfDespairFsm[] cloudSpells;
    private BaShieldSpellFsm[] shieldSpells;
    private BaArrowManager arrowManager;

	public BaLevelFsm(string name) : base (name)
    {
        // A second instance trips this assert, but the assignment below still runs and replaces
        // the reference; Destroy resets it so a later level can be built.
        DebugAssert(BaLevelFsm.onlyInstance == null, "Only one instance of BaLevelFsm Allowed");
        BaLevelFsm.onlyInstance = this;
        gamePlayState = new BaLevelFsm.GamePlayState(this);
        defeatEpilogueState = new BaLevelFsm.DefeatEpilogueState(this);
        arrowManager = new BaArrowManager("ArrowManager");

        BaLevelFsm.poisonStatusParticles = new BaParticlePoolFsm("PoisonPool Fsm");
        BaLevelFsm.slowStatusParticles = new BaParticlePoolFsm("FrozenPool Fsm");
        BaLevelFsm.hasteStatusParticles = new BaParticlePoolFsm("HastedPool Fsm");
        BaLevelFsm.regenrationStatusParticles = new BaParticlePoolFsm("RegenPool Fsm");
        BaLevelFsm.stunStatusParticles = new BaParticlePoolFsm("StunPool Fsm");

        BaLevelFsm.smallExplosionImpactParticles = new BaParticlePoolFsm("SmExplosionPool Fsm");
        BaLevelFsm.boulderImpactParticles = new BaParticlePoolFsm("BoulderPool Fsm");
        BaLevelFsm.arrowTingParticles = new BaParticlePoolFsm("ArrowTingPool Fsm");
        BaLevelFsm.dustCloudParticles = new BaParticlePoolFsm("DustCloudPool Fsm");
        BaLevelFsm.skeletonHitParticles = new BaParticlePoolFsm("SkeletonHitPool Fsm");
        BaLevelFsm.trollBossHitParticles = new BaParticlePoolFsm("TrollBossHitPool Fsm");
        BaLevelFsm.barrelHitParticles = new BaParticlePoolFsm("BarrelHitPool Fsm");

        BaLevelFsm.boulderEffectParticles = new BaParticlePoolFsm("BoulderEffectPool Fsm");
        BaLevelFsm.explosiveArrowEffectParticles = new BaParticlePoolFsm("ExplosiveEffectPool Fsm");
        BaLevelFsm.poisonArrowEffectParticles = new BaParticlePoolFsm("PoisonEffectPool Fsm");
        BaLevelFsm.fireArrowEffectParticles = new BaParticlePoolFsm("FireEffectPool Fsm");
        BaLevelFsm.iceArrowEffectParticles = new BaParticlePoolFsm("IceEffectPool Fsm");
        BaLevelFsm.lightningArrowEffectParticles = new BaParticlePoolFsm("LightningEffectPool Fsm");
        BaLevelFsm.seekerArrowEffectParticles = new BaParticlePoolFsm("SeekerEffectPool Fsm");

        BaLevelFsm.infernalFireballParticles = new BaParticlePoolFsm("InfernalFireballPool Fsm");
        BaLevelFsm.groundFireParticles = new BaParticlePoolFsm("GroundFirePool Fsm");
        BaLevelFsm.cloudOfDespairParticles = new BaParticlePoolFsm("CloudODespairPool Fsm");
        BaLevelFsm.shieldSpellParticles = new BaParticlePoolFsm("ShieldSpellPool Fsm");

        BaLevelFsm.explosiveSparkParticles = new BaParticlePoolFsm("ExplosiveSparkPool Fsm");
        BaLevelFsm.infernalFlameParticles = new BaParticlePoolFsm("InfernalFlamesPool Fsm");
        BaLevelFsm.minerCandleParticles = new BaParticlePoolFsm("MinerCandlePool Fsm");
        BaLevelFsm.barrelExplodeParticles = new BaParticlePoolFsm("BarrelExplodePool Fsm");
        BaLevelFsm.assassinSmokeParticles = new BaParticlePoolFsm("AssassinSmokePool Fsm");
        BaLevelFsm.skeletonExplodeParticles = new BaParticlePoolFsm("SkeletonExplodePool Fsm");

        this.cloudSpells = new BaCloudOfDespairFsm[3];
        for (int i = 0; i < 3; i++)
        {
            // The loop index is zero-based while the scene names start at 1, so slot 0 uses
            // "CloudOfDespairRef1".
            this.cloudSpells[i] = new BaCloudOfDespairFsm("CloudFsm" + i, LgBaseClass.FindGameObject("CloudOfDespairRef" + (i + 1)).transform.position);
        }
        this.shieldSpells = new BaShieldSpellFsm[3];
        for (int i = 0; i < 3; i++)
        {
            this.shieldSpells[i] = new BaShieldSpellFsm("ShieldFsm" + i, LgBaseClass.FindGameObject("ShieldRef" + (i + 1)));
        }

        //minimize foot sliding and times when the characters clip atop each other:
        Physics.IgnoreLayerCollision(8, 8);
        Physics.IgnoreLayerCollision(9, 9);

        this.environmentFsm = new BaEnvironmentFsm("EnvironmentFsm");
        // The environment machine and the arrow manager start here at construction, earlier than
        // the rest, which waits for Start.
        this.environmentFsm.Start();
        this.arrowManager.Start();
    }

    public override void Start()
    {
        base.Start();
        // Each read or write of BaDataGameInfo in this file sits between Start("Guest") and
        // Stop().
        BaDataGameInfo.Start("Guest");
        DebugLog("Starting LevelFSM " + BaDataGameInfo.Stage);
        BaDataGameInfo.Stop();
        //init game state related info:
        spawnerFsm = new BaEnemySpawnerFsm("Enemy Spawner");
        FarSpawnLocation = GameObject.Find("Spawn1Ref").transform.position;
        BossSpawnLocation = GameObject.Find("SpawnBoss0Ref").transform.position;
        
        GameObject walkPathFind = GameObject.Find("path");
        // A MeshCollider is added at runtime so GetPathHeight has a surface to raycast against.
        this.walkPathCollider = walkPathFind.AddComponent<MeshCollider>();

        GameObject castleWall = FindGameObject("CastleWallRef");
        castleWall.AddComponent<BoxCollider>();
        // Adds a 25 x 75 x 2 trigger box, so overlaps with the wall raise trigger events and do
        // not block bodies physically.
        castleWall.GetComponent<BoxCollider>().size = new Vector3(25f, 75f, 2f);
        castleWall.GetComponent<BoxCollider>().isTrigger = true;
        BaLevelFsm.CastleWallPos = castleWall.transform.position;
        
        //get the stage data from the data mgr:
        BaStaticArgs.SetupCastle();

        BaDataGameInfo.Start("Guest");
        // These checks only log through DebugAssert; execution continues into the clamp and the
        // array index below.
        if (BaDataGameInfo.Stage < 1)
        {
            DebugAssert(false, "Invalid Stage Identifier: Stage Index Cannot be Less than 1");
        }
        else if (BaDataGameInfo.Stage > BaStageList.stageOrder.Length)
        {
            DebugAssert(false, "Invalid Stage Identifier: Stage Index Exceeds Stage List Length");
        }
        // Caps the stage at 22 after the range checks, so stage 25 is played as stageOrder[21].
        if( BaDataGameInfo.Stage > 22 )
        {
            BaDataGameInfo.Stage = 22;
        }
        // Stage numbers start at 1, so stage 1 maps to stageOrder[0].
        currentStage = BaStageList.stageOrder[BaDataGameInfo.Stage - 1];

        // The cheat replaces the selected stage, but the clamped Stage value is still what is
        // stored in BaDataGameInfo.
        if( BaStaticArgs.TotalChaosCheat )
        {
            currentStage = BaStageList.TotalChaosStage;
        }

        BaHudFsm.SetStageName(currentStage.title);
        BaDataGameInfo.Stop();

        //validation / debug
        BaEnemySpawnerFsm.ValidateStageInfo(currentStage);
        //set the initial values for devotion or other castle related data:
        BaStaticArgs.InitPerStageData();
        //begin spawning scout wave:
        spawnerFsm.SetStage(currentStage);
        spawnerFsm.Start();

        //preloader for particles, reduce runtime overhead of instantiations
        BaLevelFsm.poisonStatusParticles.Start("PoisonStatus", 4, true);
        BaLevelFsm.slowStatusParticles.Start("FrozenStatus", 4, true);
        BaLevelFsm.hasteStatusParticles.Start("HastedStatus", 2, true);
        BaLevelFsm.regenrationStatusParticles.Start("RegeneratingStatus", 2, true);
        BaLevelFsm.stunStatusParticles.Start("ZappedStatus", 2, true);

        BaLevelFsm.smallExplosionImpactParticles.Start("SmallExplosion", 3, false);
        BaLevelFsm.boulderImpactParticles.Start("BoulderImpactEffect", 1, false);
        BaLevelFsm.arrowTingParticles.Start("ArrowTingEffect", 2, false);
        BaLevelFsm.dustCloudParticles.Start("DustCloud", 1, false);
        BaLevelFsm.skeletonHitParticles.Start("SkeletonHit", 4, false);
        BaLevelFsm.trollBossHitParticles.Start("TrollBossHit", 2, false);
        BaLevelFsm.barrelHitParticles.Start("BarrelHitEffect", 2, false);

        BaLevelFsm.boulderEffectParticles.Start("CatapultEffect", 1, true);
        BaLevelFsm.explosiveArrowEffectParticles.Start("ExplosiveEffect", 2, true);
        BaLevelFsm.poisonArrowEffectParticles.Start("PoisonEffect", 3, true);
        BaLevelFsm.fireArrowEffectParticles.Start("FireEffect", 2, true);
        BaLevelFsm.iceArrowEffectParticles.Start("IceEffect", 2, true);
        BaLevelFsm.lightningArrowEffectParticles.Start("LightningEffect", 3, false);
        BaLevelFsm.seekerArrowEffectParticles.Start("SeekerEffect", 5, true);

        BaLevelFsm.infernalFireballParticles.Start("InfernalFireball", 1, false);
        BaLevelFsm.groundFireParticles.Start("GroundFlame", 2, true);
        BaLevelFsm.cloudOfDespairParticles.Start("CloudSpell", 3, false);
        BaLevelFsm.shieldSpellParticles.Start("ShieldSpell", 3, false);

        BaLevelFsm.explosiveSparkParticles.Start("ExplosiveSpark", 2, false);
        BaLevelFsm.infernalFlameParticles.Start("InfernalFlame", 5, false);
        BaLevelFsm.minerCandleParticles.Start("MinerCandle", 2, false);
        BaLevelFsm.barrelExplodeParticles.Start("BarrelExplode", 1, false);
        BaLevelFsm.assassinSmokeParticles.Start("AssassinSmoke", 5, false);
        BaLevelFsm.skeletonExplodeParticles.Start("SkeletonExplosiveDeath", 4, false);

        foreach (BaCloudOfDespairFsm spell in BaLevelFsm.onlyInstance.cloudSpells)
        {
            spell.Start();
        }
        foreach (BaShieldSpellFsm spell in BaLevelFsm.onlyInstance.shieldSpells)
        {
            spell.Start();
        }

        // Entering GamePlayState last means its per-frame checks only begin once the spawner,
        // pools and spells are all running.
        this.SwapState(this.gamePlayState);      
    }

    public override void Stop()
    {
    }

    #region Helpers
    public BaArrowManager GetArrowManager()
    {
        return this.arrowManager;
    }

    /// <summary>
    /// Passes the damage straight to BaMainGameFsm; GamePlayState detects defeat later by polling
    /// BaMainGameFsm.castleHealth.
    /// </summary>
    public static void DamageCastle(float damage)
    {
        BaMainGameFsm.CastleDamage(damage);
    }

    /// <summary>
    /// Moves straight to the defeat epilogue without the scoring or arrow-data saving that
    /// GamePlayState does on its own defeat path.
    /// </summary>
    public static void TriggerEpilogue()
    {
        BaPopupDialogueFsm.ForceHidePopup();
        BaLevelFsm.onlyInstance.SwapState(BaLevelFsm.onlyInstance.defeatEpilogueState);
    }

    /// <summary>
    /// Starts the ray 10 units above the top of the path mesh bounds and casts straight down for
    /// 100 units against that collider alone. With a bounds top at y = 5 the ray runs from y = 15
    /// to y = -85; a miss (for example when position lies outside the mesh footprint) returns the
    /// sentinel -1000.
    /// </summary>
    public static float GetPathHeight(Vector3 position)
    {
        //cheap as it's only called when an enemy is x distance from either end and the path mesh is not long.
        position.y = BaLevelFsm.onlyInstance.walkPathCollider.bounds.max.y + 10.0f;
        Ray castRay = new Ray(position, Vector3.down);
        RaycastHit hitInfo;
        float pathHeight = -1000.0f;
        if (BaLevelFsm.onlyInstance.walkPathCollider.Raycast(castRay, out hitInfo, 100.0f))
        {
            pathHeight = hitInfo.point.y;
        }
        return pathHeight;
    }

    /// <summary>
    /// True when at least one cloud slot is idle; CanCastCloudOfDespair gives the same answer, and
    /// this one returns at the first idle slot.
    /// </summary>
    public static bool ShouldSpawnCloud()
    {
        //do we have space for a cloud?
        foreach (BaCloudOfDespairFsm spell in BaLevelFsm.onlyInstance.cloudSpells)
        {
            if (!spell.IsPlaying())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Gathers the idle slots and plays one chosen at random; when all three are busy nothing is
    /// played.
    /// </summary>
    public static void SpawnCloudOfDespair()
    {
        //do we have space for a cloud?
        List<BaCloudOfDespairFsm> clouds = new List<BaCloudOfDespairFsm>();
        foreach (BaCloudOfDespairFsm spell in BaLevelFsm.onlyInstance.cloudSpells)
        {
            if (!spell.IsPlaying())
                clouds.Add(spell);
        }
        if (clouds.Count > 0)
        {
            int index = LgBaseClass.RandomInt(0, clouds.Count - 1);
            clouds[index].Play();
        }
    }

    public static bool CanCastCloudOfDespair()
    {
        bool canCast = false;
        //do we have space for a cloud?
        foreach (BaCloudOfDespairFsm spell in BaLevelFsm.onlyInstance.cloudSpells)
        {
            if (!spell.IsPlaying())
                canCast = true;
        }
        return canCast;
    }

    public static bool ShouldSpawnShield()
    {
        //do we have space for a shield?
        foreach (BaShieldSpellFsm spell in BaLevelFsm.onlyInstance.shieldSpells)
        {
            if (!spell.IsPlaying())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same random-slot selection as SpawnCloudOfDespair, applied to the shield slots; the local
    /// list holds shields despite its name.
    /// </summary>
    public static void SpawnShield()
    {
        //do we have space for a shield?
        List<BaShieldSpellFsm> clouds = new List<BaShieldSpellFsm>();
        foreach (BaShieldSpellFsm spell in BaLevelFsm.onlyInstance.shieldSpells)
        {
            if (!spell.IsPlaying())
                clouds.Add(spell);
        }
        if (clouds.Count > 0)
        {
            int index = LgBaseClass.RandomInt(0, clouds.Count - 1);
            clouds[index].Play();
        }
    }

    /// <summary>
    /// Scans every shield slot and returns true if any is idle.
    /// </summary>
    public static bool CanCastShield()
    {
        bool canCast = false;
        //do we have space for a shield?
        foreach (BaShieldSpellFsm spell in BaLevelFsm.onlyInstance.shieldSpells)
        {
            if (!spell.IsPlaying())
                canCast = true;
        }
        return canCast;
    }

    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    } 
    #endregion

    public class GamePlayState : LgFsmState
    {
        protected BaLevelFsm mainFsm;
        /// <summary>
        /// Total time spent in this state since EnterState; it is passed to stage scoring as the
        /// stage duration.
        /// </summary>
        float deltaTime = 0.0f;

        public GamePlayState(LgFsm parent) : base(parent)
        {
            this.mainFsm = (BaLevelFsm)parent;
        }

        public override void DoUpdate()
        {
            // The accumulated total drives scoring, while the arrow manager gets only this frame's
            // delta.
            this.deltaTime += this.GetDeltaTime();
            this.mainFsm.GetArrowManager().Update(this.GetDeltaTime());
            // Defeat is tested first, so if the castle falls in the same frame the spawner reports
            // the stage done, the stage counts as lost.
            if (BaMainGameFsm.castleHealth <= 0.0f)
            {
                //scouts have reached the castle:
                DebugLog("Stage complete trigger: defeat");
                BaStaticArgs.Victory = false;
                // The second argument is true on this defeat path and false on the win path below.
                BaStaticArgs.DoStageScoring(deltaTime, true);
                BaPopupDialogueFsm.ForceHidePopup();
                BaArrowRechargeFsm.onlyInstance.SerializeArrowData();
                this.mainFsm.SwapState(this.mainFsm.defeatEpilogueState);
            }
            else if (BaEnemySpawnerFsm.IsStageDone())
            {
                //all enemies offed:
                DebugLog("Stage complete trigger: win");
                BaStaticArgs.Victory = true;
                BaStaticArgs.DoStageScoring(deltaTime, false);
                BaDataGameInfo.Start("Guest");
                // Only the win path copies the remaining castle health into the saved game info.
                BaDataGameInfo.CastleHealth = BaMainGameFsm.castleHealth;
                BaDataGameInfo.Stop();
                BaArrowRechargeFsm.onlyInstance.SerializeArrowData();
                // A win loads the summary scene at once, while a defeat goes through the epilogue
                // state and loads the summary only after its popup is confirmed.
                LgCore.LoadLevel("StageSummary");
            }
        }

        public override void EnterState()
        {
            // Resets castle maximum health, refreshes the HUD and zeroes the timer, so each entry
            // into this state starts scoring from zero.
            BaStaticArgs.ResetCastleHealthMax();
            BaHudFsm.UpdateCastleIndicator();
            this.deltaTime = 0.0f;
        }

        public override void ExitState()
        {
        }
    }

    public class DefeatEpilogueState : LgFsmState
    {
        private const int numEpilogues = 5;
        protected BaLevelFsm mainFsm;

        public DefeatEpilogueState(LgFsm parent) : base(parent)
        {
            this.mainFsm = (BaLevelFsm)parent;
        }

        public override void DoUpdate()
        {
            // Polls the popup each frame; any result other than Confirm leaves the player in this
            // state.
            BaPopupDialogueFsm.PopupReturnValue retCode = BaPopupDialogueFsm.QueryPopup();
            if (retCode == BaPopupDialogueFsm.PopupReturnValue.Confirm)
            {
                LgCore.LoadLevel("StageSummary");
            }
        }

        public override void EnterState()
        {
            // Registers as a GUI listener; ExitState removes it again.
            LgiGUIManager.onlyInstance.AddListener(this);
            LgDynamicMusicHelper.ApplySettings("intensity0");
            LgAudioManager.PlayMusic("lose");

            int flag = 0;
            // Passes numEpilogues - 1 = 4 as the limit, so a result of 3 selects the body string
            // "EpiloguePopup:Body3".
            flag = this.GetRandomEpilogue(numEpilogues - 1);            
            string formattedBodyKey = "EpiloguePopup:Body" + flag.ToString();

            BaPopupDialogueFsm.DisplayPopup(
                PopupCharacter.Bard,
                BaGameStrings.GetString("EpiloguePopup:Title"),
                BaGameStrings.GetString("EpiloguePopup:Subtitle"),
                BaGameStrings.GetString(formattedBodyKey));
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        private int GetRandomEpilogue(int limit)
        {
            int val = LgBaseClass.RandomInt(0, limit);
            return val;
        }
    }
}
