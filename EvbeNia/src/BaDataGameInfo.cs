/*
 * Stores the run in progress and the game statistics as named values, reached through one static
 * accessor. Callers select an object with Start, read and write the typed properties, then call
 * Stop, as BaExplosiveSkeletonFsm does when it counts a kill on "Guest". Each property reads its
 * key through Get with a default and writes it through Set, so SkeletonsKilled++ is one read
 * followed by one write.
 */
using EvbeNia;
using EvbeNia.DataManagement;

/// <summary>
/// The run in progress and the game statistics, kept in the "Guest" object. Stage is 1-based.
/// </summary>
public sealed class BaDataGameInfo : LgBaseClass {

	/// <summary>
	/// Shared by every member of the class; the static constructor creates it under the store name
	/// "BaDataGameInfo".
	/// </summary>
	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataGameInfo() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataGameInfo after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataGameInfo");
	}
	
	// wrapper functions
	public static void Start(string name) { Accessor.Start(name); }
	/// <summary>
	/// Selects an object by position, so callers can walk the objects from 0 to GetObjectCount() -
	/// 1, as BaDataPowerups.GetNameByLandevoId does.
	/// </summary>
	public static void Start(int index) { Accessor.Start(index); }
	public static void Stop() { Accessor.Stop(); }
	public static string Name { get { return Accessor.Name; } set { Accessor.Name = value; } }
	public static int GetObjectCount() { return Accessor.Count(); }
	public static bool ContainsObject(string name) { return Accessor.Contains(name); }
	public static void RemoveAll() { Accessor.Clear(); }
	private static void Set<T>(string name, T value) { Accessor.Set<T>(name, value); }
	/// <summary>
	/// The default is what a property reads when its key holds no value; for example, Stage reads 1
	/// on a fresh object.
	/// </summary>
	private static T Get<T>(string name,T defaultValue) { return Accessor.Get<T>(name, defaultValue); }
	
	public static void Initialize() {
	}
	
	/// <summary>
	/// Returns false, and no stored key is renamed or converted between versions.
	/// </summary>
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	public static int Stage { get { return Get<int>("Stage", 1); } set { Set<int>("Stage", value); } }
	/// <summary>
	/// Reads as full health until a value is stored.
	/// </summary>
	public static float CastleHealth { get { return Get<float>("CastleHealth", BaStaticArgs.CastleHealthCurrentMax); } set { Set<float>("CastleHealth", value); } }
	public static int CastleHitsTakenEver { get { return Get<int>("CastleHitsTakenEver", 0); } set { Set<int>("CastleHitsTakenEver", value); } }
	public static int SkeletonsKilled { get { return Get<int>("SkeletonsKilled", 0); } set { Set<int>("SkeletonsKilled", value); } }
	public static int MageSkeletonsKilled { get { return Get<int>("MageSkeletonsKilled", 0); } set { Set<int>("MageSkeletonsKilled", value); } }
	public static int BossesKilled { get { return Get<int>("BossesKilled", 0); } set { Set<int>("BossesKilled", value); } }
	public static int EnemiesKilledThisGame { get { return Get<int>("EnemiesKilledThisGame", 0); } set { Set<int>("EnemiesKilledThisGame", value); } }
	public static int Score { get { return Get<int>("Score", 0); } set { Set<int>("Score", value); } }
	/// <summary>
	/// This is a separate key from Score, and nothing in this class copies Score into it.
	/// </summary>
	public static int AllTimeBestScore { get { return Get<int>("AllTimeBestScore", 0); } set { Set<int>("AllTimeBestScore", value); } }
	public static int GoldCollected { get { return Get<int>("GoldCollected", 0); } set { Set<int>("GoldCollected", value); } }
	public static int GoldAwardedAtSessionEnd { get { return Get<int>("GoldAwardedAtSessionEnd", 0); } set { Set<int>("GoldAwardedAtSessionEnd", value); } }
}
