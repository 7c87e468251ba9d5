using EvbeNia;
using EvbeNia.DataManagement;

using Item = EvbeNia.ExternalIntegration.LandevoResources.Item;

/// <summary>
/// Special-arrow ammunition, one object per consumable item id.
/// </summary>
public sealed class BaDataConsumables : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataConsumables() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataConsumables after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataConsumables");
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
	
	public static void Initialize() {
	}
	
	/// <summary>
	/// Makes one object per catalogue consumable, named by its item id and holding its name.
	/// </summary>
	public static void CreateResourceEntries() {
		foreach (Item consumable in BaLandevoConsumables.GetConsumables(string.Empty)) {
			Start(consumable.ItemID.ToString());
			DisplayName = consumable.Name;
			Stop();
		}
	}
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	public static int Count { get { return Get<int>("Count", 0); } set { Set<int>("Count", value); } }
	public static string DisplayName { get { return Get<string>("Display", "default"); } set { Set<string>("Display", value); } }
	public static bool PrereqsMet { get { return Get<bool>("PrereqsMet", false); } set { Set<bool>("PrereqsMet", value); } }
	public static string RequirementString { get { return Get<string>("RequirementString", string.Empty); } set { Set<string>("RequirementString", value); } }
	
	/// <summary>
	/// True when every prerequisite upgrade (by id) is built. Otherwise RequirementString of the
	/// selected consumable names the missing ones, e.g. "Barracks, Forge".
	/// </summary>
	public static bool CheckWeaponAvailability(string[] prereqs) {
		string missing = string.Empty;
		foreach (string prereq in prereqs) {
			BaDataUpgrade.Start(prereq);
			if (BaDataUpgrade.BuildPhase != BaDataUpgrade.BUILT) {
				missing += (missing.Length > 0 ? ", " : string.Empty) + BaDataUpgrade.DisplayName;
			}
			BaDataUpgrade.Stop();
		}
		RequirementString = missing;
		return missing.Length == 0;
	}
}
