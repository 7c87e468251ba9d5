using EvbeNia;
using EvbeNia.DataManagement;

/// <summary>
/// Daily visit streak and prize state, kept in the "Guest" object.
/// </summary>
public sealed class BaDataLoyalty : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataLoyalty() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataLoyalty after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataLoyalty");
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
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	/// <summary>
	/// A short date; a new player reads today, so the first prize is offered at once.
	/// </summary>
	public static string lastVisit { get { return Get<string>("lastVisit", System.DateTime.Today.ToShortDateString()); } set { Set<string>("lastVisit", value); } }
	public static int visitStreak { get { return Get<int>("visitStreak", 1); } set { Set<int>("visitStreak", value); } }
	public static bool prizeClaimed { get { return Get<bool>("prizeClaimed", false); } set { Set<bool>("prizeClaimed", value); } }
}
