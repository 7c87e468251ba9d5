/*
 * Checks what a finished run pays out on the stage summary, level-up and reward scenes, using
 * StoreTests' helpers imported statically. SetRun puts the stage, session gold, level and
 * currencies in a known state. OpenSummary sets the victory flag, loads the scene with the panels
 * and named 3D objects the summary FSM looks up, and waits for its victory or defeat state. Prizes
 * sums the collectable counts so a test can compare them before and after.
 */
using System.Linq;
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;
using static StoreTests;

public class SummaryTests : GameTest
{
    static void SetRun(int stage, int sessionGold, int level)
    {
        GameInfo(() => { BaDataGameInfo.Stage = stage; BaDataGameInfo.GoldAwardedAtSessionEnd = sessionGold; });
        // HighestLevelStageCompleted starts at 2, so a stage-3 victory visibly raises it to 3.
        // Experience starts at 0 so the summary's award is the whole balance.
        Player(() => { BaDataPlayer.Level = level; BaDataPlayer.Experience = 0; BaDataPlayer.HighestLevelStageCompleted = 2; });
        SetPlayer(0, 0, 0);
        BaExperience.experienceToGive = 0;
    }

    static int[] StageAndSessionGold()
    {
        int[] result = null;
        GameInfo(() => result = new[] { BaDataGameInfo.Stage, BaDataGameInfo.GoldAwardedAtSessionEnd });
        return result;
    }

    static int Prizes()
    {
        int prizes = 0;
        // The counts are summed over every collectable, so one prize of any kind shows as a rise
        // of one.
        for (int i = 0; i < BaDataCollectables.GetObjectCount(); i++)
        {
            BaDataCollectables.Start(i);
            prizes += BaDataCollectables.Count;
            BaDataCollectables.Stop();
        }
        return prizes;
    }

    /// <summary>
    /// The experience after the summary, against its stage XP: ceil(XpPerStageCompleteBase * e^(rate * (stage - 1)) / 2).
    /// </summary>
    static void AssertStageXp(int stage)
    {
        int xp = 0;
        Player(() => xp = BaDataPlayer.Experience);
        Assert.Equal(Mathf.CeilToInt(BaLandevoGameParameters.Get<int>("XpPerStageCompleteBase") *
            Mathf.Pow(Mathf.Exp(1), BaLandevoGameParameters.Get<float>("XpPerStageCompleteRate") * (stage - 1)) * 0.5f), xp);
    }

    static string[] Buttons()
    {
        // The labels come back in left-then-right order.
        return new[] { "btn_left", "btn_right" }.Select(b => Text(b)).ToArray();
    }

    /// <summary>
    /// The stage summary scene (its 3D objects and panels) after a victory or a defeat.
    /// </summary>
    static BaStageSummaryFsm OpenSummary(bool victory)
    {
        BaStaticArgs.Victory = victory;
        Scene("StageSummary", "Container:BottomPanel,VictoryPanel,DefeatPanel;Button:DebugMenu;LgiGUICustomElement:btn_left,btn_right");
        string labels = "_Title,_XPEarned,_TotalScore,_AccuracySummary,_TimeSummary,_GoldEarned,_HealthSummary,_EnemyCountSummary";
        // Each name is doubled with a "Label" suffix, so "_Title" gives lbl_Title and
        // lbl_TitleLabel, making 16 labels per panel.
        labels = string.Join(",", labels.Split(',').SelectMany(l => new[] { "lbl" + l, "lbl" + l + "Label" }));
        Build(E<iGUIContainer>("VictoryPanel"), "Container:ctn_Page;Label:" + labels);
        Build(E<iGUIContainer>("DefeatPanel"), "Container:ctn_Page;Label:" + labels);
        GameObject rainbow = new GameObject("rainbow");
        rainbow.AddComponent<MeshRenderer>();
        // The rainbow renderer sits under RainbowAnchor. The other objects are created at the
        // scene's top level, named as the summary looks them up.
        rainbow.transform.parent = new GameObject("RainbowAnchor").transform;
        new GameObject("item").AddComponent<MeshRenderer>();
        new GameObject("Coin Particles").AddComponent<ParticleEmitter>();
        new GameObject("Dust Particles").AddComponent<ParticleEmitter>();
        foreach (string animated in new[] { "dummy_chest_moveAll", "dummy_scroll_rotAll", "background_rainbow" })
        {
            new GameObject(animated).AddComponent<Animation>();
        }
        GameHarness.Frames(2);
        Assert.True(InState(BaStageSummaryFsm.onlyInstance, victory ? "VictoryState" : "DefeatState"));
        return BaStageSummaryFsm.onlyInstance;
    }

