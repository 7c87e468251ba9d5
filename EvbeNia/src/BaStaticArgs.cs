using System;
using UnityEngine;

using EvbeNia;

using Item = EvbeNia.ExternalIntegration.LandevoResources.Item;
using ItemCurrency = EvbeNia.ExternalIntegration.LandevoResources.ItemCurrency;

/// <summary>
/// Game state shared between scenes, the stage scoring and the currency helpers. The score fields
/// describe the stage just played and are filled by DoStageScoring.
/// </summary>
public static class BaStaticArgs {

	public enum MENU {
		TitleScreen,
		StageSummary
	}

	// Max health per enemy type; a basic arrow deals 10.
	public const float PYGMY_HEALTH = 10f;
	public const float ATHLETE_HEALTH = 20f;
	public const float ARCHER_HEALTH = 20f;
	public const float ASSASSIN_HEALTH = 20f;
	public const float HAMMER_HEALTH = 30f;
	public const float MINER_HEALTH = 30f;
	public const float EXPLOSIVE_HEALTH = 30f;
	public const float ENCHANTED_HEALTH = 40f;
	public const float MAGE_HEALTH = 40f;
	public const float SHIELD_HEALTH = 40f;
	public const float KNIGHT_HEALTH = 50f;
	public const float INFERNAL_HEALTH = 60f;
	public const float VIKING_HEALTH = 80f;
	public const float TROLL_HEALTH = 300f;

	/// <summary>
	/// Castle health before any upgrade adds its "CastleHealth" attribute.
	/// </summary>
	private const float CASTLE_BASE_HEALTH = 100f;

	private const int POINTS_PER_KILL = 100;
	private const int POINTS_PER_ACCURACY_PERCENT = 10;
	private const int POINTS_PER_SECOND_UNDER_TIME = 20;
	private const int POINTS_PER_UNDAMAGED_STAGE = 250;
	private const float TIME_BONUS_SECONDS = 60f;

	private const string FB_ID_PREF = "BaFacebookId";
	private const string FB_ACCESS_TOKEN_PREF = "BaFacebookAccessToken";
	private const string FIRST_PLAY_PREF = "FirstPlay";

	public const string EMAIL_BODY = "Please describe the bug: what you were doing, what you expected to happen and what happened instead.\n\n";
	public const string FRIEND_EMAIL = "I've been defending my castle from hordes of bumbling skeletons. It's free to play on Android, give it a try!";

	public static MENU EntryMenu = MENU.TitleScreen;

	/// <summary>
	/// Lets the level leave its waiting state. The loading screen clears it and sets it again from
	/// its start button; it starts set so a level loaded directly plays at once.
	/// </summary>
	public static bool LevelGreenLight = true;
	public static bool Victory = false;
	public static bool Online = false;
	public static bool FirstPurchaseAfterIAP = false;
	public static bool LoyaltyScreenViewed = false;
	public static bool TotalChaosCheat = false;

	public static float CastleHealthCurrentMax = CASTLE_BASE_HEALTH;
	public static int CastleHitsTakenThisStage = 0;

	public static int scoreEnemiesKilledCurrentStage = 0;
	public static int scoreArrowsFiredCurrentStage = 0;
	public static int scoreArrowHitsCurrentStage = 0;
	public static int scoreCurrentStage = 0;
	public static int scoreAccuracyPercentage = 0;
	public static int scoreAccuracyBonus = 0;
	public static int scoreTimeMinutes = 0;
	public static int scoreTimeSeconds = 0;
	public static int scoreTimeBonus = 0;
	public static int scoreHealthSequentialStages = 0;
	public static int scoreHealthBonus = 0;
	public static int scoreFinalAccuracyPercentage = 0;
	public static int scoreFinalTimeMin = 0;
	public static int scoreFinalTimeSec = 0;

	// Totals of the game in progress, for the final scores shown after a defeat.
	private static float gameSeconds = 0f;
	private static int gameArrowsFired = 0;
	private static int gameArrowHits = 0;

	private static bool showTutorial = true;

