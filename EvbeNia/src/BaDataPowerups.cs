using EvbeNia;
using EvbeNia.DataManagement;

/// <summary>
/// Power-ups: the "Guest" object holds the owned and equipped lists, and an object per power-up
/// holds its unlock state.
/// </summary>
public sealed class BaDataPowerups : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataPowerups() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataPowerups after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataPowerups");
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
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	/// <summary>
	/// One power-up name per tower slot; "None" marks an empty slot.
	/// </summary>
	public static LgRuntimeArray<string> equippedPowerUps { get { return GetArray<string>("EquippedPowerUps", "None", BaLandevoGameParameters.Get<int>("MaxPowerUpsEquipped")); } }
	public static LgRuntimeArray<string> ownedPowerUps { get { return GetArray<string>("OwnedPowerUps", string.Empty, 0); } }
	public static bool isUnlocked { get { return Get<bool>("isUnlocked", false); } set { Set<bool>("isUnlocked", value); } }
	public static long LandevoId { get { return Get<long>("LandevoId", 0); } set { Set<long>("LandevoId", value); } }
	
	/// <summary>
	/// Name of the power-up object with the given catalogue id, or an empty string.
	/// </summary>
	public static string GetNameByLandevoId(long landevoId) {
		string name = string.Empty;
		for (int i = 0; i < GetObjectCount(); i++) {
			Start(i);
			if (LandevoId == landevoId) {
				name = Name;
			}
			Stop();
		}
		return name;
	}
}
