using EvbeNia;
using EvbeNia.DataManagement;

using Item = EvbeNia.ExternalIntegration.LandevoResources.Item;

/// <summary>
/// How many of each collectable the player owns, one object per collectable item id.
/// </summary>
public sealed class BaDataCollectables : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataCollectables() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataCollectables after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataCollectables");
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
	/// Makes one object per catalogue collectable, named by its item id.
	/// </summary>
	public static void CreateResourceEntries() {
		foreach (Item collectable in BaLandevoCollectables.GetCollectables()) {
			Start(collectable.ItemID.ToString());
			Stop();
		}
	}
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	public static int Count { get { return Get<int>("Count", 0); } set { Set<int>("Count", value); } }
}
