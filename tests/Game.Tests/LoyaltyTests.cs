/*
 * Tests the daily loyalty reward. The helpers write the saved loyalty record, the building total
 * and the player flags for the "Guest" profile. Each test then either opens the title scene on the
 * loyalty screen or calls BaLoyaltyScreenFsm.CheckLoyalty and ClaimPrize directly. Afterwards it
 * reads back gold, stone and diamonds. Each read or write of BaDataLoyalty and BaDataPlayer sits
 * between Start("Guest") and Stop. Tests that set a nonzero building total reset it to zero at the
 * end.
 */
using System;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using Xunit;

public class LoyaltyTests : GameTest
{
    /// <summary>
    /// Writes the record as if the last visit was daysAgo days before today, stored as a short date
    /// string, together with the given streak and claim flag.
    /// </summary>
    internal static void SetLoyalty(int daysAgo, int streak, bool claimed)
    {
        BaDataLoyalty.Start("Guest");
        BaDataLoyalty.lastVisit = DateTime.Today.AddDays(-daysAgo).ToShortDateString();
        BaDataLoyalty.visitStreak = streak;
        BaDataLoyalty.prizeClaimed = claimed;
        BaDataLoyalty.Stop();
    }

    static void SetBuildingTotal(int total)
    {
        BaPersistentFsm.onlyInstance.EventTrackingParams.SetParamInt("BuildingTotal", total);
    }

    /// <summary>
    /// Returns gold, stone and diamonds in that order, which tests read as indexes 0, 1 and 2.
    /// </summary>
    static int[] Currencies()
    {
        BaDataPlayer.Start("Guest");
        int[] c = { BaDataPlayer.Gold, BaDataPlayer.Stone, BaDataPlayer.Diamonds };
        BaDataPlayer.Stop();
        return c;
    }

    /// <summary>
    /// Opens the title scene on the loyalty screen, with the e-mail prompt already answered, and gives its prize
    /// slots and the gold held before it opened.
    /// </summary>
    static List<iGUIElement> OpenLoyaltyScreen(int daysAgo, int streak, bool claimed, int buildings, out int gold)
    {
        GameHarness.Boot();
        SetLoyalty(daysAgo, streak, claimed);
        SetBuildingTotal(buildings);
        BaDataPlayer.Start("Guest");
        BaDataPlayer.HasEmailedFriend = true;
        BaDataPlayer.Stop();
        // Gold is read before the title opens, so any later payment shows up as the difference.
        gold = Currencies()[0];
        TitleScreenTests.OpenTitle(true, false);
        // The screen counts as ready once today's redeem button can be found.
        Assert.True(GameHarness.RunUntil(() => TitleScreenTests.TodaysRedeem() != null, 60));
        return TitleScreenTests.Get<iGUIContainer>("PrizeContainer").items;
    }

    static T In<T>(iGUIElement slot, string name) where T : iGUIElement
    {
        // The lookup stays inside one slot, because every slot holds elements with the same names.
        return LgiGUIManager.GetElement<T>(name, slot);
    }

