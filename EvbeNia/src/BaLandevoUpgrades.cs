/*
 * Holds the single castle-upgrade catalogue and answers static lookups on it by name or category
 * path. The constructor registers the instance that both static methods read, so it must exist
 * with its tree loaded before GetUpgrade or GetUpgrades is called. The debug asserts flag a
 * missing or second instance.
 */
using EvbeNia;
using EvbeNia.ExternalIntegration.LandevoResources;

/// <summary>
/// Singleton giving name-based access to the castle upgrade catalogue.
/// </summary>
public class BaLandevoUpgrades : BaW3Instance
{
	/// <summary>
	/// Set by the constructor and read by both static lookups.
	/// </summary>
	protected static BaLandevoUpgrades onlyInstance;

	/// <summary>
	/// This uses the same single-instance registration as the quest catalogue, and a second
	/// construction trips the assert.
	/// </summary>
	public BaLandevoUpgrades(int appID, int pubID, string buildVersion) : base(appID, pubID, buildVersion)
	{
		// The static lookups below all go through onlyInstance.
		LgBaseClass.DebugAssert(onlyInstance == null, "Cannot instantiate more than one BaLandevoUpgrades!");
		onlyInstance = this;
	}

	/// <summary>
	/// All eleven upgrades sit directly in the root, with no child categories, and each costs Gold
	/// and Stone. Barracks needs nothing and opens four chains: Apothecary, Alchemist's Lab, Siege
	/// Workshop; Forge, Ice House, Wizard's Tower; Fletcher's Workshop alone; and Second, Third,
	/// Fourth Tower. Each tower adds 25 castle health, 75 in all. Reaching the Siege Workshop takes
	/// 60 + 300 + 900 + 3600 = 4860 seconds of build time, 3600 Gold and 7 Stone over the chain.
	/// </summary>
	public void LoadLocalTree()
	{
		// Bundled copy of the catalogue. Prereqs are '#'-separated upgrade ids ("none" for none),
		// TimeToBuild is in seconds and CastleHealth adds to the castle's max health once built.
		LoadLocalTree("BaLandevoUpgrades", "{\"Id\":78,\"DisplayName\":\"Upgrades\",\"Items\":[{\"Id\":514,\"DisplayName\":\"Barracks\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":300,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":1,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"none\"},{\"Name\":\"TimeToBuild\",\"Value\":\"60\"}],\"Description\":\"Trains your archers to fire a Volley of Arrows.\"},{\"Id\":531,\"DisplayName\":\"Apothecary\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":500,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":1,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"514\"},{\"Name\":\"TimeToBuild\",\"Value\":\"300\"}],\"Description\":\"Brews the venom for Poison Arrows.\"},{\"Id\":533,\"DisplayName\":\"Fletcher's Workshop\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":500,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":1,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"514\"},{\"Name\":\"TimeToBuild\",\"Value\":\"300\"}],\"Description\":\"Crafts Seeker Arrows that home in on nearby enemies.\"},{\"Id\":532,\"DisplayName\":\"Alchemist's Lab\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":800,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":2,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"531\"},{\"Name\":\"TimeToBuild\",\"Value\":\"900\"}],\"Description\":\"Mixes the black powder for Explosive Arrows.\"},{\"Id\":542,\"DisplayName\":\"Forge\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":800,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":2,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"514\"},{\"Name\":\"TimeToBuild\",\"Value\":\"900\"}],\"Description\":\"Heats the pitch for Flame Arrows.\"},{\"Id\":541,\"DisplayName\":\"Ice House\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":1200,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":2,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"542\"},{\"Name\":\"TimeToBuild\",\"Value\":\"1800\"}],\"Description\":\"Keeps the ice for Frost Arrows.\"},{\"Id\":545,\"DisplayName\":\"Wizard's Tower\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":2000,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":3,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"541\"},{\"Name\":\"TimeToBuild\",\"Value\":\"3600\"}],\"Description\":\"Calls down the storms for Lightning Arrows.\"},{\"Id\":552,\"DisplayName\":\"Siege Workshop\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":2000,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":3,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"532\"},{\"Name\":\"TimeToBuild\",\"Value\":\"3600\"}],\"Description\":\"Builds the Catapult that hurls boulders at the horde.\"},{\"Id\":525,\"DisplayName\":\"Second Tower\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":600,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":2,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"514\"},{\"Name\":\"TimeToBuild\",\"Value\":\"600\"},{\"Name\":\"CastleHealth\",\"Value\":\"25\"}],\"Description\":\"Strengthens the castle and adds a second tower for a recruit.\"},{\"Id\":537,\"DisplayName\":\"Third Tower\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":1200,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":3,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"525\"},{\"Name\":\"TimeToBuild\",\"Value\":\"1800\"},{\"Name\":\"CastleHealth\",\"Value\":\"25\"}],\"Description\":\"Strengthens the castle and adds a third tower for a recruit.\"},{\"Id\":548,\"DisplayName\":\"Fourth Tower\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":2000,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":4,\"AlternateId\":\"Stone\"}]},{\"Name\":\"Prereqs\",\"Value\":\"537\"},{\"Name\":\"TimeToBuild\",\"Value\":\"3600\"},{\"Name\":\"CastleHealth\",\"Value\":\"25\"}],\"Description\":\"Strengthens the castle and adds a fourth tower for a recruit.\"}]}");
	}

	/// <summary>
	/// Looks an upgrade up by its item name, such as "Forge". Prereqs refer to upgrades by numeric
	/// id rather than by this name.
	/// </summary>
	public static Item GetUpgrade(string name)
	{
		// onlyInstance stays null until the constructor runs, so this catches a lookup made too
		// early.
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetUpgrade without initializing BaLandevoUpgrades!");
		return onlyInstance.w3Instance.GetItem(name);
	}

	/// <summary>
	/// Returns the items under a category path. The bundled tree has only the root category, so
	/// every upgrade lives there.
	/// </summary>
	public static Item[] GetUpgrades(string subCategoryPath)
	{
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetUpgrades without initializing BaLandevoUpgrades!");
		return onlyInstance.w3Instance.GetItems(subCategoryPath);
	}
}