    [Fact]
    public void VictoryPaysXpAndHalfTheStageGoldAwardsAPrizeAndMovesToTheNextStage()
    {
        GameHarness.Boot();
        SetRun(3, 10, 3);
        int prizes = Prizes();

        OpenSummary(true);
        AssertStageXp(3);
        int gold = Currencies()[0];
        int half = BaStaticArgs.CalculateGoldForStage(3) / 2;
        // A victory pays half the stage gold, within 80% to 120%.
        Assert.InRange(gold, (int)(half * 0.8f), (int)(half * 1.2f));
        Assert.Equal(gold.ToString(), Text("lbl_GoldEarned", E<iGUIContainer>("VictoryPanel")));
        // The stage moves from 3 to 4, and the session gold grows from 10 by the gold just paid.
        Assert.Equal(new[] { 4, 10 + gold }, StageAndSessionGold());
        int highest = 0;
        Player(() => highest = BaDataPlayer.HighestLevelStageCompleted);
        Assert.Equal(3, highest);
        Assert.Equal(prizes + 1, Prizes());
        Assert.Equal(new[] { "Store", "Next Stage" }, Buttons());

        Tap("btn_left");
        Assert.Equal("StoreScreen", Application.loadedLevelName);
    }

    [Fact]
    public void DefeatPaysTheStageGoldWithTheSessionsGoldAndSendsTheRunBackToStageOne()
    {
        GameHarness.Boot();
        SetRun(5, 40, 3);
        int prizes = Prizes();
        // The event count is taken before the defeat so Tracked only sees events sent after it.
        int events = GameHarness.Server.Events.Count;

        OpenSummary(false);
        AssertStageXp(5);
        int gold = Currencies()[0];
        int stageGold = BaStaticArgs.CalculateGoldForStage(5);
        // A defeat pays the full stage gold within 80% to 120%, plus the 40 session gold. The
        // stage then resets to 1 and the session gold to 0.
        Assert.InRange(gold, (int)(stageGold * 0.8f) + 40, (int)(stageGold * 1.2f) + 40);
        Assert.Equal(gold.ToString(), Text("lbl_GoldEarned", E<iGUIContainer>("DefeatPanel")));
        Assert.Equal(new[] { 1, 0 }, StageAndSessionGold());
        Assert.Equal(prizes + 1, Prizes());
        Assert.Equal(new[] { "Share", "Quests" }, Buttons());
        Assert.True(Tracked(events, "DiedAtStage", "\"StageNumber\":5"));
    }

    [Fact]
    public void SharingTheScoreEndsWithoutAPostAndStillGivesADiamond()
    {
        GameHarness.Boot();
        SetRun(2, 0, 3);
        BaStageSummaryFsm summary = OpenSummary(false);

        // On a defeat the left button is Share, so this tap opens the post-score dialog.
        Tap("btn_left");
        Assert.True(InState(summary, "ShareScoreState"));
        Assert.Equal("Post Score", Text("lbl_Title", E<iGUIElement>("btn_OkButton").container));
        Tap("btn_OkButton");

        Assert.True(InState(summary, "DefeatState"));
        GameHarness.Frames(10);
        Assert.True(LgSocialNetworking.GetApi().IsAvailable());
        Assert.False(LgSocialNetworking.GetApi().IsBusy());
        // The diamond is given even though nothing is posted, and the Share button is then
        // disabled.
        Assert.Equal(1, Currencies()[2]);
        Assert.False(E<iGUIElement>("btn_left").enabled);
    }

    [Fact]
    public void StageGoldGrowsByTheRatePerStage()
    {
        GameHarness.Boot();
        // GoldPerStageBase 120, GoldPerStageRate .1: ceil(120 * e^(0.1 * (stage - 1))).
        Assert.Equal(new[] { 120, 133, 296 }, new[] { 1, 2, 10 }.Select(BaStaticArgs.CalculateGoldForStage));
    }

    [Fact]
    public void LevelUpScreenGivesItsStoneAndLevelsUpAgainOnPendingExperienceKeepingTheSurplus()
    {
        GameHarness.Boot();
        SetRun(1, 0, 3);
        // The pending experience is the current level's requirement plus 5, enough for one level
        // with 5 left over.
        Player(() => BaExperience.experienceToGive = BaExperience.GetCurrentLevelReq() + 5);

        Scene("LevelUpScreen", "Container:ctn_Bottom;Button:DebugMenu;Label:lbl_LevelUp,lbl_RewardText;Image:img_Reward");
        Build(E<iGUIContainer>("ctn_Bottom"), "LgiGUICustomElement:btn_left,btn_right");
        Assert.True(WaitFor(() => Text("lbl_RewardText").Length > 0));
        // Levelling up from 3 pays 1 stone.
        Assert.Equal(1, Currencies()[1]);
        Assert.Equal(BaGameStrings.GetString("LvlUp:Content", "1", BaGameStrings.GetString("CurrencyLabel:Stone")), Text("lbl_RewardText"));
        Assert.Equal("LEVEL UP!", Text("btn_right"));
        Assert.False(E<iGUIElement>("btn_left").enabled);
        // LEVEL UP! reloads the same scene for the pending experience, raising the level to 4 and
        // keeping the 5 surplus.
        Tap("btn_right");
        Assert.Equal("LevelUpScreen", Application.loadedLevelName);
        int level = 0;
        Player(() => level = BaDataPlayer.Level);
        Assert.Equal(4, level);
        Assert.Equal(5f, BaExperience.experienceToGive);
    }

    [Fact]
    public void RewardScreenContinuesToTheQuests()
    {
        GameHarness.Boot();
        Scene("RewardScreen", "LgiGUICustomElement:btn_Continue");
        GameHarness.Frames(3);
        Tap("btn_Continue");
        Assert.Equal("QuestScreen", Application.loadedLevelName);
    }
}
