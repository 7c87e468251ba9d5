/*
 * Runs whole menu scenes in the test harness. Each test boots and seeds saved data through shared
 * helpers such as Building, SetPlayer, Player and GameInfo. It then builds the elements a scene's
 * FSM looks up with Scene, Build and SmartObject. Finally it drives the scene with taps and frames
 * and checks FSM states, saved data, currencies and the loaded level. Covered here are the
 * power-up screen, the debug menu, the account-sync error popup, both tutorials, the loading
 * screen and the silent scene loader. This file's own helpers set tutorial progress and visit
 * flags, wait for tutorial popups, create the 3D environment objects the scenes expect, and
 * simulate a finger drag.
 */
using System.Linq;
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;
using static StoreTests;

public class MenuFlowTests : GameTest
{
    [Fact]
    public void PowerUpScreenRecruitsAPowerUpAndPaysForItOnConfirm()
    {
        GameHarness.Boot();
        // All three towers are made unavailable. Gold is set to 80 so the 50-gold archer can be
        // paid for, leaving 30.
        new[] { "525", "537", "548" }.ToList().ForEach(tower => Building(tower, BaDataUpgrade.UNAVAILABLE, 0));
        SetPlayer(80, 0, 0);
        // Scene takes the elements the screen looks up, written as type:name,name and grouped with
        // semicolons.
        Scene("PowerUpScreen", "Label:lbl_TotalPrice,InspectorName,InspectorPrice,InspectorDescription;ListBox:PowerUpList;" +
            "Container:RecruitsList;Button:DebugMenu;Image:InspectorImage;Window:InspectPowerUpPopup;LgiGUICustomElement:btn_Recruit,btn_Continue");
        iGUIContainer recruits = E<iGUIContainer>("RecruitsList");
        Build(recruits, "Container:ctn_Tower,ctn_Tower");
        // The first slot found is the second in order.
        recruits.items[0].setOrder(1);
        recruits.items.ForEach(tower => Build((iGUIContainer)tower, "Image:img_Unlocked,img_Locked"));
        // The power-up's image is a grandchild of its list item, which a recruit moves from the list into a tower.
        iGUIContainer powerUp = SmartObject("PowerUp", "Label:lbl_Name,lbl_Type,lbl_Price;Container:ctn_Frame");
        Build(E<iGUIContainer>("ctn_Frame", powerUp), "Image:img_Image");
        GameHarness.Frames(2);
        BaPowerUpScreenFsm screen = BaPowerUpScreenFsm.onlyInstance;
        Assert.True(InState(screen, "SelectPowerUpsState"));
        Assert.False(E<iGUIImage>("img_Unlocked", recruits.items[1]).enabled);

        // The archer is picked from the list by its name label rather than by its position.
        iGUIElement archer = E<iGUIListBox>("PowerUpList").items.First(p => Text("lbl_Name", p) == "Archer1");
        Tap("img_Image", archer);
        Assert.Equal("50", Text("InspectorPrice"));
        // Recruit saves the archer as the first equipped power-up, adds its price to the total,
        // and moves its list item into the slot found first.
        Tap("btn_Recruit");
        BaDataPowerups.Start("Guest");
        string equipped = BaDataPowerups.equippedPowerUps[0];
        BaDataPowerups.Stop();
        Assert.Equal("Archer1", equipped);
        Assert.Equal("50", Text("lbl_TotalPrice"));
        Assert.Same(recruits.items[0], archer.container);

        // Continue asks for confirmation, and OK then pays the 50 gold and loads the loading
        // screen.
        Tap("btn_Continue");
        Assert.True(InState(screen, "ConfirmPurchaseState"));
        Tap("btn_OkButton");
        Assert.Equal(30, Currencies()[0]);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
    }

