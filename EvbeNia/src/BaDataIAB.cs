using EvbeNia;
using EvbeNia.DataManagement;

/// <summary>
/// The coin store offers last received, one object per offer name.
/// </summary>
public sealed class BaDataIAB : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataIAB() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataIAB after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataIAB");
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
	/// The offer's catalogue attributes as a serialized LgParamsArray.
	/// </summary>
	public static string Attributes { get { return Get<string>("Attributes", string.Empty); } set { Set<string>("Attributes", value); } }
}
