using EvbeNia;
using EvbeNia.DataManagement;

/// <summary>
/// The XP curve of each quest line, one object per quest line name, filled by BaDataQuests.Initialize.
/// </summary>
public sealed class BaDataQuestLines : LgBaseClass {

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataQuestLines() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataQuestLines after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataQuestLines");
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
	
	public static int StartingXpValue { get { return Get<int>("StartingXpValue", 0); } set { Set<int>("StartingXpValue", value); } }
	/// <summary>
	/// 0 for a name that is not a quest line.
	/// </summary>
	public static float XpGrowthPercentage { get { return Get<float>("XpGrowthPercentage", 0.0f); } set { Set<float>("XpGrowthPercentage", value); } }
}