    [Fact]
    public void PowerUpScreenOpensATowerSlotForEachBuiltTowerButNotForALockedOne()
    {
        GameHarness.Boot();
        Building("525", BaDataUpgrade.BUILT, 0);
        Building("537", BaDataUpgrade.BUILT, 0);
        Building("548", BaDataUpgrade.LOCKED, 0);
        Scene("PowerUpScreen", "Label:lbl_TotalPrice;ListBox:PowerUpList;Container:RecruitsList;Button:DebugMenu");
        iGUIContainer recruits = E<iGUIContainer>("RecruitsList");
        Build(recruits, "Container:ctn_Tower,ctn_Tower,ctn_Tower,ctn_Tower");
        recruits.items.ForEach(tower => Build((iGUIContainer)tower, "Image:img_Unlocked,img_Locked"));
        // The slots' orders run opposite to the order in which they are found.
        recruits.items.Select((tower, found) => (tower, found)).ToList().ForEach(slot => slot.tower.setOrder(3 - slot.found));
        Build(E<iGUIContainer>("ctn_Frame", SmartObject("PowerUp", "Label:lbl_Name,lbl_Type,lbl_Price;Container:ctn_Frame")), "Image:img_Image");
        GameHarness.Frames(2);
        Assert.True(InState(BaPowerUpScreenFsm.onlyInstance, "SelectPowerUpsState"));
        // Found index 3 gets order 3 - 3 = 0. Of the four slots, the first three found show as
        // unlocked and the last found stays locked.
        Assert.Equal(new[] { true, true, true, false }, recruits.items.Select(tower => E<iGUIImage>("img_Unlocked", tower).enabled));
    }

    static void ShowTab(int panel)
    {
        // Sets the active panel and calls the tab panel's change callback directly. Three frames
        // then let the debug FSM enter that tab's state.
        iGUITabPanel tabs = E<iGUITabPanel>("Tab Panel");
        tabs.activePanel = panel;
        tabs.tabChangeCallback(tabs);
        GameHarness.Frames(3);
    }

    [Fact]
    public void DebugScreenSetsConsumablesUnlocksUpgradesAndJumpsToAStage()
    {
        GameHarness.Boot();
        // The main-game tutorial is saved with no steps and not completed, and ShowTutorial starts
        // out true.
        SetTutorial("MainGame", new LgParamsArray(), false);
        Scene("DebugMenu", "TabPanel:Tab Panel;ListBox:LevelList;Textarea:ConsumablesDebugOut,UpgradesDebugOut;Button:SetConsumables,UnlockAllUpgrades");
        GameHarness.Frames(2);
        BaDebugScreenFsm debug = BaDebugScreenFsm.onlyInstance;
        Assert.True(InState(debug, "JumpToStageState"));

        // Tab 8 holds consumables, tab 7 upgrades and tab 9 the level list.
        ShowTab(8);
        Assert.True(InState(debug, "ConsumablesState"));
        Tap("SetConsumables");
        Assert.Equal("Set all consumables count to 99", E<iGUITextarea>("ConsumablesDebugOut").value);
        ShowTab(7);
        Assert.True(InState(debug, "UpgradesState"));
        Tap("UnlockAllUpgrades");
        // Unlocking all upgrades also sets flame arrows to 99 and builds these three upgrades.
        // ResetUpgrades undoes that for the tests that follow.
        Assert.Equal(99, FlameArrows());
        Assert.Equal(new[] { BaDataUpgrade.BUILT, BaDataUpgrade.BUILT, BaDataUpgrade.BUILT }, Phases("514", "552", "548"));
        ResetUpgrades();

        ShowTab(9);
        iGUIListBox levels = E<iGUIListBox>("LevelList");
        Assert.Equal(BaStageList.stageOrder.Length, levels.items.Count);
        Assert.True(BaStaticArgs.ShowTutorial);
        // The third level item loads the level scene at stage 3 and turns the tutorial off, which
        // the test then turns back on.
        Tap(levels.items[2], 0);
        Assert.Equal("Level", Application.loadedLevelName);
        int stage = 0;
        GameInfo(() => stage = BaDataGameInfo.Stage);
        Assert.Equal(3, stage);
        Assert.False(BaStaticArgs.ShowTutorial);
        BaStaticArgs.ShowTutorial = true;
    }

    static string PopupTitle()
    {
        // Gives the shown popup's title text, or null when no title label exists or its container
        // is hidden.
        iGUILabel title = LgiGUIManager.TryGetElement<iGUILabel>("lbl_Title", Root());
        return title != null && title.container.enabled ? title.label.text : null;
    }

