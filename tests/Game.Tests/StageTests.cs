// A stage from BaMainGameFsm.Start to its end. StartLevel builds the objects of the
// Level scene (its file is not in the repository) and is shared with EnemyTests and WeaponTests.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Each kind gets a pool parent named kind + "SkeletonParent" holding a prototype named kind +
    /// "Skeleton".
    /// </summary>
    static readonly string[] EnemyKinds = { "Hammer", "Knight", "Archer", "Athlete", "Pygmy", "Miner", "Assassin", "Explosive",
        "Enchanted", "Mage", "ShieldBearer", "Viking", "Infernal" };
    /// <summary>
    /// Each name becomes a chain: the parent, a child named parent + "Particle", and under that an
    /// "Emitter" with a ParticleSystem.
    /// </summary>
    static readonly string[] ParticleParents = { "PoisonStatus", "FrozenStatus", "HastedStatus", "RegeneratingStatus", "ZappedStatus",
        "SmallExplosion", "BoulderImpactEffect", "ArrowTingEffect", "DustCloud", "SkeletonHit", "TrollBossHit", "BarrelHitEffect",
        "CatapultEffect", "ExplosiveEffect", "PoisonEffect", "FireEffect", "IceEffect", "LightningEffect", "SeekerEffect",
        "InfernalFireball", "GroundFlame", "CloudSpell", "ShieldSpell", "ExplosiveSpark", "InfernalFlame", "MinerCandle",
        "BarrelExplode", "AssassinSmoke", "SkeletonExplosiveDeath" };
    /// <summary>
    /// Every enemy prototype's Animation gets these clips, each one second long.
    /// </summary>
    static readonly string[] Clips = { "Walk0", "Death0", "Death1", "Death2", "Hit0", "Zapped0", "Zapped1", "Zapped2", "Melee0",
        "Bash0", "Block0", "Block1", "Cast0", "Shoot0", "ChargeCast0", "ReleaseCast0" };
    // The environment's animated bones: root object, then the numbers of its Bone children.
    static readonly string[] EnvironmentBones = { "MainFlagLeftRootBone_01:02,03,04,05", "MainFlagRightRootBone_01:06,07,08,09",
        "Upgrade4FlagLeftRootBone_01:10,11,12,13", "Upgrade4FlagRightRootBone_01:16,17,18,19", "Tree1RootBone_0:22,23",
        "Tree2RootBone_0:26,27", "Tree3RootBone_0:14,15", "Tree3RootBone_01:28,29" };

    /// <summary>
    /// Loads "Level" through LgCore.LoadLevel for the stage, with a full castle and the tutorial done, builds what its
    /// scene holds (castle wall at x 0, enemies entering at spawnX, the HUD along the top left), and runs frames until
    /// the level plays.
    /// </summary>
    internal static void StartLevel(int stage, float spawnX)
    {
        GameHarness.Boot();
        BaStaticArgs.LevelGreenLight = true;
        BaMainGameTutorialFsm.spawnerGreenLight = false;
        BaDataPlayer.Start("Guest");
        BaDataPlayer.HasCompletedTutorial = true;
        BaDataPlayer.Stop();
        // Stage and castle health go into the Guest game info before the load, which is where the
        // level reads them.
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.Stage = stage;
        BaDataGameInfo.CastleHealth = 100f;
        BaDataGameInfo.Stop();
        iGUIRoot root = GameHarness.LoadScene("Level");

        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 10f, -50f);
        Place("CastleWallRef", 0f, 0f);
        Place("ArrowOriginRef", 0f, 10f);
        Place("Spawn1Ref", spawnX, 0f);
        Place("SpawnBoss0Ref", spawnX, 0f);
        Place("ShieldStopArtilleryRef", 40f, 0f);
        Place("ShieldStopMageRef", 35f, 0f);
        Place("ArcherStop1Ref", 50f, 0f);
        Place("ArcherStop2Ref", 45f, 0f);
        // Clouds of despair at x 25, 30 and 35, y 20; all three shield references sit at (20, 5).
        for (int i = 1; i <= 3; i++)
        {
            Place("CloudOfDespairRef" + i, 20f + 5f * i, 20f);
            Place("ShieldRef" + i, 20f, 5f);
        }
        // Tests below expect the level to hide this renderer.
        new GameObject("path").AddComponent<MeshRenderer>();
        new GameObject("Arrow");
        foreach (string kind in EnemyKinds)
        {
            Enemy(kind + "SkeletonParent", kind + "Skeleton");
        }
        Enemy("TrollBossParent", "TrollBoss");
        foreach (string particles in ParticleParents)
        {
            Child(Child(new GameObject(particles), particles + "Particle"), "Emitter").AddComponent<ParticleSystem>();
        }

        // Clouds drift from Cloud_0's x to 125 past MaxExtents: -100 to -25.
        Place("MaxExtents", -150f, 0f).transform.parent = new GameObject("Environment").transform;
        // "Tree1RootBone_0:22,23" gives a root Tree1RootBone_0 with an Animation and two children,
        // Bone22 and Bone23, each with its own Animation.
        foreach (string bones in EnvironmentBones)
        {
            string[] parts = bones.Split(':');
            GameObject boneRoot = new GameObject(parts[0]);
            boneRoot.AddComponent<Animation>();
            foreach (string n in parts[1].Split(','))
            {
                Child(boneRoot, "Bone" + n).AddComponent<Animation>();
            }
        }
        Place("Cloud_0", -100f, 60f);
        Place("Cloud_01", -50f, 60f);
        Place("Cloud_02", 0f, 60f);
        new GameObject("water2_20").AddComponent<MeshRenderer>();

        // Cells are 60 by 60 on a 70 grid from (10, 10): img_Weapon5 sits at (360, 10) and
        // lbl_WeaponCount5 at (360, 150). Slot 0 has no count label.
        Hud<iGUILabel>(root, "lbl_StageName", 0, 1);
        Hud<iGUIProgressBar>(root, "prb_CastleHealth", 1, 1);
        Hud<iGUIImage>(root, "Cheats", 2, 1);
        for (int i = 0; i < 9; i++)
        {
            Hud<iGUIImage>(root, "img_Weapon" + i, i, 0);
            if (i > 0)
            {
                Hud<iGUILabel>(root, "lbl_WeaponCount" + i, i, 2);
            }
        }
        // The level is ready once BaLevelFsm exists and is in its GamePlayState.
        Assert.True(GameHarness.RunUntil(() => BaLevelFsm.onlyInstance != null && InState(BaLevelFsm.onlyInstance, "GamePlayState"), 300));
    }

    internal static bool InState(EvbeNia.FsmManagement.LgFsm fsm, string state)
    {
        // Concatenating with "" turns a null state name into "", which then gives false instead of
        // throwing. A name matches only when it ends in "+" followed by the state.
        return ("" + fsm.GetCurrentStateName()).EndsWith("+" + state);
    }

    internal static GameObject Place(string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// The enemy prototype under its pool parent: a skinned mesh, clips a second long and the shield bearer's forearm.
    /// </summary>
    static void Enemy(string parent, string name)
    {
        // The prototype sits under its pool parent, with a Bip01 bone holding "Bip01 L Forearm".
        GameObject prototype = Child(new GameObject(parent), name);
        prototype.AddComponent<SkinnedMeshRenderer>();
        Animation animation = prototype.AddComponent<Animation>();
        foreach (string clip in Clips)
        {
            animation[clip].length = 1f;
        }
        Child(Child(prototype, "Bip01"), "Bip01 L Forearm");
    }

    static void Hud<T>(iGUIRoot root, string name, int column, int row) where T : iGUIElement
    {
        T element = GameHarness.Add<T>(root, name);
        element.setPositionAndSize(new Rect(10 + 70 * column, 10 + 70 * row, 60, 60));
        element.refreshRect();
    }

    [Fact]
    public void StageStartsPlayingWithTheSavedCastleHealthAndTheStageName()
    {
        // Stages are numbered from 1, so stage 2 shows the title of stageOrder[1].
        StartLevel(2, 200f);

        Assert.Equal(100f, BaMainGameFsm.castleHealth);
        Assert.False(GameObject.Find("path").GetComponent<MeshRenderer>().enabled);
        Assert.Equal(BaStageList.stageOrder[1].title, LgiGUIManager.GetElement<iGUILabel>("lbl_StageName").label.text);
        iGUIProgressBar health = LgiGUIManager.GetElement<iGUIProgressBar>("prb_CastleHealth");
        Assert.Equal(BaStaticArgs.CastleHealthCurrentMax, health.max);
        Assert.Equal(100f, health.value);
        // StartLevel adds no collider, so the level adds this box to the wall reference when it
        // loads.
        Assert.NotNull(GameObject.Find("CastleWallRef").GetComponent<BoxCollider>());
    }

    [Fact]
    public void StageOneSendsItsFiveHammerSkeletonsOutOfTheirPool()
    {
        StartLevel(1, 200f);

        // Five distinct objects, all hammer skeletons, all taken from the hammer pool; the stage
        // is not done while they live.
        Assert.True(GameHarness.RunUntil(BaEnemySpawnerFsm.IsDoneSpawning, 900));
        List<BaEnemyFsm> active = BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies();
        Assert.Equal(5, active.Select(e => e.MyGameObject).Distinct().Count());
        Assert.All(active, e => Assert.IsType<BaHammerSkeletonFsm>(e));
        Assert.All(active, e => Assert.Equal("HammerSkeletonParent", e.MyGameObject.transform.parent.name));
        Assert.False(BaEnemySpawnerFsm.IsStageDone());
    }

    [Fact]
    public void PoolsHoldTheStagesDeploymentsOfEachTypeUpToTen()
    {
        // Stage 5 deploys 12 pygmies, 2 hammers, 2 athletes, 2 archers and a knight.
        StartLevel(5, 200f);

        // The 12 pygmies deployed fill the pool to only 10, and a kind the stage does not deploy
        // gets none.
        Assert.Equal(10, Pooled("Pygmy"));
        Assert.Equal(2, Pooled("Hammer"));
        Assert.Equal(2, Pooled("Athlete"));
        Assert.Equal(2, Pooled("Archer"));
        Assert.Equal(1, Pooled("Knight"));
        Assert.Equal(0, Pooled("Viking"));
    }

    static int Pooled(string kind)
    {
        Transform parent = GameObject.Find(kind + "SkeletonParent").transform;
        // Only pooled copies count: their names end in "dynamicRoot", which the prototype's name
        // does not.
        return Enumerable.Range(0, parent.childCount).Count(i => parent.GetChild(i).name.EndsWith("dynamicRoot"));
    }

    [Fact]
    public void EveryStageInTheOrderIsSetAndDeploysOnlyRolesItNames()
    {
        GameHarness.Boot();

        // Twenty-five ordered stages plus the total chaos stage; every deployed role must be one
        // the stage lists.
        Assert.Equal(25, BaStageList.stageOrder.Length);
        foreach (BaStageInfo stage in BaStageList.stageOrder.Append(BaStageList.TotalChaosStage))
        {
            Assert.False(string.IsNullOrEmpty(stage.title));
            foreach (BaEnemyUnitDeployment deployment in stage.GetFormations().SelectMany(f => f.deployments))
            {
                Assert.Contains(stage.GetEnemyRoles(), r => r.role == deployment.role);
            }
        }
    }

    [Fact]
    public void CastleHitsAreCountedAndShownOnTheHealthBar()
    {
        StartLevel(1, 200f);
        BaDataGameInfo.Start("Guest");
        int hitsEver = BaDataGameInfo.CastleHitsTakenEver;
        BaDataGameInfo.Stop();

        BaLevelFsm.DamageCastle(30f);
        // A blow of at most 1 is no hit for the statistics.
        BaLevelFsm.DamageCastle(0.5f);

        // 100 - 30 - 0.5 = 69.5; only the 30 blow adds to this stage's hits and to the lifetime
        // count.
        Assert.Equal(69.5f, BaMainGameFsm.castleHealth);
        Assert.Equal(1, BaStaticArgs.CastleHitsTakenThisStage);
        BaDataGameInfo.Start("Guest");
        Assert.Equal(hitsEver + 1, BaDataGameInfo.CastleHitsTakenEver);
        BaDataGameInfo.Stop();
        Assert.Equal(69.5f, LgiGUIManager.GetElement<iGUIProgressBar>("prb_CastleHealth").value);
    }

    [Fact]
    public void EnvironmentScrollsTheWaterAndDriftsTheCloudsBackAround()
    {
        StartLevel(1, 200f);
        Material water = GameObject.Find("water2_20").GetComponent<MeshRenderer>().material;
        Transform cloud = GameObject.Find("Cloud_01").transform;
        float offset = water.mainTextureOffset.x;
        float start = Time.time;
        float last = cloud.position.x;

        // Runs until the cloud's x drops, meaning it has wrapped around, and keeps the last x
        // seen.
        Assert.True(GameHarness.RunUntil(() =>
        {
            bool back = cloud.position.x < last;
            last = cloud.position.x;
            return back;
        }, 1000));

        // Cloud_01 starts at -50 and comes back to -100, Cloud_0's starting x.
        Assert.Equal(-100f, cloud.position.x);
        // A tenth of a texture a second.
        Assert.InRange(water.mainTextureOffset.x - offset - 0.1f * (Time.time - start), -0.01f, 0.01f);
    }

    [Fact]
    public void WeaponSlotsShowTheirAmmunitionAndATapOnOneArmsIt()
    {
        // The test expects consumable 502's count of 3 in slot 5, and slot 6 disabled for 498 at
        // zero.
        SetConsumable("502", 3);
        SetConsumable("498", 0);
        StartLevel(1, 200f);
        iGUIImage frost = LgiGUIManager.GetElement<iGUIImage>("img_Weapon5");

        Assert.Equal("3", LgiGUIManager.GetElement<iGUILabel>("lbl_WeaponCount5").label.text);
        Assert.True(frost.enabled);
        Assert.False(LgiGUIManager.GetElement<iGUIImage>("img_Weapon6").enabled);
        // Tapping slot 5 arms frost arrows, turns its image white and the default slot 0 grey.
        GameHarness.Click(frost);

        Assert.Equal(ArrowType.FrostArrows, BaPlayerFsm.GetCurrentWeaponType());
        Assert.Equal(Color.white, frost.backgroundColor);
        Assert.Equal(Color.gray, LgiGUIManager.GetElement<iGUIImage>("img_Weapon0").backgroundColor);
    }

    internal static void SetConsumable(string id, int count)
    {
        // Boots first so it can run before StartLevel.
        GameHarness.Boot();
        BaDataConsumables.Start(id);
        BaDataConsumables.Count = count;
        BaDataConsumables.Stop();
    }

    [Fact]
    public void KillingTheWholeStageIsAVictoryScoredAndSummarised()
    {
        StartLevel(1, 200f);
        // Damaged to 80, the castle earns no health bonus and its saved health is 80.
        BaLevelFsm.DamageCastle(20f);

        // On each run every living active enemy takes 100 area damage until the summary scene
        // loads; the living ones are copied to an array before they are damaged.
        Assert.True(GameHarness.RunUntil(() =>
        {
            if (Application.loadedLevelName == "StageSummary")
            {
                return true;
            }
            foreach (BaEnemyFsm enemy in BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies().Where(e => e.IsAlive()).ToArray())
            {
                enemy.HandleAoEDamage(100f, new AoEData());
            }
            return false;
        }, 1200));

        Assert.True(BaStaticArgs.Victory);
        Assert.Equal(5, BaStaticArgs.scoreEnemiesKilledCurrentStage);
        // 100 a kill and the time bonus; a damaged castle earns no health bonus.
        Assert.InRange(BaStaticArgs.scoreTimeBonus, 1, 1200);
        // Five kills at 100 make 500, plus the time bonus.
        Assert.Equal(500 + BaStaticArgs.scoreTimeBonus, BaStaticArgs.scoreCurrentStage);
        BaDataGameInfo.Start("Guest");
        Assert.Equal(80f, BaDataGameInfo.CastleHealth);
        BaDataGameInfo.Stop();
    }

    [Fact]
    public void FallenCastleIsADefeatSummarisedAfterTheBardsEpilogue()
    {
        StartLevel(3, 200f);
        SeedCharacterPopup();
        // Victory is set beforehand so the test can see the defeat clear it.
        BaStaticArgs.Victory = true;

        // 150 is more than the 100 health: the health stops at 0 and the saved health goes back to
        // the maximum.
        BaLevelFsm.DamageCastle(150f);

        Assert.Equal(0f, BaMainGameFsm.castleHealth);
        BaDataGameInfo.Start("Guest");
        Assert.Equal(BaStaticArgs.CastleHealthCurrentMax, BaDataGameInfo.CastleHealth);
        BaDataGameInfo.Stop();
        Assert.True(GameHarness.RunUntil(() => InState(BaLevelFsm.onlyInstance, "DefeatEpilogueState"), 10));
        Assert.False(BaStaticArgs.Victory);
        // Two frames let the epilogue popup show before its OK button is clicked.
        GameHarness.Frames(2);
        GameHarness.Click(LgiGUIManager.GetElement<LgiGUICustomElement>("btn_OkButton"));
        Assert.True(GameHarness.RunUntil(() => Application.loadedLevelName == "StageSummary", 30));
    }

    /// <summary>
    /// The epilogue is an iGUICharacterPopup smart object, whose prefab is not in the repository: SmartObjectLoader's
    /// private static cache smartObjects is seeded with one built here (its element names as BaPopupDialogueFsm reads
    /// them), kept across level loads and disabled until the popup shows a copy.
    /// </summary>
    static void SeedCharacterPopup()
    {
        GameObject prefab = new GameObject("iGUICharacterPopupPrefab");
        // Kept across level loads and disabled, so only the copies the popup makes are shown.
        Object.DontDestroyOnLoad(prefab);
        iGUIPanel panel = prefab.AddComponent<iGUIPanel>();
        panel.enabled = false;
        panel.addElement<iGUIImage>(0, "img_Character");
        foreach (string label in new[] { "lbl_Title", "lbl_Subtitle", "lbl_Content" })
        {
            panel.addElement<iGUILabel>(0, label);
        }
        // Only the OK button, the one the test clicks, gets a position and size.
        panel.addElement<LgiGUICustomElement>(0, "btn_OkButton").setPositionAndSize(new Rect(0.5f, 0.9f, 0.2f, 0.1f));
        panel.addElement<LgiGUICustomElement>(0, "btn_CancelButton");
        FieldInfo cache = typeof(SmartObjectLoader).GetField("smartObjects", BindingFlags.NonPublic | BindingFlags.Static);
        ((Dictionary<string, GameObject>)cache.GetValue(null))["iGUICharacterPopup"] = prefab;
    }

    [Fact]
    public void EveryCopyInAParticlePoolCarriesThePrototypesParticleSystems()
    {
        StartLevel(1, 200f);
        Transform anchor = new GameObject("Anchor").transform;

        // The poison status pool holds four: the prototype and three copies.
        IParticleTicket[] tickets = Enumerable.Range(0, 4).Select(i => BaLevelFsm.poisonStatusParticles.RequestTicket(anchor, Vector3.zero)).ToArray();

        // Each of the four tickets, prototype and copies alike, must hold exactly one particle
        // system.
        Assert.All(tickets, t => Assert.Single(t.GetParticles()));
    }
}
