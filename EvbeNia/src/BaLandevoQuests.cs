/*
 * Holds the single quest catalogue and answers static lookups on it. The constructor registers the
 * instance that every static method reads, so it must be built and its tree loaded before any
 * lookup; the debug asserts flag a missing or second instance. GetQuests reads the items of one
 * category path, and GetDirectChildCategories lists the quest lines. GetAllQuests joins the root's
 * daily quests with each line's items, in catalogue order.
 */
using System.Collections;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.ExternalIntegration.LandevoResources;
using EvbeNia.LGJSON;

/// <summary>
/// Singleton over the quest catalogue: the root holds the daily quests and each child category
/// is a quest line, holding a descriptor item named after the line and its quests "Name (n)".
/// </summary>
public class BaLandevoQuests : BaW3Instance
{
	/// <summary>
	/// Set by the constructor and read by every static lookup; nothing here clears it.
	/// </summary>
	protected static BaLandevoQuests onlyInstance;

	/// <summary>
	/// The app id, publisher id and build version go straight to the base instance.
	/// </summary>
	public BaLandevoQuests(int appID, int pubID, string buildVersion) : base(appID, pubID, buildVersion)
	{
		// The static lookups below all go through onlyInstance.
		LgBaseClass.DebugAssert(onlyInstance == null, "Cannot instantiate more than one BaLandevoQuests!");
		onlyInstance = this;
	}

	/// <summary>
	/// The root holds three daily quests, unlocked at stages 2, 3 and 1, with base XP 10, 3 and 50,
	/// and each paying 100 Gold. The Slayer, Builder and Collector lines each open with a
	/// descriptor item carrying the line's starting XP and XP growth, followed by quests with
	/// LevelUnlocked, RequiredQuests (the id of the quest before it, 0 for the first), TrackingId
	/// and TargetValue. Slayer counts Player.KillCount up to 50 and then 500. Builder tracks
	/// upgrade ids 514 and 525 from the upgrade catalogue, and Collector pairs two trackers with
	/// two targets using '^'.
	/// </summary>
	public void LoadLocalTree()
	{
		// Bundled copy of the catalogue. Quest attributes are given whole, since the quest screen
		// reads them as a list.
		LoadLocalTree("BaLandevoQuests", "{\"Id\":80,\"DisplayName\":\"Quests\",\"Items\":[{\"Id\":600,\"DisplayName\":\"Marksman\",\"Attributes\":[{\"Name\":\"StageUnlocked\",\"Value\":\"2\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"XpValueBase\",\"Value\":\"10\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"Currency\",\"Value\":\"\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false,\"Currencies\":[{\"Id\":11,\"Value\":100,\"AlternateId\":\"Gold\"}]}]},{\"Id\":601,\"DisplayName\":\"Archer Hunter\",\"Attributes\":[{\"Name\":\"StageUnlocked\",\"Value\":\"3\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"XpValueBase\",\"Value\":\"3\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"Currency\",\"Value\":\"\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false,\"Currencies\":[{\"Id\":11,\"Value\":100,\"AlternateId\":\"Gold\"}]}]},{\"Id\":602,\"DisplayName\":\"Chatterbox\",\"Attributes\":[{\"Name\":\"StageUnlocked\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"XpValueBase\",\"Value\":\"50\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"Currency\",\"Value\":\"\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false,\"Currencies\":[{\"Id\":11,\"Value\":100,\"AlternateId\":\"Gold\"}]}]}],\"ChildCategories\":[{\"Id\":81,\"DisplayName\":\"Slayer\",\"Items\":[{\"Id\":603,\"DisplayName\":\"Slayer\",\"Attributes\":[{\"Name\":\"QuestLineStartingXp\",\"Value\":\"100\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"QuestLineXpGrowth\",\"Value\":\"2\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}]},{\"Id\":604,\"DisplayName\":\"Slayer (1)\",\"Attributes\":[{\"Name\":\"LevelUnlocked\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"RequiredQuests\",\"Value\":\"0\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TrackingId\",\"Value\":\"Player.KillCount\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TargetValue\",\"Value\":\"50\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Destroy 50 skeletons.\"},{\"Id\":605,\"DisplayName\":\"Slayer (2)\",\"Attributes\":[{\"Name\":\"LevelUnlocked\",\"Value\":\"4\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"RequiredQuests\",\"Value\":\"604\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TrackingId\",\"Value\":\"Player.KillCount\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TargetValue\",\"Value\":\"500\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Destroy 500 skeletons.\"}]},{\"Id\":82,\"DisplayName\":\"Builder\",\"Items\":[{\"Id\":606,\"DisplayName\":\"Builder\",\"Attributes\":[{\"Name\":\"QuestLineStartingXp\",\"Value\":\"150\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"QuestLineXpGrowth\",\"Value\":\"2\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}]},{\"Id\":607,\"DisplayName\":\"Builder (1)\",\"Attributes\":[{\"Name\":\"LevelUnlocked\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"RequiredQuests\",\"Value\":\"0\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TrackingId\",\"Value\":\"Upgrades.514\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TargetValue\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Build the Barracks.\"},{\"Id\":608,\"DisplayName\":\"Builder (2)\",\"Attributes\":[{\"Name\":\"LevelUnlocked\",\"Value\":\"3\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"RequiredQuests\",\"Value\":\"607\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TrackingId\",\"Value\":\"Upgrades.525\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TargetValue\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Build the Second Tower.\"}]},{\"Id\":83,\"DisplayName\":\"Collector\",\"Items\":[{\"Id\":609,\"DisplayName\":\"Collector\",\"Attributes\":[{\"Name\":\"QuestLineStartingXp\",\"Value\":\"100\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"QuestLineXpGrowth\",\"Value\":\"1.5\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}]},{\"Id\":610,\"DisplayName\":\"Collector (1)\",\"Attributes\":[{\"Name\":\"LevelUnlocked\",\"Value\":\"2\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"RequiredQuests\",\"Value\":\"0\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TrackingId\",\"Value\":\"Collectables.884^Collectables.848\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Name\":\"TargetValue\",\"Value\":\"1^1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Find a Wooden Tankard and a Glass Bauble.\"}]}]}");
	}