    [Fact]
    public void AFailedAccountSyncShowsTheLoadErrorThenRetriesOrStartsOffline()
    {
        GameHarness.Boot();
        // An id saved empty through FBIdSave, with Online on, makes the initial load's account
        // sync fail.
        BaStaticArgs.FBIdSave(string.Empty);
        BaStaticArgs.Online = true;
        Scene("InitialLoadingScreen", "Container:Background");
        Assert.True(WaitFor(() => PopupTitle() == BaGameStrings.GetString("LoadErrorDialog:Title")));
        GameHarness.Frames(2);

        // OK is recorded as OkHit. The load then retries, and the error popup comes back with no
        // answer yet.
        Tap("btn_OkButton", null, 0);
        Assert.Equal(BaPopupDialogueFsm.PopupReturnValue.OkHit, BaPopupDialogueFsm.QueryPopup());
        Assert.True(WaitFor(() => BaPopupDialogueFsm.QueryPopup() == BaPopupDialogueFsm.PopupReturnValue.NoResponse && PopupTitle() != null));
        GameHarness.Frames(2);

        // Cancel gives up: the title screen loads with Online turned off.
        Tap("btn_CancelButton");
        Assert.Equal("TitleScreen", Application.loadedLevelName);
        Assert.False(BaStaticArgs.Online);
    }

    static void SetTutorial(string tutorial, LgParamsArray steps, bool completed)
    {
        // Saves a tutorial's serialized step flags under "Tutorial:" plus its name, together with
        // the completed flag.
        Player(() => { BaDataPlayer.SetString("Tutorial:" + tutorial, steps.Serialize()); BaDataPlayer.HasCompletedTutorial = completed; });
    }

    static LgParamsArray TutorialSteps(string tutorial)
    {
        LgParamsArray steps = new LgParamsArray();
        Player(() => steps.Deserialize(BaDataPlayer.GetString("Tutorial:" + tutorial, string.Empty)));
        return steps;
    }

    /// <summary>
    /// Runs frames until the tutorial popup shows that text, then the frames its state needs to take clicks.
    /// </summary>
    static void AwaitTutorial(string key)
    {
        // The key is also the assertion's message, so a timeout names the text that never
        // appeared.
        Assert.True(GameHarness.RunUntil(() =>
        {
            iGUIImage character = LgiGUIManager.TryGetElement<iGUIImage>("img_Character", Root());
            return character != null && character.container.enabled && Text("lbl_Content", character.container) == BaGameStrings.GetString(key);
        }, 300), key);
        GameHarness.Frames(2);
    }

    static void TutorialOk()
    {
        Tap("btn_OkButton", E<iGUIImage>("img_Character").container);
    }

    static void Visited(bool store, bool quests)
    {
        // Marks the avatar as chosen and sets the store and quests visit flags that the main-menu
        // tutorial's later steps wait on.
        Player(() => { BaDataPlayer.ChoseAvatar = true; BaDataPlayer.HasEverVisitedStore = store; BaDataPlayer.HasEverVisitedQuests = quests; });
    }

    /// <summary>
    /// The 3D environment of the title and level scenes: flag and tree bones with their child bones, clouds, water.
    /// </summary>
    static void Environment()
    {
        new GameObject("MaxExtents").transform.parent = new GameObject("Environment").transform;
        // Each entry is a root bone name, a colon, and its child numbers. For example,
        // "Tree1RootBone_0:22,23" gives Bone22 and Bone23 under that root, each with an Animation.
        foreach (string bone in new[] { "MainFlagLeftRootBone_01:02,03,04,05", "MainFlagRightRootBone_01:06,07,08,09", "Tree1RootBone_0:22,23",
            "Upgrade4FlagLeftRootBone_01:10,11,12,13", "Upgrade4FlagRightRootBone_01:16,17,18,19", "Tree2RootBone_0:26,27", "Tree3RootBone_0:14,15",
            "Tree3RootBone_01:28,29" })
        {
            GameObject root = new GameObject(bone.Split(':')[0]);
            root.AddComponent<Animation>();
            foreach (string child in bone.Split(':')[1].Split(','))
            {
                GameObject childBone = new GameObject("Bone" + child);
                childBone.AddComponent<Animation>();
                childBone.transform.parent = root.transform;
            }
        }
        new[] { "Cloud_0", "Cloud_01", "Cloud_02" }.ToList().ForEach(cloud => new GameObject(cloud));
        new GameObject("water2_20").AddComponent<MeshRenderer>();
    }