    [Fact]
    public void LoyaltyScreenOffersTodaysPrizeAndRedeemPaysItTimesBuildingsPlusOne()
    {
        int gold;
        // The last visit was yesterday with a streak of 2 and the prize claimed. That makes today
        // the third day, in slot 2, with two earlier days before it.
        List<iGUIElement> slots = OpenLoyaltyScreen(1, 2, true, 1, out gold);
        Assert.Equal(5, slots.Count);
        Assert.Equal(DateTime.Today.AddDays(-2).DayOfWeek.ToString(), In<iGUILabel>(slots[0], "lbl_Day").label.text);
        Assert.Equal("Today", In<iGUILabel>(slots[2], "lbl_Day").label.text);
        // The prize shows its base of 90 gold times buildings plus one, here 1 + 1 = 2.
        Assert.Equal("90x2 Gold", In<iGUILabel>(slots[2], "lbl_Prize").label.text);
        Assert.True(In<iGUIImage>(slots[1], "img_CheckMark").enabled);
        Assert.True(In<iGUIImage>(slots[3], "img_Lock").enabled);
        Assert.True(In<LgiGUICustomElement>(slots[2], "btn_Redeem").enabled);
        Assert.Equal("You've earned 90 Gold! Come back tomorrow to earn 150 Gold!", TitleScreenTests.Get<iGUILabel>("lbl_RewardText").label.text);

        // A slot after today brings up "Not Unlocked!" and pays nothing.
        GameHarness.Click(In<iGUIImage>(slots[4], "img_Prize"));
        Assert.True(GameHarness.RunUntil(() => TitleScreenTests.PopupText("lbl_Title") == "Not Unlocked!", 5));
        GameHarness.Click(TitleScreenTests.Get<LgiGUICustomElement>("btn_OkButton"));
        Assert.Equal(gold, Currencies()[0]);
        GameHarness.Click(TitleScreenTests.TodaysRedeem());

        // Redeeming pays 90 × 2 = 180 gold, marks the prize claimed and moves the streak from 2 to
        // 3. The menu then returns to the title state with the loyalty screen hidden.
        Assert.Equal(gold + 180, Currencies()[0]);
        BaDataLoyalty.Start("Guest");
        Assert.True(BaDataLoyalty.prizeClaimed);
        Assert.Equal(3, BaDataLoyalty.visitStreak);
        BaDataLoyalty.Stop();
        Assert.True(GameHarness.RunUntil(BaMainMenuFsm.isTitleState, 10));
        Assert.False(TitleScreenTests.Get<iGUIContainer>("LoyaltyScreen").enabled);
        SetBuildingTotal(0);
    }

    [Theory]
    [InlineData(1, 2, 0, 0)]
    [InlineData(0, 9, 4, 240)]
    public void OnlyTodaysSlotClampedToTheLastPrizeIsRedeemableAndEarlierSlotsPayNothing(int daysAgo, int streak, int slot, int paid)
    {
        int gold;
        // The prize counts as claimed only when the last visit was before today, so the row that
        // visited today still has its prize open.
        iGUIElement clicked = OpenLoyaltyScreen(daysAgo, streak, daysAgo > 0, 0, out gold)[slot];
        Assert.Equal(paid == 0, In<iGUIImage>(clicked, "img_CheckMark").enabled);

        StoreTests.Tap(In<iGUIImage>(clicked, "img_Prize"));
        Assert.Equal(gold + paid, Currencies()[0]);
    }

    [Theory]
    [InlineData(1, 2, false, 3, 120)]
    [InlineData(1, 2, true, 3, 0)]
    [InlineData(3, 9, false, 1, 480)]
    [InlineData(3, 4, true, 1, 0)]
    [InlineData(0, 2, false, 2, 0)]
    public void CheckLoyaltyPaysAMissedPrizeThenExtendsOrRestartsTheStreak(int daysAgo, int streak, bool claimed, int newStreak, int paid)
    {
        GameHarness.Boot();
        SetLoyalty(daysAgo, streak, claimed);
        SetBuildingTotal(1);
        int gold = Currencies()[0];

        BaLoyaltyScreenFsm.CheckLoyalty();

        Assert.Equal(gold + paid, Currencies()[0]);
        BaDataLoyalty.Start("Guest");
        Assert.Equal(newStreak, BaDataLoyalty.visitStreak);
        // The claim flag survives only on a same-day check of a claimed visit, and lastVisit
        // always moves to today.
        Assert.Equal(daysAgo == 0 && claimed, BaDataLoyalty.prizeClaimed);
        Assert.Equal(DateTime.Today.ToShortDateString(), BaDataLoyalty.lastVisit);
        BaDataLoyalty.Stop();
        SetBuildingTotal(0);
    }

    [Fact]
    public void ClaimPrizeScalesGoldAndDiamondsByBuildingsPlusOneAndGivesNoStone()
    {
        GameHarness.Boot();
        SetBuildingTotal(4);
        int[] before = Currencies();

        BaLoyaltyScreenFsm.ClaimPrize(PrizeType.Gold, 10);
        BaLoyaltyScreenFsm.ClaimPrize(PrizeType.Diamonds, 2);
        BaLoyaltyScreenFsm.ClaimPrize(PrizeType.Stone, 5);

        // With 4 buildings the factor is 5, so 10 gold gives 50 and 2 diamonds give 10, while
        // stone stays unchanged.
        Assert.Equal(new[] { before[0] + 50, before[1], before[2] + 10 }, Currencies());
        SetBuildingTotal(0);
    }
}
