/*
 * Drives the store screen through the game's own FSMs in a booted harness, and supplies the scene
 * and data helpers that SummaryTests imports statically. Build creates named iGUI elements by
 * reflection, SmartObject seeds the loader's cache with row prefabs, and Scene loads a level with
 * the popup prefab, the title bar and the requested elements, so the FSMs find what they look up
 * by name. Tap fires an element's click callback and then runs frames, while WaitFor and InState
 * poll frame by frame until a condition holds. The data helpers wrap each read or write of a
 * BaData record in a Start/Stop pair on the record they touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeNia;
using EvbeNia.ExternalIntegration.LandevoResources;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

/// <summary>
/// The store's screens and flows, and the scene helpers the other screen tests share.
/// </summary>
public class StoreTests : GameTest
{
    /// <summary>
    /// Holder for every prefab SmartObject makes. It is created once, inactive and kept across
    /// scene loads, so prefabs seeded in one test are still parented here in the next.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Elements named as the FSMs look them up, under parent: "Label:a,b;LgiGUICustomElement:c" adds iGUILabels a and b
    /// and an LgiGUICustomElement c (the "iGUI" of iGUI types is left out).
    /// </summary>
    internal static void Build(iGUIContainer parent, string spec)
    {
        // Each ';' group is split on ':' into a type name and a comma list of element names. Every
        // group must contain ':', because group[1] is read unconditionally.
        foreach (string[] group in spec.Split(';').Select(g => g.Split(':')))
        {
            // The iGUI assembly is tried first, with the "iGUI" prefix restored, and EvbeNia only
            // when that finds nothing, as for LgiGUICustomElement. If neither matches, type is
            // null and MakeGenericMethod throws.
            Type type = typeof(iGUIRoot).Assembly.GetType("iGUI.iGUI" + group[0]) ?? typeof(LgiGUIManager).Assembly.GetType("EvbeNia." + group[0]);
            foreach (string name in group[1].Split(','))
            {
                // GameHarness.Add is generic, so reflection closes it over the type found at run
                // time. Each name becomes one child of parent.
                typeof(GameHarness).GetMethod("Add").MakeGenericMethod(type).Invoke(null, new object[] { parent, name });
            }
        }
    }

    /// <summary>
    /// Seeds iGUI.SmartObjectLoader's private cache with a smart object (prefab) built here, kept under an inactive
    /// holder that outlives scene loads.
    /// </summary>
    internal static iGUIContainer SmartObject(string name, string spec)
    {
        // The holder is inactive so the prefabs under it stay inactive, and DontDestroyOnLoad
        // keeps later LoadScene calls from destroying it.
        if (prefabs == null)
        {
            prefabs = new GameObject("SmartObjects");
            prefabs.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefabs);
        }
        // Each call makes a new prefab. Seeding the same name again replaces the cache entry but
        // leaves the older object under the holder.
        GameObject prefab = new GameObject(name + "Prefab");
        prefab.transform.parent = prefabs.transform;
        iGUIContainer container = prefab.AddComponent<iGUIContainer>();
        // The elements are built on the prefab's container before it is cached. The cache is the
        // loader's private static smartObjects dictionary, reached by reflection.
        Build(container, spec);
        ((Dictionary<string, GameObject>)typeof(SmartObjectLoader).GetField("smartObjects", BindingFlags.NonPublic | BindingFlags.Static)
            .GetValue(null))[name] = prefab;
        return container;
    }

    /// <summary>
    /// Loads the scene through the game with the elements of spec, the title bar (BaTitleBarFsm) and the system popup.
    /// </summary>
    internal static iGUIRoot Scene(string scene, string spec)
    {
        // The popup prefab is seeded before LoadScene, so it is already cached when the loaded
        // scene runs.
        GameHarness.Boot();
        SmartObject("iGUIPopup", "Label:lbl_Title,lbl_Content;LgiGUICustomElement:btn_OkButton,btn_CancelButton");
        iGUIRoot root = GameHarness.LoadScene(scene);
        // The title bar goes under root as a LgiGUICustomContainer named TitleBar, holding the
        // portrait and button images, the currency and player labels, and the level progress bar.
        Build(GameHarness.Add<LgiGUICustomContainer>(root, "TitleBar"), "Image:img_PlayerPortrait,img_TitleImage,img_FeedbackButton," +
            "img_OptionsButton,img_CurrentScreen;Label:lbl_Stone,lbl_Gold,lbl_Diamond,lbl_PlayerLevel,lbl_PlayerName;ProgressBar:prb_PlayerLevelProgress");
        // The spec's elements go straight under root, after the title bar.
        Build(root, spec);
        return root;
    }

    internal static iGUIRoot Root()
    {
        // GameObject.Find returns null when no object is named "iGUI Root", and GetComponent on it
        // then throws.
        return GameObject.Find("iGUI Root").GetComponent<iGUIRoot>();
    }

    internal static T E<T>(string name, iGUIElement parent = null) where T : Component
    {
        // Without a parent the search covers the whole root, so names that recur in every row,
        // such as BuyButton, need the row's container as parent to pick one.
        return LgiGUIManager.GetElement<T>(name, parent ?? Root());
    }

    internal static string Text(string name, iGUIElement parent = null)
    {
        return E<iGUIElement>(name, parent).label.text;
    }

    /// <summary>
    /// A click as the element raises it (its clickCallback), then the frames that play the state swaps it asks for.
    /// </summary>
    internal static void Tap(iGUIElement element, int frames = 3)
    {
        ((iGUIEventCallback)element.GetType().GetField("clickCallback").GetValue(element))(element);
        // The frames let the state changes the callback starts play out before the caller asserts.
        GameHarness.Frames(frames);
    }

    internal static void Tap(string name, iGUIElement parent = null, int frames = 3)
    {
        Tap(E<iGUIElement>(name, parent), frames);
    }

    /// <summary>
    /// Runs frames, with time for the stand-in server's replies, until the condition holds.
    /// </summary>
    internal static bool WaitFor(Func<bool> condition, int frames = 500)
    {
        // Each poll sleeps 2 ms before checking, so the default 500 frames span at least a second
        // of real time.
        return GameHarness.RunUntil(() => { System.Threading.Thread.Sleep(2); return condition(); }, frames);
    }

    internal static bool InState(LgFsm fsm, string state)
    {
        // Concatenating with "" turns a null state name into an empty string, which fails the
        // check instead of throwing. EndsWith lets callers pass the short name. A null fsm makes
        // every poll false.
        return WaitFor(() => fsm != null && ("" + fsm.GetCurrentStateName()).EndsWith(state));
    }

    /// <summary>
    /// Whether the stand-in MixPanel server got an event, after the first ones, holding all the parts.
    /// </summary>
    internal static bool Tracked(int after, params string[] parts)
    {
        // Skipping the first after events keeps older events from matching. An event matches only
        // when it contains every part as a substring, for example both "DiedAtStage" and
        // "\"StageNumber\":5".
        return WaitFor(() => GameHarness.Server.Events.Skip(after).Any(e => parts.All(e.Contains)));
    }

    internal static void Player(Action action)
    {
        // Every Player and GameInfo call opens the "Guest" record around the action and closes it
        // afterwards.
        BaDataPlayer.Start("Guest");
        action();
        BaDataPlayer.Stop();
    }

    internal static void GameInfo(Action action)
    {
        BaDataGameInfo.Start("Guest");
        action();
        BaDataGameInfo.Stop();
    }

    internal static void SetPlayer(int gold, int stone, int diamonds)
    {
        Player(() => { BaDataPlayer.Gold = gold; BaDataPlayer.Stone = stone; BaDataPlayer.Diamonds = diamonds; });
    }

    internal static int[] Currencies()
    {
        int[] currencies = null;
        Player(() => currencies = new[] { BaDataPlayer.Gold, BaDataPlayer.Stone, BaDataPlayer.Diamonds });
        return currencies;
    }

    /// <summary>
    /// Every upgrade hidden, then the phases its prerequisites give: Barracks buildable, its dependants locked.
    /// </summary>
    internal static void ResetUpgrades()
    {
        // Every upgrade, by index, is forced to UNAVAILABLE with no start time and the finished
        // flag cleared. CreateResourceEntries then sets phases from the prerequisites, which
        // leaves 514 AVAILABLE, 531 LOCKED and 532 UNAVAILABLE.
        for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++)
        {
            BaDataUpgrade.Start(i);
            BaDataUpgrade.BuildPhase = BaDataUpgrade.UNAVAILABLE;
            BaDataUpgrade.BuildStartTime = 0;
            BaDataUpgrade.JustFinishedFlag = false;
            BaDataUpgrade.Stop();
        }
        BaDataUpgrade.CreateResourceEntries();
    }

    internal static int[] Phases(params string[] upgrades)
    {
        // Phases are returned in argument order, with each record opened and closed in turn.
        return upgrades.Select(upgrade => { BaDataUpgrade.Start(upgrade); int phase = BaDataUpgrade.BuildPhase; BaDataUpgrade.Stop(); return phase; }).ToArray();
    }

    internal static void Building(string upgrade, int phase, double secondsAgo)
    {
        BaDataUpgrade.Start(upgrade);
        BaDataUpgrade.BuildPhase = phase;
        // A secondsAgo of 0 stores a start time of 0 rather than now. Any other value backdates
        // the start, so 30 puts it 30 s in the past.
        BaDataUpgrade.BuildStartTime = secondsAgo == 0 ? 0 : LgBaseClass.GetSecondsFromEpoch() - secondsAgo;
        BaDataUpgrade.Stop();
    }

    internal static int FlameArrows(int count = -1)
    {
        BaDataConsumables.Start("498");
        // The default -1 only reads the count. Any count of zero or more is written first and then
        // read back.
        if (count >= 0)
        {
            BaDataConsumables.Count = count;
        }
        count = BaDataConsumables.Count;
        BaDataConsumables.Stop();
        return count;
    }

    /// <summary>
    /// The store on the given tab (0 upgrades, 1 weapons, 2 coins), with the rows' smart objects.
    /// </summary>
    static BaStoreScreenFsm OpenStore(int tab, string idleState)
    {
        // The entry menu and the FirstTimeInUpgrades pref are set before Scene, so they are in
        // place when the store scene starts.
        BaStaticArgs.EntryMenu = BaStaticArgs.MENU.TitleScreen;
        PlayerPrefs.SetInt("FirstTimeInUpgrades", 0);
        Scene("StoreScreen", "CheckboxGroup:1-chk_TabButtons;LgiGUICustomElement:btn_left,btn_right,btn_Offerwall;Button:DebugMenu;Container:LoadingOverlay,OfferPrefab;" +
            "LgiGUICustomContainer:pnl_Weapons,pnl_Upgrades,pnl_InAppStore;ListBox:ConsumableBox,UpgradeBox,IABBox;Label:UpgradeName,UpgradeDescription");
        iGUICheckboxGroup tabs = E<iGUICheckboxGroup>("1-chk_TabButtons");
        // Three options are added so that indices 0 to 2 exist before selectOption(tab).
        for (int i = 0; i < 3; i++)
        {
            tabs.addOption(new GUIContent("tab" + i));
        }
        tabs.selectOption(tab);
        // These are the parts shared by the Consumable and Upgrade row prefabs: currency labels,
        // locked text, enabled and locked sub-containers, and the locked overlays.
        string row = "Label:lbl_Gold,lbl_Stone,lbl_Diamond,lbl_LockedText;LgiGUICustomContainer:si_enabled,si_locked;Container:ctn_LockedOverlay,ctn_LockedStatus;";
        SmartObject("Consumable", row + "Label:ConsumableName,ConsumableDescription;LgiGUICustomElement:btn_BuyButton;Image:ConsumableImage");
        SmartObject("Upgrade", row + "Label:UpgradeName,UpgradeDescription,CompletionTime;LgiGUICustomElement:BuyButton;Image:UpgradeImage;" +
            "Container:ctn_BuiltOverlay,ctn_Costs,ctn_UpgradeProgress;ProgressBar:ConstructionBar");
        SmartObject("Offer", "Label:UpgradeName,UpgradeDescription,lbl_Cost;LgiGUICustomElement:BuyButton;Image:UpgradeImage");
        // The row prefabs are seeded before these frames run, so they are cached when the store
        // fills its lists.
        GameHarness.Frames(2);
        Assert.True(InState(BaStoreScreenFsm.onlyInstance, idleState));
        return BaStoreScreenFsm.onlyInstance;
    }

    [Fact]
    public void WeaponsTabBuysAConsumableAndWhenShortOffersTheCoinTabWithTheServersOffers()
    {
        GameHarness.Boot();
        Building("542", BaDataUpgrade.BUILT, 0);
        SetPlayer(300, 0, 5);
        FlameArrows(3);

        BaStoreScreenFsm store = OpenStore(1, "WeaponStoreIdleState");
        // One purchase of 498, starting from 300 gold, 5 diamonds and 3 arrows, leaves 23 arrows
        // and 100, 0, 4. That is 20 arrows for 200 gold and 1 diamond.
        Tap("btn_BuyButton", E<iGUIContainer>("498"));
        Assert.Equal(23, FlameArrows());
        Assert.Equal(new[] { 100, 0, 4 }, Currencies());
        Assert.Equal("Flame Arrows (23)", Text("ConsumableName", E<iGUIContainer>("498")));
        Assert.StartsWith("Volley of Arrows (", Text("ConsumableName", E<iGUIContainer>("558")));

        // With only 100 gold the second purchase changes nothing and opens the coin-store dialog
        // instead. Its OK button moves the store to tab 2.
        Tap("btn_BuyButton", E<iGUIContainer>("498"));
        Assert.Equal(23, FlameArrows());
        Assert.Equal(new[] { 100, 0, 4 }, Currencies());
        Assert.Equal(BaGameStrings.GetString("StoreDialogCoinStore:Title"), Text("lbl_Title"));
        Tap("btn_OkButton");
        Assert.True(InState(store, "CoinStoreIdleState"));
        Assert.Equal(2, E<iGUICheckboxGroup>("chk_TabButtons").selectedIndex);
        Assert.Equal(new[] { "Pouch of Coins", "Stone Pile", "Handful of Diamonds" }, E<iGUIListBox>("IABBox").items.Select(o => Text("UpgradeName", o)));
        BaDataIAB.Start("Handful of Diamonds");
        string attributes = BaDataIAB.Attributes;
        BaDataIAB.Stop();
        Assert.Contains("diamonds_5", attributes);
    }

    [Fact]
    public void UpgradesTabStartsABuildThenSpeedsItUpForDiamonds()
    {
        GameHarness.Boot();
        ResetUpgrades();
        SetPlayer(1000, 5, 0);
        OpenStore(0, "UpgradeStoreIdleState");
        // The BuildingTotal counter is read before the build so the assertion can check that it
        // rises by one.
        int buildings = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("BuildingTotal", 0);
        iGUIContainer barracks = E<iGUIContainer>("514");
        LgiGUICustomElement buy = E<LgiGUICustomElement>("BuyButton", barracks);
        Assert.Equal("BUILD", buy.label.text);

        Tap(buy);
        // Building barracks from 1000 gold and 5 stone leaves 700 and 4, so it costs 300 gold and
        // 1 stone.
        Assert.Equal(new[] { 700, 4, 0 }, Currencies());
        Assert.Equal(new[] { BaDataUpgrade.BUILDING }, Phases("514"));
        BaDataUpgrade.Start("514");
        double started = BaDataUpgrade.BuildStartTime;
        BaDataUpgrade.Stop();
        Assert.InRange(LgBaseClass.GetSecondsFromEpoch() - started, 0, 5);
        Assert.Equal(buildings + 1, BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("BuildingTotal", 0));
        Assert.Equal("FINISH NOW", buy.label.text);
        // 60 s to build, under an hour left: 1 + floor(remaining / 3600) = 1 diamond.
        Assert.Equal("1", Text("lbl_Diamond", barracks));

        // With 0 diamonds, FINISH NOW leaves the phase unchanged and opens the Cannot Afford popup
        // naming Diamonds.
        Tap(buy);
        Assert.Equal(new[] { BaDataUpgrade.BUILDING }, Phases("514"));
        Assert.Equal("Cannot Afford This Purchase", Text("lbl_Title"));
        Assert.Contains("Diamonds", Text("lbl_Content"));
        Tap("btn_CancelButton");

        // With 3 diamonds the same tap completes the build and charges its 1 diamond, leaving 2.
        SetPlayer(700, 4, 3);
        Tap(buy);
        Assert.Equal(new[] { BaDataUpgrade.BUILT }, Phases("514"));
        Assert.Equal(new[] { 700, 4, 2 }, Currencies());
        Assert.True(E<iGUIContainer>("ctn_BuiltOverlay", barracks).enabled);
    }

    [Fact]
    public void AFinishedBuildIsCompletedByTheTimerAndUnlocksItsDependants()
    {
        GameHarness.Boot();
        ResetUpgrades();
        Assert.Equal(new[] { BaDataUpgrade.AVAILABLE, BaDataUpgrade.LOCKED, BaDataUpgrade.UNAVAILABLE }, Phases("514", "531", "532"));
        // The build started 30 s ago out of 60, so after 40 frames it is still building and the
        // timer reads under a minute.
        Building("514", BaDataUpgrade.BUILDING, 30);

        OpenStore(0, "UpgradeStoreIdleState");
        GameHarness.Frames(40);
        Assert.Equal(new[] { BaDataUpgrade.BUILDING }, Phases("514"));
        Assert.Contains("00:00:", Text("CompletionTime", E<iGUIContainer>("514")));

        // Backdating the start to 90 s passes the 60 s mark, so the timer finishes the build. The
        // prerequisites are then recomputed: 531 and 525 become AVAILABLE, 532 and 537 LOCKED, and
        // 548 stays UNAVAILABLE.
        Building("514", BaDataUpgrade.BUILDING, 90);
        GameHarness.Frames(40);
        Assert.Equal(new[] { BaDataUpgrade.BUILT, BaDataUpgrade.AVAILABLE, BaDataUpgrade.LOCKED, BaDataUpgrade.AVAILABLE, BaDataUpgrade.LOCKED, BaDataUpgrade.UNAVAILABLE }, Phases("514", "531", "532", "525", "537", "548"));
        Assert.True(BaDataUpgrade.CheckForNewlyFinishedUpgrade());
        Assert.True(E<iGUIContainer>("531").enabled);
    }

    [Fact]
    public void BuildTimerRoundsTheRemainingSecondsUpBeforeSplittingThem()
    {
        GameHarness.Boot();
        ResetUpgrades();
        // Both builds started 0.1 s ago. For a 600 s build that leaves 599.9 s, which rounds up to
        // 600 and shows as 00:10:00 rather than 00:09:59.
        Building("525", BaDataUpgrade.BUILDING, 0.1);
        Building("531", BaDataUpgrade.BUILDING, 0.1);

        OpenStore(0, "UpgradeStoreIdleState");
        GameHarness.Frames(40);
        Assert.Equal("Time Remaining: 00:10:00", Text("CompletionTime", E<iGUIContainer>("525")));
        Assert.Equal("Time Remaining: 00:05:00", Text("CompletionTime", E<iGUIContainer>("531")));
    }

    [Fact]
    public void AffordabilityNamesEachShortCurrencyAndChargingSpendsEveryCost()
    {
        GameHarness.Boot();
        // Tokens is not one of the player's currencies, so it is neither named as short nor
        // charged.
        ItemCurrency[] costs = { new ItemCurrency(11, 100, "Gold"), new ItemCurrency(12, 2, "Stone"), new ItemCurrency(13, 1, "Diamonds"),
            new ItemCurrency(14, 9, "Tokens") };
        SetPlayer(100, 1, 0);
        string shortOf = string.Empty;
        Assert.False(BaDataPlayer.CanAffordPurchase(costs, ref shortOf));
        // Against 100 gold, 1 stone and 0 diamonds, gold is met exactly while stone (1 of 2) and
        // diamonds (0 of 1) are short. Each short currency is named followed by a comma.
        Assert.Equal("Stone,Diamond,", shortOf);

        SetPlayer(100, 2, 1);
        Assert.True(BaDataPlayer.CanAffordPurchase(costs, ref shortOf));
        // On success the out string is overwritten with "true".
        Assert.Equal("true", shortOf);
        int collected = 0, after = 0;
        GameInfo(() => collected = BaDataGameInfo.GoldCollected);
        // Charging 100, 2 and 1 against exactly that balance leaves zero in each currency.
        BaStaticArgs.UpdateCurrencies(costs);
        Assert.Equal(new[] { 0, 0, 0 }, Currencies());
        BaStaticArgs.UpdateCurrencies(50, 3, 0);
        Assert.Equal(new[] { 50, 3, 0 }, Currencies());
        GameInfo(() => after = BaDataGameInfo.GoldCollected);
        // collected was read before the charge, so a rise of exactly 50 shows that spending left
        // GoldCollected unchanged and only the gain added to it.
        Assert.Equal(collected + 50, after);
    }
}