    [Fact]
    public void MainMenuTutorialWaitsOnTheTitleScreenForEachVisit()
    {
        GameHarness.Boot();
        Visited(false, false);
        SetTutorial("MainMenu", new LgParamsArray(), false);
        PlayerPrefs.SetInt("FirstPlay", 1);
        // The server event count is taken first, so the final check looks only at events tracked
        // during this test.
        int events = GameHarness.Server.Events.Count;
        Scene("TitleScreen", "Button:DebugMenu;SlidePanel:sld_News;Container:TitleScreen,ctn_UtilityButtons,ctn_Currency,ctn_News,ctn_CurrentScreen;" +
            "LgiGUICustomContainer:iGUIPanelMenuMainChromeBottom;LgiGUICustomElement:Store,Quests");
        SmartObject("NewsSO", "Label:lbl_Content,lbl_Date;LgiGUICustomElement:btn_More");
        SmartObject("iGUITutorialPopup", "Image:img_Character;Container:ctn_Panel;Label:lbl_Content;LgiGUICustomElement:btn_OkButton");
        Environment();
        GameHarness.Frames(2);
        Assert.True(InState(BaMainMenuFsm.onlyInstance, "TitleScreenState"));

        // Step 1 waits for OK. Step 2 stays up through ten frames until the store is marked
        // visited, and step 3 stays up until quests are.
        AwaitTutorial("MenuTutorialString:1");
        TutorialOk();
        AwaitTutorial("MenuTutorialString:2");
        GameHarness.Frames(10);
        AwaitTutorial("MenuTutorialString:2");
        Visited(true, false);
        AwaitTutorial("MenuTutorialString:3");
        Visited(true, true);
        GameHarness.Frames(5);

        LgParamsArray steps = TutorialSteps("MainMenu");
        // All three steps end saved as done, and step 3 was tracked as an event.
        Assert.True(new[] { 1, 2, 3 }.All(step => steps.GetParamBool("Step:MenuTutorialString:" + step, false)));
        Assert.True(Tracked(events, "Tutorial:MainMenuStep:MenuTutorialString:3"));
    }

    /// <summary>
    /// A finger on the screen (pixels, y up) moving from one point to another, then lifted.
    /// </summary>
    static void Touch(Vector2 from, Vector2 to)
    {
        // Thirteen positions, for i from 0 to 12, step evenly from start to end at one per frame.
        // A drag from 400 to 900 moves about 41.7 pixels each frame.
        for (int i = 0; i <= 12; i++)
        {
            EngineHost.SetTouches(new Vector2(from.x + (to.x - from.x) * i / 12f, from.y + (to.y - from.y) * i / 12f));
            GameHarness.Frames(1);
        }
        // Setting no touches lifts the finger, and twelve more frames let the game react.
        EngineHost.SetTouches();
        GameHarness.Frames(12);
    }

    [Fact]
    public void MainGameTutorialSkipsItsSavedStepsAndPaysADiamondWhenDone()
    {
        GameHarness.Boot();
        LgParamsArray saved = new LgParamsArray();
        // Steps 3 to 6 are saved as done, so after step 2 the tutorial goes straight to step 7.
        for (int step = 3; step <= 6; step++)
        {
            saved.SetParamBool("Step:TutorialString:" + step, true);
        }
        SetTutorial("MainGame", saved, false);
        SetPlayer(0, 0, 0);
        GameHarness.LoadScene("RewardScreen");
        // The popup takes only the top left corner, so taps elsewhere reach the game.
        SmartObject("iGUITutorialPopup", "Image:img_Character;Container:ctn_Panel;Label:lbl_Content;LgiGUICustomElement:btn_OkButton").setPositionAndSize(new Rect(2, 2, 200, 60));
        GameHarness.Frames(2);
        // The level machines its steps ask: the spawner it holds back and the player whose weapon it watches.
        new BaEnemySpawnerFsm("BaEnemySpawnerFsm");
        new BaPlayerFsm("BaPlayerFsm");
        // The tutorial is created and started by hand, after the machines it looks up exist.
        BaMainGameTutorialFsm tutorial = new BaMainGameTutorialFsm();
        tutorial.Start();

        AwaitTutorial("TutorialString:1");
        TutorialOk();
        AwaitTutorial("TutorialString:2");
        // A drag across the screen answers step 2, and a touch that does not move answers step 7.
        Touch(new Vector2(400, 300), new Vector2(900, 300));
        AwaitTutorial("TutorialString:7");
        Touch(new Vector2(640, 300), new Vector2(640, 300));
        AwaitTutorial("TutorialString:8");
        // No diamond is paid before the last OK. After it, the tutorial ends, ShowTutorial turns
        // off and one diamond is added.
        Assert.Equal(0, Currencies()[2]);
        TutorialOk();

        Assert.True(tutorial.IsNullState());
        Assert.False(BaStaticArgs.ShowTutorial);
        Assert.Equal(1, Currencies()[2]);
        // Step 2, which was answered in this run, is saved as well.
        Assert.True(TutorialSteps("MainGame").GetParamBool("Step:TutorialString:2", false));
    }

