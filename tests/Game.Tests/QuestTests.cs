/*
 * Checks quests from the data records up to the quest screen. SetQuest resets one quest record,
 * and NewDailyQuest resets the three daily records, sets the player's best stage to 1, clears the
 * saved daily info and lets Initialize pick a new daily quest. The tests then redeem that quest
 * through a quest screen built element by element, check progress against player level, kill count
 * and collectable counts, and check that the daily pick holds until its info is cleared. Every
 * record is read or written between its Start(id) and Stop(). Helpers called without a class name
 * (Player, Scene, Tap and others) come from GameTest or, through the static import, from
 * StoreTests.
 */
using System.Linq;
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;
using static StoreTests;

public class QuestTests : GameTest
{
    /// <summary>
    /// Each test starts from an unredeemed quest with zero progress, and with RequirementsMet set
    /// as the caller asks.
    /// </summary>
    static void SetQuest(string id, bool requirementsMet)
    {
        BaDataQuests.Start(id);
        BaDataQuests.RequirementsMet = requirementsMet;
        BaDataQuests.Redeemed = false;
        BaDataQuests.Progress = 0;
        BaDataQuests.Stop();
    }

    /// <summary>
    /// A new day's daily quest for a player whose best stage is 1, so that only Chatterbox (stage 1) qualifies.
    /// </summary>
    static void NewDailyQuest()
    {
        // The three records are reset before the daily info is cleared, so no earlier redemption
        // or progress affects the pick.
        foreach (string daily in new[] { "600", "601", "602" })
        {
            SetQuest(daily, false);
        }
        Player(() => BaDataPlayer.HighestLevelStageCompleted = 1);
        // Clearing first is what makes Initialize pick again; the last test shows that Initialize
        // alone keeps the quest already chosen.
        BaDataQuests.ClearDailyQuestInfo();
        BaDataQuests.Initialize();
    }

    [Fact]
    public void RedeemingTheDailyQuestPaysItsXpAndGoldThenTheStatsTabListsTheStats()
    {
        GameHarness.Boot();
        NewDailyQuest();
        BaDataQuests.DailyQuestArray.SetParamBool("WallPostCreated", true);
        BaDataQuests.SaveDailyQuestInfo();
        Player(() => { BaDataPlayer.Level = 1; BaDataPlayer.Experience = 0; });
        // The purse starts at 10 gold; after redeeming, the test expects 110, so the quest pays
        // 100 gold along with its 50 XP.
        SetPlayer(10, 0, 0);
        GameInfo(() => BaDataGameInfo.Score = 1234);
        // This count is passed to Tracked at the end, where the QuestRedeemed event is looked for.
        int events = GameHarness.Server.Events.Count;

        BaStaticArgs.EntryMenu = BaStaticArgs.MENU.TitleScreen;
        // Each group is "Type:name,name" and groups are split by semicolons; these are the
        // elements the quest screen looks up by name.
        Scene("QuestScreen", "Button:DebugMenu;LgiGUICustomElement:btn_right;CheckboxGroup:chk_TabButtons;Container:ctn_Stats;" +
            "LgiGUICustomContainer:pnl_Quests,pnl_Rewards,pnl_Stats,pnl_loot;Label:StatsLabel,lootLabel;ListBox:QuestView,StatsView,lootView,SocialView");
        iGUICheckboxGroup tabs = E<iGUICheckboxGroup>("chk_TabButtons");
        // Option order sets the indexes used below: 0 Quests, 1 Social, 2 Stats.
        new[] { "Quests", "Social", "Stats" }.ToList().ForEach(tab => tabs.addOption(new GUIContent(tab)));
        // This template gives each quest row its labels, bar and redeem button; the Chatterbox row
        // is looked up below by its container name.
        SmartObject("Quest", "LgiGUICustomContainer:si_daily,si_enabled;Label:QuestDescription,QuestName,lbl_XP,lbl_Diamond,lbl_Gold,lbl_Stone," +
            "lbl_ProgressText;Image:QuestImage;ProgressBar:pgb_ProgressBar;LgiGUICustomElement:btn_RedeemButton");
        // Two frames let the screen's FSM reach its idle state and list the quests.
        GameHarness.Frames(2);
        BaQuestScreenFsm quests = BaQuestScreenFsm.onlyInstance;
        Assert.True(InState(quests, "QuestIdleState"));
        iGUIContainer chatterbox = E<iGUIContainer>("Chatterbox");
        Assert.Equal("50 XP", Text("lbl_XP", chatterbox));
        Assert.Equal("100%", Text("lbl_ProgressText", chatterbox));
        Tap("btn_RedeemButton", chatterbox);

        BaDataQuests.Start("602");
        bool redeemed = BaDataQuests.Redeemed;
        BaDataQuests.Stop();
        Assert.True(redeemed);
        Assert.Equal(new[] { 110, 0, 0 }, Currencies());
        int xp = 0;
        Player(() => xp = BaDataPlayer.Experience);
        Assert.Equal(50, xp);
        Assert.True(InState(quests, "QuestIdleState"));
        // A redeemed quest's row is removed from the list.
        Assert.Null(LgiGUIManager.TryGetElement<iGUIContainer>("Chatterbox", Root()));
        Assert.True(Tracked(events, "QuestRedeemed", "Chatterbox"));

        tabs.selectOption(2);
        // The callback is invoked by hand after each selectOption, which is how the state change
        // is triggered here.
        tabs.valueChangeCallback(tabs);
        Assert.True(InState(quests, "StatsState"));
        iGUIListBox stats = E<iGUIListBox>("StatsView");
        // Nine stat rows; the first pairs the score label with the 1234 stored in the game info.
        Assert.Equal(9, stats.items.Count);
        Assert.Equal(new[] { BaGameStrings.GetString("StatsScore"), "1234" }, stats.items[0].items.Select(l => l.label.text));
        Assert.False(E<LgiGUICustomContainer>("pnl_Quests").enabled);
        // Choosing Social does not keep it selected: three frames later the Stats tab is still
        // chosen and a dialog with the quests-update title shows.
        tabs.selectOption(1);
        tabs.valueChangeCallback(tabs);
        GameHarness.Frames(3);
        Assert.Equal(2, tabs.selectedIndex);
        Assert.Equal(BaGameStrings.GetString("QuestsDialogUpdate:Title"), Text("lbl_Title"));
    }