	/// <summary>
	/// True until the player has completed the tutorial, unless it was switched off for this run.
	/// </summary>
	public static bool ShowTutorial {
		get {
			BaDataPlayer.Start("Guest");
			bool completed = BaDataPlayer.HasCompletedTutorial;
			BaDataPlayer.Stop();
			return showTutorial && !completed;
		}
		set { showTutorial = value; }
	}

	public static bool FireTutorialNotification { get { return ShowTutorial; } }

	public static string CurrentPlayerName { get { return LgSocialNetworking.GetApi().GetUserName(); } }

	/// <summary>
	/// The loading screen streams in the level for the stage saved in BaDataGameInfo.Stage.
	/// </summary>
	public static void StartNextStage() {
		LgCore.LoadLevel("LoadingScreen");
	}

	/// <summary>
	/// Adds the amounts to the player's currencies; negative amounts spend. Gold gained also counts
	/// towards the GoldCollected statistic.
	/// </summary>
	public static void UpdateCurrencies(int gold, int stone, int diamonds) {
		BaDataPlayer.Start("Guest");
		BaDataPlayer.Gold += gold;
		BaDataPlayer.Stone += stone;
		BaDataPlayer.Diamonds += diamonds;
		BaDataPlayer.Stop();

		if (gold > 0) {
			BaDataGameInfo.Start("Guest");
			BaDataGameInfo.GoldCollected += gold;
			BaDataGameInfo.Stop();
		}
	}

	/// <summary>
	/// Charges a catalogue item's costs, matching each currency as BaDataPlayer.CanAffordPurchase
	/// does.
	/// </summary>
	public static void UpdateCurrencies(ItemCurrency[] costs) {
		int gold = 0, stone = 0, diamonds = 0;
		foreach (ItemCurrency c in costs) {
			if (c.AlternateID.Contains("Gold")) {
				gold -= (int)c.Cost;
			}
			else if (c.AlternateID.Contains("Diamond")) {
				diamonds -= (int)c.Cost;
			}
			else if (c.AlternateID.Contains("Stone")) {
				stone -= (int)c.Cost;
			}
		}
		UpdateCurrencies(gold, stone, diamonds);
	}

	/// <summary>
	/// Gold for finishing a stage: GoldPerStageBase grown by GoldPerStageRate per stage, so base 120
	/// and rate .1 give 120 on stage 1 and 133 on stage 2.
	/// </summary>
	public static int CalculateGoldForStage(int stage) {
		return Mathf.CeilToInt(BaLandevoGameParameters.Get<float>("GoldPerStageBase") *
			Mathf.Exp(BaLandevoGameParameters.Get<float>("GoldPerStageRate") * (stage - 1)));
	}

	/// <summary>
	/// Clears the per-stage counters. Stage 1 begins a new game, so the game totals start over too.
	/// </summary>
	public static void InitPerStageData() {
		scoreEnemiesKilledCurrentStage = scoreArrowsFiredCurrentStage = scoreArrowHitsCurrentStage = 0;
		CastleHitsTakenThisStage = 0;

		BaDataGameInfo.Start("Guest");
		if (BaDataGameInfo.Stage == 1) {
			BaDataGameInfo.Score = 0;
			BaDataGameInfo.EnemiesKilledThisGame = 0;
			scoreHealthSequentialStages = 0;
			gameSeconds = 0f;
			gameArrowsFired = gameArrowHits = 0;
		}
		BaDataGameInfo.Stop();
	}