    [Fact]
    public void LoadingScreenShowsTheStoryTipAndStartsTheLevelFromItsButton()
    {
        GameHarness.Boot();
        GameInfo(() => BaDataGameInfo.Stage = 3);
        Player(() => BaDataPlayer.HighestLevelStageCompleted = 2);
        GameObject playerIcons = GameObject.Find("moPlayerIcons");
        // The loading screen takes its character image from this material's texture, as the check
        // on img_Character shows.
        Material wizard = (playerIcons.GetComponent<MeshRenderer>() ?? playerIcons.AddComponent<MeshRenderer>()).material;
        wizard.name = "wizard_icon";
        wizard.mainTexture = new Texture2D();

        // The loading root is built disabled, holding the elements named as the loading screen
        // looks them up.
        BaStaticArgs.StartNextStage();
        float loaded = Time.time;
        iGUIRoot root = new GameObject("iGUI LoadingRoot").AddComponent<iGUIRoot>();
        root.enabled = false;
        Build(root, "LgiGUICustomElement:2-btn_StartButton;Label:1-lbl_LoadingText,1-lbl_Title,2-lbl_Subtitle;Container:2-TipScreen;" +
            "Image:1-img_FadePlane,2-img_FadePlane,7-img_Character");
        iGUIContainer tips = E<iGUIContainer>("2-TipScreen", root);
        Build(tips, "Label:2-lbl_Content");
        LgiGUICustomElement start = E<LgiGUICustomElement>("2-btn_StartButton", root);
        // What making BaMainGameFsm needs of the additive "Level" scene: the HUD root, spell and arrow references.
        new GameObject("iGUI Root").AddComponent<iGUIRoot>();
        "CloudOfDespairRef1,CloudOfDespairRef2,CloudOfDespairRef3,ShieldRef1,ShieldRef2,ShieldRef3,ArrowOriginRef,Arrow".Split(',')
            .ToList().ForEach(reference => new GameObject(reference));
        Environment();
        GameHarness.Frames(1);
        // The level is not cleared to start until the button is pressed.
        Assert.False(BaStaticArgs.LevelGreenLight);
        Assert.Equal(BaTipHandler.GetStoryMessage(2).message, Text("2-lbl_Content", root));
        Assert.Same(wizard.mainTexture, E<iGUIImage>("7-img_Character", root).image);

        // The button stays hidden once the game is ready, and it appears only after more than two
        // seconds from the start of loading.
        Assert.True(GameHarness.RunUntil(BaMainGameFsm.IsReady, 30));
        Assert.False(start.enabled);
        Assert.True(GameHarness.RunUntil(() => start.enabled, 60));
        Assert.True(Time.time - loaded > 2f);
        // Pressing the button gives the green light, hides the button again and empties the tip
        // screen.
        Tap(start, 0);
        Assert.True(BaStaticArgs.LevelGreenLight);
        Assert.False(start.enabled);
        Assert.Empty(tips.items);
    }

    [Fact]
    public void SilentSceneLoaderLoadsTheSceneAfterASecond()
    {
        GameHarness.Boot();
        GameHarness.LoadScene("RewardScreen");
        LgSilentSceneLoader.SceneToLoad = "QuestScreen";
        new GameObject("SilentLoader").AddComponent<LgSilentSceneLoader>();
        // The scene is unchanged after 25 frames and has switched after 35, and SceneToLoad is
        // cleared afterwards.
        GameHarness.Frames(25);
        Assert.Equal("RewardScreen", Application.loadedLevelName);
        GameHarness.Frames(10);
        Assert.Equal("QuestScreen", Application.loadedLevelName);
        Assert.Equal(string.Empty, LgSilentSceneLoader.SceneToLoad);
    }
}