    [Fact]
    public void QuestProgressIsTheMeanOfItsTargetsOnceItsLevelIsReached()
    {
        GameHarness.Boot();
        SetQuest("604", false);
        SetQuest("610", false);
        // At level 1, quest 604 counts as met and 610 does not; 610 needs level 2, as the next
        // step shows.
        Player(() => { BaDataPlayer.Level = 1; BaDataPlayer.KillCount = 20; });
        foreach (string collectable in new[] { "884", "848" })
        {
            BaDataCollectables.Start(collectable);
            BaDataCollectables.Count = collectable == "884" ? 3 : 0;
            BaDataCollectables.Stop();
        }

        // Re-evaluates every quest's RequirementsMet and Progress from the player and collectable
        // records set above.
        BaDataQuests.UpdateQuestRequirements();
        double progress;
        Assert.True(Met("604", out progress));
        Assert.Equal(0.4, progress, 6);
        Assert.False(Met("610", out progress));

        Player(() => BaDataPlayer.Level = 2);
        BaDataQuests.UpdateQuestRequirements();
        // A target that is exceeded counts beyond 1, so the mean can pass 1, as the 1.5 below
        // shows.
        Assert.True(Met("610", out progress));
        // Collectables 884 (3 of 1) and 848 (0 of 1): (3 + 0) / 2.
        Assert.Equal(1.5, progress, 6);
    }

    /// <summary>
    /// Opens the quest's record, copies RequirementsMet and Progress, and closes it again.
    /// </summary>
    static bool Met(string id, out double progress)
    {
        BaDataQuests.Start(id);
        bool met = BaDataQuests.RequirementsMet;
        progress = BaDataQuests.Progress;
        BaDataQuests.Stop();
        return met;
    }

    [Fact]
    public void TheDailyQuestIsPickedOnceADayFromTheQuestsTheStageUnlocks()
    {
        GameHarness.Boot();
        NewDailyQuest();
        // With best stage 1 the pick is 602, which pays 50 XP.
        Assert.Equal("602", BaDataQuests.DailyQuestArray.GetParam("DailyQuestName", ""));
        Assert.Equal(50, BaDataQuests.DailyQuestArray.GetParamInt("XpValue", 0));
        BaDataQuests.DailyQuestArray.SetParamBool("WallPostCreated", true);
        BaDataQuests.SaveDailyQuestInfo();

        // Raising the best stage and calling Initialize without clearing keeps 602: the pick is
        // made once and then held.
        Player(() => BaDataPlayer.HighestLevelStageCompleted = 10);
        BaDataQuests.Initialize();
        Assert.Equal("602", BaDataQuests.DailyQuestArray.GetParam("DailyQuestName", ""));
        BaDataQuests.Start("602");
        bool active = BaDataQuests.Active;
        // Start, update, read and Stop have to come in this order, since Progress is read from the
        // open record.
        BaDataQuests.UpdateDailyQuestProgress();
        double progress = BaDataQuests.Progress;
        BaDataQuests.Stop();
        Assert.True(active);
        Assert.Equal(1.0, progress);
    }
}
