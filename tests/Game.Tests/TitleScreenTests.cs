/*
 * Drives the title scene through the game against an iGUI tree and smart-object prefabs that the
 * test builds itself, then clicks elements and checks the screens, the saved player record, the
 * events the local server receives and the Etcetera listener's counts. OpenTitle writes the player
 * record first, loads the scene, adds the environment objects, the scene's elements and the
 * prefabs, and waits for a new BaMainMenuFsm. Leaf and Prefab share two static fields: the grid
 * counter, which OpenTitle resets before each tree, and the prefab holder, which outlives scene
 * loads and tests. Tests that change the player record or audio set it back themselves once their
 * checks pass.
 */
using System;
using System.Linq;
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

public class TitleScreenTests : GameTest
{
    /// <summary>
    /// Next free grid cell. OpenTitle resets it to 0 before the scene's elements, and the prefab
    /// leaves added later keep counting on from there.
    /// </summary>
    static int slot;
    /// <summary>
    /// Holder for all seeded prefabs. It is static, so it is made once and shared by every later
    /// test.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// A leaf element in a grid cell of its own (GUI units from the screen's corner, as every container
    /// here fills the screen), so no element covers another's click.
    /// </summary>
    internal static T Leaf<T>(iGUIContainer parent, string name) where T : iGUIElement
    {
        T e = GameHarness.Add<T>(parent, name);
        // Eight 120-wide columns and 60-high rows, each element 110 by 50, leaving a 10-unit gap.
        // For example, slot 0 gives (10, 10) and slot 9 gives column 1, row 1, which is (130, 70).
        e.positionAndSize = new Rect(10 + slot % 8 * 120, 10 + slot / 8 * 60, 110, 50);
        slot++;
        return e;
    }

