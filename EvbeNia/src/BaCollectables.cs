using System;
using System.Collections.Generic;
using EvbeNia;

using Item = EvbeNia.ExternalIntegration.LandevoResources.Item;

/// <summary>
/// The collectables catalogue and the draws of the prize won at the end of a stage. Built once the
/// catalogue trees are loaded.
/// </summary>
public class BaCollectables
{
	// A defeat prize gets one more draw per 10000 points of the final score, up to four draws.
	private const int SCORE_PER_FINAL_PRIZE_DRAW = 10000;
	private const int MAX_FINAL_PRIZE_DRAWS = 4;

	public static Collectables[] collectables;

	public BaCollectables()
	{
		Item[] items = BaLandevoCollectables.GetCollectables();
		collectables = new Collectables[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			collectables[i] = new Collectables(items[i]);
		}
	}

	/// <summary>
	/// Weighted draw among the listed collectables; each weighs its rarityValue, so a Common (10)
	/// comes five times as often as a Mythic (2).
	/// </summary>
	public static Collectables GetRandomPrizeBasedOnIDs(int[] itemIds)
	{
		List<Collectables> candidates = new List<Collectables>();
		int totalWeight = 0;
		foreach (Collectables collectable in collectables)
		{
			if (Array.IndexOf(itemIds, (int)collectable.itemID) >= 0)
			{
				candidates.Add(collectable);
				totalWeight += collectable.rarityValue;
			}
		}
		LgBaseClass.DebugAssert(candidates.Count > 0, "None of the prize ids is a known collectable!");

		int roll = LgBaseClass.RandomInt(1, totalWeight);
		foreach (Collectables candidate in candidates)
		{
			roll -= candidate.rarityValue;
			if (roll <= 0)
			{
				return candidate;
			}
		}
		return candidates[candidates.Count - 1];
	}

	/// <summary>
	/// The prize for a lost game, drawn from the final reward list. A higher score gives more draws
	/// and the rarest one is kept, so 25000 points keep the best of three.
	/// </summary>
	public static Collectables GenerateFinalPrize(int score)
	{
		int draws = Math.Min(1 + score / SCORE_PER_FINAL_PRIZE_DRAW, MAX_FINAL_PRIZE_DRAWS);
		Collectables prize = GetRandomPrizeBasedOnIDs(BaFinalReward.GetFinalRewardList());
		for (int i = 1; i < draws; i++)
		{
			Collectables draw = GetRandomPrizeBasedOnIDs(BaFinalReward.GetFinalRewardList());
			if (draw.rarityValue < prize.rarityValue)
			{
				prize = draw;
			}
		}
		return prize;
	}
}
