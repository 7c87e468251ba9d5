// Experience and levels (BaExperience), and the prizes drawn at a stage's end (BaStageRewardList,
// BaFinalReward, BaCollectables, BaPrizeTier).
using System;
using System.Linq;
using Xunit;

public class ProgressionTests : GameTest
{
    [Fact]
    public void ExperienceGainsOneLevelAtATimeKeepingTheSurplusToGive()
    {
        GameHarness.Boot();
        BaDataPlayer.Start("Guest");
        BaDataPlayer.Level = 2;
        BaDataPlayer.Experience = 0;
        // floor(700 * e^(0.1 * 2)) with the game parameters' PlayerLevelXpReqBase and Rate.
        Assert.Equal(854, BaExperience.GetCurrentLevelReq());
        // The record is stopped before the gains and started again afterwards to read what they
        // stored.
        BaDataPlayer.Stop();

        // 853 is one short of the 854 needed, so no level is gained.
        BaExperience.HandleExperienceGain(853f);
        Assert.False(BaExperience.levelUp);
        BaExperience.HandleExperienceGain(3000f);

        Assert.True(BaExperience.levelUp);
        // Only one level is taken: 853 + 3000 - 854 = 2999 is kept to give, though it passes the
        // next level's requirement too.
        Assert.Equal(853f + 3000f - 854f, BaExperience.experienceToGive);
        BaDataPlayer.Start("Guest");
        Assert.Equal(3, BaDataPlayer.Level);
        // Experience restarts at 0 on the new level, and the surplus waits in experienceToGive.
        Assert.Equal(0, BaDataPlayer.Experience);
        BaDataPlayer.Stop();
    }

    [Fact]
    public void EveryStagesRewardsAndTheFinalListAreCollectablesOfTheCatalogue()
    {
        GameHarness.Boot();

        Assert.Equal(26, BaStageRewardList.stageOrder.Length);
        foreach (int[] ids in BaStageRewardList.stageOrder.Select(r => r.GetWinList()).Append(BaFinalReward.GetFinalRewardList()))
        {
            Assert.All(ids, id => Assert.Contains(BaCollectables.collectables, c => c.itemID == id));
        }
    }

    [Fact]
    public void PrizeDrawsWeighCommonOverRareAndAHighScoreKeepsTheRarestDefeatPrize()
    {
        GameHarness.Boot();
        Collectables common = BaCollectables.collectables.First(c => c.rarity == RarityModel.Common);
        Collectables mythic = BaCollectables.collectables.First(c => c.rarity == RarityModel.Mythic);
        int[] pair = { (int)common.itemID, (int)mythic.itemID };

        // Weights 10 and 2: the common one comes five times in six.
        int commons = Enumerable.Range(0, 1200).Count(i => BaCollectables.GetRandomPrizeBasedOnIDs(pair).itemID == common.itemID);
        // 1200 draws at five in six expect 1000 commons.
        Assert.InRange(commons, 900, 1100);
        double lowScore = Enumerable.Range(0, 400).Average(i => BaCollectables.GenerateFinalPrize(0).rarityValue);
        double highScore = Enumerable.Range(0, 400).Average(i => BaCollectables.GenerateFinalPrize(30000).rarityValue);
        Assert.True(highScore < lowScore - 1.0);
        Assert.All(Enumerable.Range(0, 100), i => Assert.Contains((int)BaCollectables.GenerateFinalPrize(30000).itemID, BaFinalReward.GetFinalRewardList()));

        // "No Prize" weighs 40 of 100.
        int none = Enumerable.Range(0, 2000).Count(i => BaPrizeTier.GetRandomPrizeType().GetThisPrize() == PrizeType.NoPrize);
        // 2000 draws at 40 in 100 expect 800.
        Assert.InRange(none, 700, 900);
    }
}