    /// <summary>
    /// A smart object's prefab, seeded into SmartObjectLoader's private cache: the prefabs are not in the
    /// repository, so the test builds the element tree the FSMs read, under an inactive holder kept across loads.
    /// </summary>
    internal static iGUIContainer Prefab(string name)
    {
        // Made on first use only; later calls just add more children under it.
        if (prefabs == null)
        {
            prefabs = new GameObject("TitlePrefabs");
            // Inactive, so each prefab tree parented to it stays inactive in the hierarchy.
            prefabs.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefabs);
        }
        GameObject go = new GameObject(name);
        go.transform.parent = prefabs.transform;
        // The GameObject is stored under its name in the loader's private static dictionary, which
        // replaces any entry of that name. The container is returned so the caller can add leaves
        // to it.
        iGUIContainer c = go.AddComponent<iGUIContainer>();
        ((System.Collections.Generic.Dictionary<string, GameObject>)typeof(SmartObjectLoader)
            .GetField("smartObjects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .GetValue(null))[name] = go;
        return c;
    }

    /// <summary>
    /// The popup's title and content labels are what PopupText reads, and its OK and Cancel buttons
    /// are what the popup tests click.
    /// </summary>
    internal static void SeedPopup()
    {
        iGUIContainer p = Prefab("iGUIPopup");
        Leaf<iGUILabel>(p, "lbl_Title");
        Leaf<iGUILabel>(p, "lbl_Content");
        Leaf<LgiGUICustomElement>(p, "btn_OkButton");
        Leaf<LgiGUICustomElement>(p, "btn_CancelButton");
    }

    /// <summary>
    /// Loads TitleScreen through the game with the scene's iGUI tree, the environment objects BaEnvironmentFsm
    /// finds and the smart objects, the main-menu tutorial done, and runs frames until BaMainMenuFsm is made.
    /// </summary>
    internal static void OpenTitle(bool choseAvatar, bool firstPlay)
    {
        // The record is written between Start and Stop, before the scene loads, so the FSMs it
        // starts read these values. Passing false for choseAvatar leads to the welcome screen, as
        // the avatar test shows.
        GameHarness.Boot();
        BaDataPlayer.Start("Guest");
        BaDataPlayer.ChoseAvatar = choseAvatar;
        LgParamsArray steps = new LgParamsArray();
        // Marks steps 1 to 3 true and saves them under "Tutorial:MainMenu", so the main-menu
        // tutorial counts as done.
        for (int i = 1; i <= 3; i++)
        {
            steps.SetParamBool("Step:MenuTutorialString:" + i, true);
        }
        BaDataPlayer.SetString("Tutorial:MainMenu", steps.Serialize());
        BaDataPlayer.Stop();
        // Stored as 1 or 0. The share-prompt test is the one that passes false.
        PlayerPrefs.SetInt("FirstPlay", firstPlay ? 1 : 0);

        // Taken before the load so the final wait can tell a newly made instance from one an
        // earlier test left; it is null if there is none.
        BaMainMenuFsm before = BaMainMenuFsm.onlyInstance;
        // The environment is built after the load, so its objects belong to the new scene and go
        // away on the next load, unlike the prefab holder.
        iGUIRoot root = GameHarness.LoadScene("TitleScreen");
        BuildEnvironment();
        // Restart the grid so the scene's elements begin at cell 0.
        slot = 0;
        Leaf<iGUIButton>(root, "DebugMenu");
        // Containers are added with Add, not Leaf, so they take no grid cell; only leaves are
        // given positions.
        LgiGUICustomContainer bar = GameHarness.Add<LgiGUICustomContainer>(root, "TitleBar");
        foreach (string n in new[] { "img_PlayerPortrait", "img_TitleImage", "img_FeedbackButton", "img_OptionsButton", "img_CurrentScreen" })
        {
            Leaf<iGUIImage>(bar, n);
        }
        foreach (string n in new[] { "lbl_Stone", "lbl_Gold", "lbl_Diamond", "lbl_PlayerLevel", "lbl_PlayerName" })
        {
            Leaf<iGUILabel>(bar, n);
        }
        Leaf<iGUIProgressBar>(bar, "prb_PlayerLevelProgress");
        iGUIContainer title = GameHarness.Add<iGUIContainer>(root, "TitleScreen");
        foreach (string n in new[] { "Play", "Store", "Quests" })
        {
            Leaf<LgiGUICustomElement>(title, n);
        }
        GameHarness.Add<LgiGUICustomContainer>(root, "iGUIPanelMenuMainChromeBottom");
        foreach (string n in new[] { "ctn_Currency", "ctn_CurrentScreen", "ctn_UtilityButtons" })
        {
            GameHarness.Add<iGUIContainer>(root, n);
        }
        // The slide panel sits inside ctn_News. The news test expects exactly one item in it, and
        // that item to hold the news prefab's leaves.
        GameHarness.Add<iGUISlidePanel>(GameHarness.Add<iGUIContainer>(root, "ctn_News"), "sld_News");
        iGUIContainer welcome = GameHarness.Add<iGUIContainer>(root, "WelcomeScreen");
        foreach (string n in new[] { "lbl_Title", "lbl_Subtitle", "lbl_Content" })
        {
            Leaf<iGUILabel>(welcome, n);
        }
        Leaf<LgiGUICustomElement>(welcome, "btn_FemKnight");
        Leaf<LgiGUICustomElement>(welcome, "btn_MaleKnight");
        iGUIContainer options = GameHarness.Add<iGUIContainer>(root, "OptionsScreen");
        foreach (string n in new[] { "OptResetIcon", "OptionsBack", "OptMoreGames", "OptShare", "OptFacebook" })
        {
            Leaf<LgiGUICustomElement>(options, n);
        }
        Leaf<iGUICheckboxGroup>(options, "ChkBxMuteMusic");
        Leaf<iGUICheckboxGroup>(options, "ChkBxMuteSoundFX");
        iGUIContainer loyalty = GameHarness.Add<iGUIContainer>(root, "LoyaltyScreen");
        // Left empty here. TodaysRedeem reads its items and looks for a btn_Redeem in each one.
        GameHarness.Add<iGUIContainer>(loyalty, "PrizeContainer");
        Leaf<iGUILabel>(loyalty, "lbl_RewardText");

        iGUIContainer news = Prefab("NewsSO");
        Leaf<iGUILabel>(news, "lbl_Content");
        Leaf<iGUILabel>(news, "lbl_Date");
        Leaf<LgiGUICustomElement>(news, "btn_More");
        iGUIContainer prize = Prefab("LoyaltyPrize");
        Leaf<iGUILabel>(prize, "lbl_Day");
        Leaf<iGUILabel>(prize, "lbl_Prize");
        Leaf<iGUIImage>(prize, "img_Prize");
        // Lock, check mark and redeem start disabled. TodaysRedeem takes only the one item whose
        // redeem button is enabled, so a button counts only once something enables it.
        Leaf<iGUIImage>(prize, "img_Lock").enabled = false;
        Leaf<iGUIImage>(prize, "img_CheckMark").enabled = false;
        Leaf<LgiGUICustomElement>(prize, "btn_Redeem").enabled = false;
        // The popup is seeded last; its leaves keep the grid numbering going after the news and
        // prize prefabs.
        SeedPopup();

        // Waits up to 60 frames and fails the test if no new BaMainMenuFsm appears.
        Assert.True(GameHarness.RunUntil(() => BaMainMenuFsm.onlyInstance != before, 60));
    }

    /// <summary>
    /// Creates plain named GameObjects. The first name in each rig is a root with an Animation, the
    /// remaining names are its children with Animations, the clouds have no components, and the
    /// water has a MeshRenderer.
    /// </summary>
    static void BuildEnvironment()
    {
        GameObject environment = new GameObject("Environment");
        new GameObject("MaxExtents").transform.parent = environment.transform;
        string[][] rigs =
        {
            new[] { "MainFlagLeftRootBone_01", "Bone02", "Bone03", "Bone04", "Bone05" },
            new[] { "MainFlagRightRootBone_01", "Bone06", "Bone07", "Bone08", "Bone09" },
            new[] { "Upgrade4FlagLeftRootBone_01", "Bone10", "Bone11", "Bone12", "Bone13" },
            new[] { "Upgrade4FlagRightRootBone_01", "Bone16", "Bone17", "Bone18", "Bone19" },
            new[] { "Tree1RootBone_0", "Bone22", "Bone23" },
            new[] { "Tree2RootBone_0", "Bone26", "Bone27" },
            new[] { "Tree3RootBone_0", "Bone14", "Bone15" },
            new[] { "Tree3RootBone_01", "Bone28", "Bone29" },
        };
        foreach (string[] rig in rigs)
        {
            GameObject top = new GameObject(rig[0]);
            top.AddComponent<Animation>();
            // Flag rigs have four bones under the root and tree rigs two.
            foreach (string bone in rig.Skip(1))
            {
                GameObject b = new GameObject(bone);
                b.AddComponent<Animation>();
                b.transform.parent = top.transform;
            }
        }
        foreach (string n in new[] { "Cloud_0", "Cloud_01", "Cloud_02" })
        {
            new GameObject(n);
        }
        new GameObject("water2_20").AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// Looks up by name alone. Popup labels share names with welcome-screen labels, which is why
    /// PopupText searches under the popup clone instead.
    /// </summary>
    internal static T Get<T>(string name) where T : iGUIElement
    {
        return LgiGUIManager.GetElement<T>(name);
    }

    /// <summary>
    /// The text of a label of the system popup while it shows, else null.
    /// </summary>
    internal static string PopupText(string label)
    {
        // The clone carries Unity's "(Clone)" suffix on the name seeded by SeedPopup. A popup that
        // exists but is disabled also yields null.
        iGUIElement popup = LgiGUIManager.TryGetElement<iGUIElement>("iGUIPopup(Clone)", LgiGUIManager.GetRoot());
        return popup != null && popup.enabled ? LgiGUIManager.GetElement<iGUILabel>(label, popup).label.text : null;
    }

    /// <summary>
    /// The redeem button of the loyalty screen's slot for today, or null.
    /// </summary>
    internal static LgiGUICustomElement TodaysRedeem()
    {
        // SingleOrDefault gives null when no redeem button is enabled and throws when more than
        // one is.
        return Get<iGUIContainer>("PrizeContainer").items
            .Select(p => LgiGUIManager.GetElement<LgiGUICustomElement>("btn_Redeem", p)).SingleOrDefault(b => b.enabled);
    }

    /// <summary>
    /// Counts every received event whose text contains the name anywhere, not only an exact name
    /// match.
    /// </summary>
    static int Tracked(string gameEvent)
    {
        return GameHarness.Server.Events.Count(e => e.Contains(gameEvent));
    }

    /// <summary>
    /// Whether the stand-in server receives one more of the event, waiting for the POST between frames.
    /// </summary>
    static bool AwaitTracked(string gameEvent, int before)
    {
        // Up to 500 frames with a 2 ms sleep each, so at least about a second of real time. The
        // caller captures `before` ahead of the action being tracked.
        return GameHarness.RunUntil(() => { System.Threading.Thread.Sleep(2); return Tracked(gameEvent) > before; }, 500);
    }

    /// <summary>
    /// Counts the mail composers and web pages the Etcetera stand-in reports as closed.
    /// </summary>
    class EtceteraWatch : LgObject, ILgEtceteraListener
    {
        /// <summary>
        /// Plain counters, read by the tests after the waits.
        /// </summary>
        public int mails, pages;

        public EtceteraWatch() : base("EtceteraWatch")
        {
            // Registered at construction, so a watch has to be made before the click whose close
            // it should count, as every test here does.
            LgEtceteraWrapper.onlyInstance.AddListener(this);
        }

        public void ReturnedFromWeb() { pages++; }
        public void RatingComplete() { }
        public void MailComposerComplete() { mails++; }
        public void SMSComposerComplete() { }
    }

    /// <summary>
    /// Avatar already chosen and first play set. The wait fails the test if the title state doesn't
    /// come within 60 frames.
    /// </summary>
    static void OpenTitleState()
    {
        OpenTitle(true, true);
        Assert.True(GameHarness.RunUntil(BaMainMenuFsm.isTitleState, 60));
        // The finished tutorial steps end a frame apart, each hiding any popup as it exits.
        GameHarness.Frames(5);
    }

    [Fact]
    public void TitleHubShowsTheTitleAndPlayStartsTheNextStage()
    {
        OpenTitleState();
        Assert.True(Get<iGUIContainer>("TitleScreen").enabled);
        Assert.True(Get<iGUIImage>("img_OptionsButton").enabled);
        Assert.False(Get<iGUIContainer>("ctn_Currency").enabled);
        Assert.False(Get<iGUIButton>("DebugMenu").enabled);
        // Read before the click so the check below can expect exactly one more play.
        int plays = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("PlayCount", 0);

        GameHarness.Click(Get<LgiGUICustomElement>("Play"));

        // Checked straight after the click, with no frames run by the test in between.
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        Assert.Equal(plays + 1, BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("PlayCount", 0));
    }

    [Fact]
    public void NewsPanelShowsEachMotdItemAndItsButtonOpensTheLink()
    {
        OpenTitleState();
        // Single twice: the panel must hold exactly one item, and that item exactly one child, or
        // the test fails here.
        iGUIElement news = Get<iGUISlidePanel>("sld_News").items.Single().items.Single();
        Assert.Equal("Welcome to Besieged!", LgiGUIManager.GetElement<iGUILabel>("lbl_Content", news).label.text);
        Assert.Equal("04/27/2012", LgiGUIManager.GetElement<iGUILabel>("lbl_Date", news).label.text);
        LgiGUICustomElement more = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_More", news);
        Assert.Equal("http://www.gamestudio.example/", more.userData);
        // Made before the click so the page it opens is counted.
        EtceteraWatch watch = new EtceteraWatch();

        GameHarness.Click(more);

        Assert.True(GameHarness.RunUntil(() => watch.pages == 1, 10));
    }

    [Fact]
    public void OptionsMuteMusicSavesTheFlagAndMutesTheMusicChannels()
    {
        // The saved flag is cleared before the scene loads, so the checkbox starts unchecked.
        GameHarness.Boot();
        BaDataPlayer.Start("Guest");
        BaDataPlayer.MusicMuted = false;
        BaDataPlayer.Stop();
        OpenTitleState();
        GameHarness.Click(Get<iGUIImage>("img_OptionsButton"));
        iGUICheckboxGroup music = Get<iGUICheckboxGroup>("ChkBxMuteMusic");
        Assert.True(GameHarness.RunUntil(() => music.values.Count == 1, 10));
        Assert.False(music.values[0]);
        Assert.False(Get<iGUIContainer>("ctn_Currency").enabled);

        GameHarness.Click(music, 0.5f, 0.75f);

        // The flag is read, then set back to false before the assertion, so the record is unmuted
        // for later tests even if the check fails.
        BaDataPlayer.Start("Guest");
        bool muted = BaDataPlayer.MusicMuted;
        BaDataPlayer.MusicMuted = false;
        BaDataPlayer.Stop();
        Assert.True(muted);
        Assert.True(GameObject.Find("MusicChannel1").GetComponent<AudioSource>().mute);
        GameHarness.Click(Get<LgiGUICustomElement>("OptionsBack"));
        Assert.True(GameHarness.RunUntil(BaMainMenuFsm.isTitleState, 10));
        Assert.False(Get<iGUIContainer>("OptionsScreen").enabled);
        // Unmutes the music channels, but only when all checks above have passed.
        LgAudioManager.MuteMusic(false);
    }

    [Fact]
    public void OptionsFacebookLinkOpensThePageAndReportsTheReturn()
    {
        OpenTitleState();
        EtceteraWatch watch = new EtceteraWatch();
        GameHarness.Click(Get<iGUIImage>("img_OptionsButton"));
        Assert.True(GameHarness.RunUntil(() => Get<iGUIContainer>("OptionsScreen").enabled, 10));

        GameHarness.Click(Get<LgiGUICustomElement>("OptFacebook"));

        // The page is checked at once after the click; the return is counted by the watch within
        // 10 frames.
        Assert.Equal("http://www.facebook.com/pages/Example-Studio/100000000000000", EtceteraAndroid.page);
        Assert.True(GameHarness.RunUntil(() => watch.pages == 1, 10));
    }

    [Fact]
    public void WelcomeScreenSavesTheChosenAvatarAndGoesOnToTheTitle()
    {
        GameHarness.Boot();
        // The count is taken before OpenTitle so only a selection made in this test raises it.
        int tracked = Tracked("SelectedFemaleIcon");
        OpenTitle(false, true);
        // The welcome title's text is the sign that the welcome screen is up.
        Assert.True(GameHarness.RunUntil(() => Get<iGUILabel>("lbl_Title").label.text == "WELCOME TO BESIEGED!", 10));
        Assert.False(Get<LgiGUICustomContainer>("TitleBar").enabled);

        GameHarness.Click(Get<LgiGUICustomElement>("btn_FemKnight"));

        Assert.True(GameHarness.RunUntil(BaMainMenuFsm.isTitleState, 10));
        BaDataPlayer.Start("Guest");
        Assert.Equal("femaleKnight", BaDataPlayer.IconName);
        Assert.True(BaDataPlayer.ChoseAvatar);
        BaDataPlayer.Stop();
        Assert.False(Get<iGUIContainer>("WelcomeScreen").enabled);
        Assert.True(Get<LgiGUICustomContainer>("TitleBar").enabled);
        Assert.True(AwaitTracked("SelectedFemaleIcon", tracked));
    }

    [Fact]
    public void FeedbackPopupOkOpensTheBugMailAndReturnsToTheTitle()
    {
        OpenTitleState();
        EtceteraWatch watch = new EtceteraWatch();
        GameHarness.Click(Get<iGUIImage>("img_FeedbackButton"));
        Assert.True(GameHarness.RunUntil(() => PopupText("lbl_Title") == "Bug Report", 10));

        GameHarness.Click(Get<LgiGUICustomElement>("btn_OkButton"));

        Assert.True(GameHarness.RunUntil(BaMainMenuFsm.isTitleState, 10));
        // The composer shows until the player closes it on a later frame.
        Assert.True(LgEtceteraWrapper.GetApi().IsBusy());
        Assert.True(GameHarness.RunUntil(() => watch.mails == 1, 10));
    }

    [Fact]
    public void SharePromptAfterTheClaimedLoyaltyScreenMailsAFriendOnOk()
    {
        GameHarness.Boot();
        // The player's level is saved here and restored after the checks; the email fields are
        // cleared so the prompt can come up.
        LoyaltyTests.SetLoyalty(0, 2, true);
        BaDataPlayer.Start("Guest");
        int level = BaDataPlayer.Level;
        BaDataPlayer.Level = 6;
        BaDataPlayer.HasEmailedFriend = false;
        BaDataPlayer.LastPromptedToEmailFriend = 0;
        BaDataPlayer.Stop();
        int tracked = Tracked("SentEmailToFriend");
        // Avatar chosen but FirstPlay set to 0.
        OpenTitle(true, false);
        EtceteraWatch watch = new EtceteraWatch();
        Assert.True(GameHarness.RunUntil(() => PopupText("lbl_Title") == "Share Us", 60));
        Assert.Equal(BaGameStrings.GetString("ShareSolicitation:BodyA"), PopupText("lbl_Content"));

        GameHarness.Click(Get<LgiGUICustomElement>("btn_OkButton"));

        Assert.True(GameHarness.RunUntil(BaMainMenuFsm.isTitleState, 10));
        BaDataPlayer.Start("Guest");
        Assert.True(BaDataPlayer.HasEmailedFriend);
        // Stored as today's day of the year.
        Assert.Equal(DateTime.Now.DayOfYear, BaDataPlayer.LastPromptedToEmailFriend);
        BaDataPlayer.Level = level;
        BaDataPlayer.Stop();
        Assert.True(GameHarness.RunUntil(() => watch.mails == 1, 10));
        Assert.True(AwaitTracked("SentEmailToFriend", tracked));
    }

    [Fact]
    public void TitleBarShowsThePlayerAndCountsGoldUpToTheNewTotal()
    {
        GameHarness.Boot();
        BaDataPlayer.Start("Guest");
        int gold = BaDataPlayer.Gold;
        BaDataPlayer.Stop();
        OpenTitleState();
        iGUILabel goldLabel = Get<iGUILabel>("lbl_Gold");
        Assert.Equal(gold.ToString(), goldLabel.label.text);

        // For example, if gold was 500, after 10 frames the label must show something from 501 to
        // 1699, and within 90 more frames exactly 1700.
        BaStaticArgs.UpdateCurrencies(1200, 0, 0);
        BaTitleBarFsm.UpdateTitleBarStats();
        GameHarness.Frames(10);

        int shown = int.Parse(goldLabel.label.text);
        Assert.InRange(shown, gold + 1, gold + 1199);
        Assert.True(GameHarness.RunUntil(() => goldLabel.label.text == (gold + 1200).ToString(), 90));
        iGUIProgressBar progress = Get<iGUIProgressBar>("prb_PlayerLevelProgress");
        BaDataPlayer.Start("Guest");
        Assert.Equal("LEVEL: " + BaDataPlayer.Level, Get<iGUILabel>("lbl_PlayerLevel").label.text);
        // The bar's value is the experience and its max is the requirement for the current level.
        Assert.Equal(BaDataPlayer.Experience, progress.value);
        BaDataPlayer.Stop();
        Assert.Equal(BaExperience.GetCurrentLevelReq(), progress.max);
    }
}