	/// <summary>
	/// Scores the stage: 100 points a kill, and on a victory bonuses for accuracy, for finishing
	/// within a minute and for an undamaged castle (growing with each undamaged stage in a row).
	/// A defeat also fills the final scores of the whole game. The stage score is added to the
	/// game's Score.
	/// </summary>
	public static void DoStageScoring(float elapsedSeconds, bool defeat) {
		gameSeconds += elapsedSeconds;
		gameArrowsFired += scoreArrowsFiredCurrentStage;
		gameArrowHits += scoreArrowHitsCurrentStage;

		scoreTimeMinutes = (int)elapsedSeconds / 60;
		scoreTimeSeconds = (int)elapsedSeconds % 60;
		scoreAccuracyPercentage = GetAccuracy(scoreArrowHitsCurrentStage, scoreArrowsFiredCurrentStage);
		scoreCurrentStage = scoreEnemiesKilledCurrentStage * POINTS_PER_KILL;
		scoreAccuracyBonus = scoreTimeBonus = scoreHealthBonus = 0;

		if (defeat) {
			scoreHealthSequentialStages = 0;
			scoreFinalAccuracyPercentage = GetAccuracy(gameArrowHits, gameArrowsFired);
			scoreFinalTimeMin = (int)gameSeconds / 60;
			scoreFinalTimeSec = (int)gameSeconds % 60;
		}
		else {
			scoreAccuracyBonus = scoreAccuracyPercentage * POINTS_PER_ACCURACY_PERCENT;
			if (elapsedSeconds < TIME_BONUS_SECONDS) {
				scoreTimeBonus = (int)(TIME_BONUS_SECONDS - elapsedSeconds) * POINTS_PER_SECOND_UNDER_TIME;
			}
			if (CastleHitsTakenThisStage == 0) {
				scoreHealthSequentialStages++;
				scoreHealthBonus = scoreHealthSequentialStages * POINTS_PER_UNDAMAGED_STAGE;
			}
			else {
				scoreHealthSequentialStages = 0;
			}
			scoreCurrentStage += scoreAccuracyBonus + scoreTimeBonus + scoreHealthBonus;
		}

		BaDataGameInfo.Start("Guest");
		BaDataGameInfo.Score += scoreCurrentStage;
		BaDataGameInfo.EnemiesKilledThisGame += scoreEnemiesKilledCurrentStage;
		BaDataGameInfo.AllTimeBestScore = Math.Max(BaDataGameInfo.AllTimeBestScore, BaDataGameInfo.Score);
		BaDataGameInfo.Stop();
	}

	/// <summary>
	/// Hits as a percentage of arrows fired, at most 100 since one arrow can strike several enemies.
	/// </summary>
	private static int GetAccuracy(int hits, int fired) {
		return fired > 0 ? Mathf.Min(100, hits * 100 / fired) : 0;
	}

	/// <summary>
	/// Finishes the builds whose time has run out, so the menu can highlight them, and recomputes
	/// the castle's max health.
	/// </summary>
	public static void SetupCastle() {
		for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++) {
			BaDataUpgrade.Start(i);
			string upgradeName = BaDataUpgrade.Name;
			BaDataUpgrade.Stop();
			BaDataUpgrade.UpdateConstructionPhase(upgradeName);
		}
		ResetCastleHealthMax();
	}

	/// <summary>
	/// Base health plus the "CastleHealth" attribute of every built upgrade.
	/// </summary>
	public static void ResetCastleHealthMax() {
		float castleHealthMax = CASTLE_BASE_HEALTH;
		float bonus = 0f;
		for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++) {
			BaDataUpgrade.Start(i);
			if (BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILT) {
				Item upgrade = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);
				if (upgrade.TryGetValueOfAttribute<float>("CastleHealth", ref bonus)) {
					castleHealthMax += bonus;
				}
			}
			BaDataUpgrade.Stop();
		}
		CastleHealthCurrentMax = castleHealthMax;
	}

	public static bool IsFirstPlay() {
		return Convert.ToBoolean(PlayerPrefs.GetInt(FIRST_PLAY_PREF, 1));
	}

	public static void FinishedFirstPlay() {
		PlayerPrefs.SetInt(FIRST_PLAY_PREF, 0);
	}

	// The Facebook id ("Guest" or empty when not signed in) and access token stay on the device.
	public static string FBIdRead() { return PlayerPrefs.GetString(FB_ID_PREF, string.Empty); }
	public static void FBIdSave(string id) { PlayerPrefs.SetString(FB_ID_PREF, id); }
	public static string FBAccessTokenRead() { return PlayerPrefs.GetString(FB_ACCESS_TOKEN_PREF, string.Empty); }
	public static void FBAccessTokenSave(string token) { PlayerPrefs.SetString(FB_ACCESS_TOKEN_PREF, token); }
}