	/// <summary>
	/// Looks a quest up by its item name, for example "Slayer (2)", which requires quest 604 and
	/// unlocks at level 4.
	/// </summary>
	public static Item GetQuest(string name)
	{
		// onlyInstance stays null until the constructor runs, so this catches a lookup made too
		// early.
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetQuest without initializing BaLandevoQuests!");
		return onlyInstance.w3Instance.GetItem(name);
	}

	/// <summary>
	/// Returns all items under the given category path. An empty path asks for the root category,
	/// which holds the daily quests.
	/// </summary>
	public static Item[] GetQuests(string subCategoryPath)
	{
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetQuests without initializing BaLandevoQuests!");
		return onlyInstance.w3Instance.GetItems(subCategoryPath);
	}

	/// <summary>
	/// The quest-line categories directly under the root, as JSONObject nodes.
	/// </summary>
	public static ArrayList GetDirectChildCategories()
	{
		// In the bundled tree these are Slayer, Builder and Collector, in that order.
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetDirectChildCategories without initializing BaLandevoQuests!");
		return onlyInstance.w3Instance.GetArrayValue("ChildCategories");
	}

	/// <summary>
	/// The items of one quest-line category, its descriptor item included.
	/// </summary>
	public static Item[] GetQuestsFromCategory(JSONObject category)
	{
		// The category node is wrapped in an Item only to read its Name, which then serves as the
		// category path for GetQuests.
		return GetQuests(new Item(category).Name);
	}

	/// <summary>
	/// The daily quests followed by the items of every quest line.
	/// </summary>
	public static Item[] GetAllQuests()
	{
		// The list is seeded with the root's items so the daily quests come first. With the
		// bundled tree, if each path yields its own category's items, the list holds 3 daily
		// items, then 3 Slayer, 3 Builder and 2 Collector items, 11 in all, three of them line
		// descriptors.
		List<Item> quests = new List<Item>(GetQuests(string.Empty));
		// Lines are appended in the order the catalogue lists them.
		foreach (JSONObject category in GetDirectChildCategories())
		{
			// Each line contributes its descriptor item as well as its quests.
			quests.AddRange(GetQuestsFromCategory(category));
		}
		// A fresh array is built on every call; the list is not kept.
		return quests.ToArray();
	}
}
