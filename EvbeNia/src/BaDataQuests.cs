#define ENABLE_ASSERTS

using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using EvbeNia;
using EvbeNia.LGJSON;
using EvbeNia.DataManagement;
using EvbeNia.ExternalIntegration;

using Item = EvbeNia.ExternalIntegration.LandevoResources.Item;
using JSONException = System.Exception;

/// <summary>
/// This class holds quest data. Its <see cref="Initialize"/> method should not create any
/// quests but just create the structures for them.
/// </summary>
public sealed class BaDataQuests : LgBaseClass {

	/// <summary>
	/// All properties below read and write whichever object was last selected with Start, so every
	/// Get or Set must sit between a Start and its matching Stop.
	/// </summary>
	private static LgRuntimeAccessor Accessor;
	public static LgParamsArray DailyQuestArray;

	// registration functions that will be defined later
	static BaDataQuests() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataQuests after it has already"
			+ " been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataQuests");
	}
	
	// wrapper functions
	public static void Start(string name) { Accessor.Start(name); }
	public static void Start(int index) { Accessor.Start(index); }
	public static void Stop() { Accessor.Stop(); }
	public static string Name { get { return Accessor.Name; } set { Accessor.Name = value; } }
	public static int GetObjectCount() { return Accessor.Count(); }
	public static bool ContainsObject(string name) { return Accessor.Contains(name); }
	public static void RemoveAll() { Accessor.Clear(); }
	private static void Set<T>(string name, T value) { Accessor.Set<T>(name, value); }
	private static T Get<T>(string name,T defaultValue) { return Accessor.Get<T>(name, defaultValue); }
	private static LgRuntimeArray<T> GetArray<T>(string name, T defaultValue, int initialCapacity) { return Accessor.GetArray<T>(name, defaultValue, initialCapacity); }
	
	/// <summary>
	/// Calls WaybackIt's API to get all quests and then iterates through them all
	/// and creates <see cref="Quests"/>.  This function needs to create all of the
	/// structures for the quests only, then give them a base version of their data,
	/// just zeros and falses.  If the structures have already been created, don't
	/// over-write them, just update the data from WaybackIt.
	/// </summary>
	public static void Initialize() {
				
		// grabbing the quest data and passing part of it to the quest line initialize
		string imageName = string.Empty;
		Item[] everything = BaLandevoQuests.GetQuests(string.Empty);

		foreach ( Item quest in everything ) {
			DebugLog("Setting up daily quest (" + quest.ItemID + ") " + quest.Name, "BaDataQuests");
			
			// make sure our daily quests are hooked based on quest.name
			Start(quest.ItemID.ToString());
			IsDailyQuest = true;
			DisplayName = quest.Name;
			Active = false;
			Stop();
		}

		// we're going to run through the top directory categories (each of which represents a quest line)
		// for each directory category we need to find all of the direct children that are quests to populate
		// the quest line data
		ArrayList topDirectoryCategories = BaLandevoQuests.GetDirectChildCategories();
		Item[] allChildrenInCategory = null;
		foreach (JSONObject category in topDirectoryCategories) {
			// wayback has changed the way that we should be getting all of this data
			// it is no longer useful to search to the root level as quest lines are children of the list and
			// our children are actually children of the root category, so we have to narrow it right down to the one
			// and then we will get both the overall data as well as the child quests themselves!
			allChildrenInCategory = BaLandevoQuests.GetQuestsFromCategory(category);
			
			// hook all of the quest data and time!
			foreach (Item item in allChildrenInCategory) {
				string questLineXp = item.GetAttributeValueSafe("QuestLineStartingXp");
				if ( questLineXp != null && questLineXp.Length > 0 ) {
					DebugLog("Setting quest line descriptor: " + item.Name, "BaDataQuests");
					BaDataQuestLines.Start( item.Name );
					BaDataQuestLines.StartingXpValue = item.GetAttributeValue<int>("QuestLineStartingXp");
					BaDataQuestLines.XpGrowthPercentage = item.GetAttributeValue<float>("QuestLineXpGrowth");
					BaDataQuestLines.Stop();
				}
				else {
					DebugLog("Setting quest: (" + item.ItemID + ") " + item.Name, "BaDataQuests");
										
					imageName = item.GetAttributeValueSafe("LocalImageName");
					
					Start(item.ItemID.ToString());
					DisplayName = item.Name;
					Stop();
				}
			}
		}
		
		UpdateQuestRequirements();
		
		// dealing with the daily quest
		DailyQuestArray = new LgParamsArray();
		// An empty or missing saved string leaves the array with no params, so the day check below
		// reads -1 and a fresh daily quest is rolled.
		DailyQuestArray.Deserialize( ReadDailyQuestInfo() );
		int lastIterationDayofYear = DailyQuestArray.GetParamInt("LastIterationDayofYear", -1);
		
		// Only the day of the year is compared, so a save exactly one year old on the same day is
		// treated as today.
		if ( lastIterationDayofYear != DateTime.Now.DayOfYear ) {
			BaDataPlayer.Start("Guest");
			DebugLog("Resetting the daily quest params; highest stage completed: " +
			 	BaDataPlayer.HighestLevelStageCompleted, "BaDataQuests");
			BaDataPlayer.Stop();
			
			// Wipes every param from the previous day, including the old quest's name and
			// counters, before the new day is stamped.
			DailyQuestArray.Deserialize("");
			DailyQuestArray.SetParamInt("LastIterationDayofYear", DateTime.Now.DayOfYear);
			
			// search for quests that the player actually qualifies for
			List<int> questList = new List<int>();
			// Runs after UpdateQuestRequirements so RequirementsMet reflects the current stage;
			// objects without IDQ set, such as "DailyQuest", are skipped.
			for ( int i = 0; i < GetObjectCount(); ++i ) {
				Start(i);
				if ( IsDailyQuest && RequirementsMet) {
					DebugLog("Adding daily quest to collection: " + DisplayName + " at index " + i, "BaDataQuests");
					questList.Add(i);
				}
				Stop();
			}
			
			if ( questList.Count > 0) {
				// select a random quest and activate it as our daily quest
				int questActivatedIndex = questList[ UnityEngine.Random.Range(0, questList.Count) ];
				Start(questActivatedIndex);
				// Must run before UpdateDailyQuestProgress, which reads the counters this call
				// writes.
				CreateDailyQuestInParamsArray();
	 			UpdateDailyQuestProgress();
				Active = true;
				Stop();
			}
		}
		else if (DailyQuestArray.IsParam("DailyQuestName")) {
			string questNameOfDaily = DailyQuestArray.GetParam("DailyQuestName", String.Empty);
			// Name was stored by CreateDailyQuestInParamsArray, so this is the item id string, not
			// the display name.
			Start(questNameOfDaily);
			DebugLog("Setting " + DisplayName + "'s Active flag to true", "BaDataQuests");
			Active = true;
			Stop();
		}
		
		DebugLog("Serializing our daily quest array: " +
		 	DailyQuestArray.Serialize(), "BaDataQuests");
		SaveDailyQuestInfo();
	}
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	public static double Progress { get { return Get<double>("Progress", 0.0); } set { Set<double>("Progress", value ); } }
	public static string DisplayName { get { return Get<string>("DisplayName", "default"); } set {  Set<string>("DisplayName", value); } }
	public static bool Redeemed { get { return Get<bool>("Redeemed", false); } set { Set<bool>("Redeemed", value); } }
	public static int DayStarted { get { return Get<int>("DayStarted", 0); } set { Set<int>("DayStarted", value); } }
	
	public static bool Active { get { return Get<bool>("Active", true); } set { Set<bool>("Active", value); } }
	public static bool IsDailyQuest { get { return Get<bool>("IDQ", false); } set { Set<bool>("IDQ", value); } }
	public static bool HighlightFlag { get { return Get<bool>("HighlightFlag", false); } set { Set<bool>("HighlightFlag", value); } }
	
	public static bool RequirementsMet { get { return Get<bool>("ReqsMet", false); } set { Set<bool>("ReqsMet", value); } }
	public static bool IsCurrentlyDisplayed { get { return Get<bool>("IsDisplayed", false); } set { Set<bool>("IsDisplayed", value); } }
	
	/// <summary>
	/// Only meaningful while the "DailyQuest" object is selected; see the save and read helpers
	/// below.
	/// </summary>
	private static string DailyQuestString { get { return Get<string>("DailyQuestString", string.Empty); } set { Set<string>("DailyQuestString", value); } }

	// start; stored in a string because ParamsArray fast functions only contain int and bool types
	
	public static void SaveDailyQuestInfo() {
		Start("DailyQuest");
		DailyQuestString = DailyQuestArray.Serialize();
		Stop();
	}
	
	public static string ReadDailyQuestInfo() {
		string retValue = string.Empty;
		Start("DailyQuest");
		retValue = DailyQuestString;
		Stop();
		return retValue;
	}
	
	public static void ClearDailyQuestInfo() {
		Start("DailyQuest");
		DailyQuestString = string.Empty;
		Stop();
	}
	// stop; stored in a string
	
	public static int GetXpValue() {
		int retXP = 0;
		BaDataQuestLines.Start(CleanupQuestName(DisplayName));
		// A quest line with no growth reads as 0, so such quests fall back to a per-quest XpValue
		// from the catalogue.
		if (BaDataQuestLines.XpGrowthPercentage == 0.0f && !IsDailyQuest) {
			DebugLog(DisplayName + " is not in a quest line looking for a xpvalue in the quest on landevo", "BaDataQuests");
			Item q = BaLandevoQuests.GetQuest(DisplayName);
			LgBaseClass.DebugAssert( q != null, "Cannot find " + DisplayName + " as a quest not inside a quest line");
			retXP = q.GetAttributeValue<int>("XpValue");
		}
		else if(!IsDailyQuest) {
			int qNumber = 0;
			// Takes the number in parentheses: "Siege (3)" gives 3; with no number it stays 0 and
			// the exponent becomes -1.
			int.TryParse(Regex.Match(DisplayName, "(?<=\\()(\\d+)(?=\\))", RegexOptions.IgnorePatternWhitespace).Value, out qNumber);
			DebugLog("Our quest " + DisplayName + " has quest number " + qNumber, "BaDataQuests");
			// The first quest in a line gets growth^0, so with start 100 and growth 1.5, quest 3
			// gives floor(100 * 2.25) = 225.
			float xpMult = Mathf.Pow(BaDataQuestLines.XpGrowthPercentage, --qNumber);
			DebugLog("xpMult: " + xpMult);
			retXP = Mathf.FloorToInt(BaDataQuestLines.StartingXpValue * xpMult);
		}
		else {
			retXP = DailyQuestArray.GetParamInt("XpValue", 0);
			LgCore.DebugAssert(retXP != 0, "Could not find XpValue for our daily quest!");
		}
		BaDataQuestLines.Stop();
		// this is hacky but it resolves the issue that the screens are all round numbers if we're rounding to the nearest ten
		retXP -= (retXP % 10);
		return retXP;
	}
		
	public static bool DisplayQuest() {
		DebugLog("DisplayQuest for " + DisplayName +
			"\nRequirementsMet: " + RequirementsMet + "\nActive: " + Active + "\nRedeemed: " + Redeemed +
			"\nIsCurrentlyDisplayed: " + IsCurrentlyDisplayed, "BaDataQuests");
		// All four must hold; a quest already on screen is not offered again until
		// IsCurrentlyDisplayed is cleared.
		return (RequirementsMet && Active && !Redeemed && !IsCurrentlyDisplayed);
	}
	
	/// <summary>
	/// Only quests that already exist as objects are checked; catalogue items never set up by
	/// Initialize are skipped.
	/// </summary>
	public static void UpdateQuestRequirements() {
		
		BaDataPlayer.Start("Guest");
		int stageCompleted = BaDataPlayer.HighestLevelStageCompleted;
		int level = BaDataPlayer.Level;
		BaDataPlayer.Stop();
		
		foreach (Item item in BaLandevoQuests.GetAllQuests()) {
			
			if ( ContainsObject(item.ItemID.ToString()) ) {
				Start(item.ItemID.ToString());
				DebugLog("Checking quest: (" + item.ItemID.ToString() + ") " + DisplayName, "BaDataQuests");
			
				// Once RequirementsMet is true it stays true here; nothing in this method sets it
				// back to false.
				bool lastReq = RequirementsMet;
			
				if (!Redeemed && !IsDailyQuest) {
					// first lets check for prereqs and other considerations
					if (!lastReq) {
						// build requirements
						if ( item.GetAttributeValue<int>("LevelUnlocked") <= level ) {
							DebugLog("Quest level requirement: " + item.GetAttributeValue<int>("LevelUnlocked"), "BaDataQuests");
							// quest requirements
							
                            string[] qreqs = item.GetAttributeValueArray<string>("RequiredQuests");
							// With no listed prereqs lastReq stays false even when the level is
							// high enough.
							if (qreqs.Length > 0) {
								// we do have prereq quests
								// we not assume that we will find them all complete
								lastReq = true;
								// The current quest must be released before each prereq is
								// selected, and reselected afterwards so the writes below land on
								// it.
								Stop();
								
								foreach (string id in qreqs) {
									// Ids of two characters or fewer are ignored and count as met.
									if (id.Length > 2) {
										// check each one
										Start(id);
										DebugLog("Checking quest " + DisplayName + " as part of requirements: " + Redeemed, "BaDataQuests");
										if ( !Redeemed ) {
											lastReq = false;
										}
										Stop();
									}
								}
								Start(item.ItemID.ToString());
							}
						}
					}
					else {
						lastReq = true;
					}
				}
				else if(IsDailyQuest && !lastReq) {
					// daily quests
					DebugLog("Checking requirements for daily quest: " + DisplayName +
                        "\nStageUnlocked: " + item.GetAttributeValue<int>("StageUnlocked") + "\nHighestStage: " + stageCompleted,
						"BaDataQuests");
					// Daily quests unlock by highest stage completed rather than by level or
					// prereqs.
					if( item.GetAttributeValue<int>("StageUnlocked") <= stageCompleted ) {
						lastReq = true;
					}
				}
				
				// finish off by setting our bool in the quest
				RequirementsMet = lastReq;
				
				// Daily quest progress comes from the daily params array instead, in
				// UpdateDailyQuestProgress.
				if ( lastReq && !IsDailyQuest) {
					UpdateQuestProgress(item);
				}

				Stop();
			}
		}
	}
	
	
	/// <summary>
	/// Updates the progress of a quest based on the required items in tracking id and
	/// the target values required.
	/// </summary>
	/// <param name='landevoQuest'>
	/// The quest found by LANDEVO
	/// </param>
	public static void UpdateQuestProgress(Item landevoQuest) {

		double curValue = 0;
		double targetValue = 0;
		string imageName = string.Empty;
		// Each tracking id is paired by index with the target at the same position.
		string[] trackingIDArr = landevoQuest.GetAttributeValueArray<string>("TrackingId");
		string[] targetValueArr = landevoQuest.GetAttributeValueArray<string>("TargetValue");
		LgBaseClass.DebugAssert(trackingIDArr.Length == targetValueArr.Length,
			"The number of target values does not match the number of tracking ids - " + landevoQuest.Name);
			
		var subProgressList = new List<double>(trackingIDArr.Length);
		for ( int i = 0; i < trackingIDArr.Length; ++i )
		{
			imageName = GetTrackingValue(trackingIDArr[i]);
			LgBaseClass.DebugAssert(double.TryParse(targetValueArr[i], out targetValue), targetValueArr[i] +
						" is not convertable to a double! - " + landevoQuest.Name);
			LgBaseClass.DebugAssert(double.TryParse(imageName, out curValue), imageName +
				" is not convertable to a double! - " + landevoQuest.Name);
			
			// Each ratio is current over target, so 3 of 4 gives 0.75; values above target are not
			// capped.
			subProgressList.Add(curValue/targetValue);
		}
		
		double newValue = 0;
		foreach( var p in subProgressList ) {
			newValue += p;
		}
		// Progress is the mean ratio, so two parts at 0.5 and 1.0 give 0.75; no tracking ids gives
		// 0/0, which is NaN.
		newValue /= subProgressList.Count;
		Progress = newValue;
	}
	
	// lets make sure we call this when we're certain that we're working with a daily quest
	public static void CreateDailyQuestInParamsArray() {
		DebugLog("Creating Daily Quest (in params) " + DisplayName, "BaDataQuests");
		Item q = BaLandevoQuests.GetQuest(DisplayName);
		
		// Stores the object name (item id), which is what Initialize later passes to Start.
		DailyQuestArray.SetParam("DailyQuestName", Name);
		
		BaDataPlayer.Start("Guest");
		int stageCompleted = BaDataPlayer.HighestLevelStageCompleted;
		BaDataPlayer.Stop();
		
		Redeemed = false;
		Progress = 0;
		
		// need to check other potential required values
		switch(DisplayName) {
			
			case "Marksman":
				// The int upper bound is exclusive, so the stage is below stageCompleted; if both
				// bounds are equal the lower one is returned.
				DailyQuestArray.SetParamInt("StageToComplete", UnityEngine.Random.Range(q.GetAttributeValue<int>("StageUnlocked"), stageCompleted));
				DailyQuestArray.SetParamInt("AccuracyRequired", 90);
				// XP scales with the chosen stage: base 10 on stage 6 gives 60.
				DailyQuestArray.SetParamInt("XpValue", q.GetAttributeValue<int>("XpValueBase") * DailyQuestArray.GetParamInt("StageToComplete", 0));
				DailyQuestArray.SetParam("Description", "Get an accuracy rating of at least 90% on Stage " + DailyQuestArray.GetParamInt("StageToComplete", 0));
				DailyQuestArray.SetParamBool("MarksmanCompleted", false);
				break;

			case "Archer Hunter":
				// Five archers per stage drawn, so a draw of 4 asks for 20 kills.
				DailyQuestArray.SetParamInt("NumberOfArchersToKill", UnityEngine.Random.Range(q.GetAttributeValue<int>("StageUnlocked"), stageCompleted) * 5);
				DailyQuestArray.SetParamInt("XpValue", q.GetAttributeValue<int>("XpValueBase") * DailyQuestArray.GetParamInt("NumberOfArchersToKill", 0));
				DailyQuestArray.SetParam("Description", "Kill at least " + DailyQuestArray.GetParamInt("NumberOfArchersToKill", -1) + " archers.");
				DailyQuestArray.SetParamInt("NumberOfArchersKilled", 0);
				break;
			
			case "Chatterbox":
				DailyQuestArray.SetParamInt("XpValue", q.GetAttributeValue<int>("XpValueBase"));
				DailyQuestArray.SetParam("Description", "Post a message about Besieged to your Facebook wall.");
				DailyQuestArray.SetParamBool("WallPostCreated", false);
				break;
			
			default:
				LgCore.DebugAssert(false, "No case for daily quest " + DisplayName + " in CreateDailyQuestInParamsArray");
				break;
		}
	}
	
	public static void UpdateDailyQuestProgress() {
		DebugLog("Updating Daily Quest " + DisplayName, "BaDataQuests");
		switch(DisplayName) {
			
			case "Marksman":
				if ( DailyQuestArray.GetParamBool("MarksmanCompleted", false) ) {
					Progress = 1.0f;
				}
				else {
					Progress = 0;
				}
				break;
			
			case "Archer Hunter":
				// Integer counters read as floats, so 7 of 20 gives 0.35; a target of 0 yields a
				// non-finite value.
				Progress = DailyQuestArray.GetParamFloat("NumberOfArchersKilled", 0.0f) / DailyQuestArray.GetParamFloat("NumberOfArchersToKill", 0.0f);
				break;
			
			case "Chatterbox":
				if ( DailyQuestArray.GetParamBool("WallPostCreated", false) ) {
					Progress = 1.0f;
				}
				break;
			
			default:
				LgCore.DebugAssert(false, "No case for daily quest " + DisplayName + " in UpdateDailyQuestProgress");
				break;
		}
	}
	
    /// <summary>
	/// Splits a string based on the '.' object
	/// </summary>
	/// <returns>
	/// The split and cleaned id.
	/// </returns>
	/// <param name='trackingID'>
	/// Tracking id.
	/// </param>
	private static string[] SplitTrackingId(string trackingID) {
		// Empty segments are dropped, so "Player..Level" gives two tokens.
		return trackingID.Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
	}
	
	/// <summary>
	/// This function parses the tracking id and perfoms the mathing required to give back the value.
	/// It uses a list of tags (prefixed by a letter followed by a colon) to determine what currency to search.
	/// It analyzes the string and determines what to value to give based on the tags.
	/// </summary>
	/// <returns>
	/// The tracking value.
	/// </returns>
	/// <param name='trackingID'>
	/// Tracking id.
	/// </param>
	private static string GetTrackingValue(string trackingID) {
		string retValue = string.Empty;
		string[] tokens = SplitTrackingId(trackingID);

		// since we could have different amounts of tokens we need to parse conditionally
		switch(tokens[0]) {
			
			case "Player":
				BaDataPlayer.Start("Guest");
				if ( tokens.Length == 2 ) {
					retValue = BaDataPlayer.GetValueOfPropertyByName(tokens[1]);
				}
				else if ( tokens.Length == 3 ) {
					if ( tokens[1] == "BossKilledArray") {
						// Boss flags become "1" or "0" so the caller can parse them as doubles.
						retValue = BaDataPlayer.GetValueOfPropertyArrayByName<bool>(tokens[1], int.Parse(tokens[2])) ? "1" : "0";
					}
					else {
						retValue = BaDataPlayer.GetValueOfPropertyArrayByName<string>(tokens[1], int.Parse(tokens[2]));
					}
				}
				else {
					LgBaseClass.DebugLogWarning("Unsure of how to handle this string (in case 'Player'): " + trackingID);
				}
				
				LgBaseClass.DebugLog("retValue is " + retValue + " on return", "BaDataQuests");
				
				BaDataPlayer.Stop();
				break;
			case "Upgrades":
				if ( tokens.Length == 2 ) {
					LgBaseClass.DebugLog("We have a building id of " + tokens[1], "BaDataQuests");
					
					// Names joined by '|' count as met when any one of them has reached the built
					// phase.
					if(tokens[1].Split('|').Length > 1) {
						// multiple potential buildings with the same quest item
						// must be and lets loop over them all
						retValue = "0";
						string[] buildingNames = tokens[1].Split(new char[] { '|' },
							StringSplitOptions.RemoveEmptyEntries);
						foreach(string name in buildingNames) {
							BaDataUpgrade.Start(name);
							LgBaseClass.DebugLog("Checking one (" + name + ") of many potential buidling reqs (" +
								BaDataUpgrade.DisplayName + ") for quest " + DisplayName, "BaDataQuests");
							// only set it to 1 if its built; 
							if(BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILT) {
								retValue = "1";
							}
							BaDataUpgrade.Stop();
						}
					}
					else {
						BaDataUpgrade.Start(tokens[1]);
						LgBaseClass.DebugLog("Checking " + BaDataUpgrade.DisplayName + " to see if it has been build for quest " + DisplayName
						                     + ". it has buildphase: " + BaDataUpgrade.BuildPhase, "BaDataQuests");
						retValue = BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILT ? "1" : "0";
						BaDataUpgrade.Stop();
					}
				}
				else {
					LgBaseClass.DebugLogWarning("Unsure of how to handle this string (in case 'Upgrades'): " + trackingID);
				}
				break;
			case "Collectables":
				if ( tokens.Length == 2 ) {
					BaDataCollectables.Start(tokens[1]);
					retValue = BaDataCollectables.Count.ToString();
					BaDataCollectables.Stop();
				}
				else {
					LgBaseClass.DebugLogWarning("Unsure of how to handle this string (in case 'Collectables'): " + trackingID);
				}
				break;
			case "Consumables":
				if ( tokens.Length == 2 ) {
					BaDataConsumables.Start(tokens[1]);
					retValue = BaDataConsumables.Count.ToString();
					BaDataConsumables.Stop();
				}
				else {
					LgBaseClass.DebugLogWarning("Unsure of how to handle this string (in case 'Collectables'): " + trackingID);
				}
				break;
			default:
				LgBaseClass.DebugLogWarning("No case in UpdateCurrentQuestsProgress for trackingId: " + tokens[0]);
				break;
		}
		
		return retValue;
	}
	
		
	public static bool CheckForRedeemableQuest () {
		bool retValue = false;
		
		for (int i = 0; i < GetObjectCount(); i++) {
			Start(i);
			// Progress is a ratio where 1.0 means complete.
			if (!Redeemed && Progress >= 1.0f) {
				retValue = true;
				HighlightFlag = true;
			}
			Stop();
		}
		
		return retValue;
	}
	
	public static string CleanupQuestName(string questName) {
		// Strips a parenthesised tag and the word after it: "Siege (3)" becomes "Siege", matching
		// the quest line name.
		string retValue = System.Text.RegularExpressions.Regex.Replace(questName, "\\s*\\(\\w*\\)\\w*", string.Empty);
		return retValue;
	}
}
