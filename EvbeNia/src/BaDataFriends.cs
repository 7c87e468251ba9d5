using EvbeNia;
using EvbeNia.DataManagement;

/// <summary>
/// The player's Facebook friends, one object per friend id.
/// </summary>
public sealed class BaDataFriends : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataFriends() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataFriends after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataFriends");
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
	/// Friends come from Facebook (BaFriendsFsm), so nothing is created from a catalogue.
	/// </summary>
	public static void CreateResourceEntries() {
	}
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	public static string FaceBookName { get { return Get<string>("FaceBookName", string.Empty); } set { Set<string>("FaceBookName", value); } }
	public static int Level { get { return Get<int>("Level", 1); } set { Set<int>("Level", value); } }
	public static long Score { get { return Get<long>("Score", 0); } set { Set<long>("Score", value); } }
}
