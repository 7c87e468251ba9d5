#define ENABLE_ASSERTS

using System;

using EvbeNia;
using EvbeNia.DataManagement;
using EvbeNia.ExternalIntegration;

using Item = EvbeNia.ExternalIntegration.LandevoResources.Item;

/// <summary>
/// This class holds upgrade data. Its <see cref="Initialize"/> method should not create any
/// upgrades but just create the structures for them.
/// </summary>
public sealed class BaDataUpgrade : LgBaseClass {

	public const int AVAILABLE = 2;

	public const int BUILDING  = 1;

	public const int UNAVAILABLE = 0;
	
	public const int BUILT = 4;

	public const int LOCKED = 3;

	private static LgRuntimeAccessor Accessor;
	
	// registration functions that will be defined later
	static BaDataUpgrade() {
		LgBaseClass.DebugAssert(Accessor == null,
		 	"Cannot initialize BaDataUpgrade after it has already been initialized!");
		Accessor = new LgRuntimeAccessor("BaDataUpgrade");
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
	
	
	/// <summary>
	/// This function will build a new object for each upgrade you wish to create.
	/// It cannot set the construction phase, since that is reliant on the availability
	/// of other upgrades that may not be created yet.
	/// </summary>
	public static void Initialize() {
	}
	
	/// <summary>
	/// Must run after the catalogue is loaded; phases depend on other upgrades, so all names are
	/// registered first.
	/// </summary>
	public static void CreateResourceEntries() {
		Item[] upgrades = BaLandevoUpgrades.GetUpgrades(string.Empty);
		string imageName;
		foreach (Item upgrade in upgrades) {
			Start(upgrade.ItemID.ToString());
				DisplayName = upgrade.Name;
				imageName = upgrade.GetAttributeValueSafe("LocalImageName");
			Stop();
		}
		
		// update the constructions phase
		// we do this in a separate loop because the construction phases are reliant on
		// each other
		// to avoid dependency issues just loop over til all are set
		bool running = true;
		int preBuildPhase = 0; int count = 0;
		// Repeats until a full pass changes no phase, so chains of prereqs settle regardless of
		// catalogue order.
		while (running) {
			DebugLog("UpdateConstructionPhase loop count: " + ++count, "BaDataUpgrade");
			
			// Clears the flag each pass; any phase change below sets it again.
			running = !running;
			foreach (Item upgrade in upgrades) {
				Start(upgrade.ItemID.ToString());
				preBuildPhase = BuildPhase;
				Stop();
				
				UpdateConstructionPhase( upgrade.ItemID.ToString() );
				
				Start( upgrade.ItemID.ToString() );
				if(preBuildPhase != BuildPhase) {
					running = true;
				}
				Stop();
			}
		}
	}
	
	public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
		// schema has not changed
		return false;
	}
	
	
	public static string DisplayName { get { return Get<string>("Display", "default"); } set {  Set<string>("Display", value); } }
	public static int BuildPhase { get { return Get<int>("BuildPhase", UNAVAILABLE); } set {  Set<int>("BuildPhase", value); } }
	public static double BuildStartTime { get { return Get<double>("StartTime", 0); } set {  Set<double>("StartTime", value); } }
	/// <summary>
	/// Seconds since the build started; only meaningful while BuildStartTime is non-zero.
	/// </summary>
	public static double TimeElapsed { get { return LgBaseClass.GetSecondsFromEpoch() - BuildStartTime; } }
	public static string FinalBuildRequirement { get { return Get<string>("FBReq", string.Empty); } set {  Set<string>("FBReq", value); } }
	public static bool JustFinishedFlag { get { return Get<bool>("JustFinishedFlag", false); } set {  Set<bool>("JustFinishedFlag", value); } }
	public static bool HighlightFlag { get { return Get<bool>("HighlightFlag", false); } set {  Set<bool>("HighlightFlag", value); } }
	
	public static void UpdateConstructionPhase(string upgradeName) {
		Start(upgradeName);
			Item upgrade = BaLandevoUpgrades.GetUpgrade(DisplayName);
			LgBaseClass.DebugAssert(upgrade != null, "Could not find upgrade: " + DisplayName);
			// Cleared on every call and only refilled when the upgrade ends up locked.
			FinalBuildRequirement = string.Empty;
			
			// Phases 0 and 3 are recomputed from prereqs; 2, 1 and 4 are left as they are apart
			// from finishing a timed build.
			if( BuildPhase == UNAVAILABLE || BuildPhase == LOCKED ) {
				string reqString = upgrade.GetAttributeValue("Prereqs");
				LgBaseClass.DebugAssert(reqString != null, "Got null for Prereqs for upgrade " + DisplayName);
				if (reqString == "none" || reqString == string.Empty) {
					BuildPhase = AVAILABLE;
				}
				else {
					bool available = true; bool locked = true;
					string lockedRequirements = string.Empty;
					
					// Prereqs are '#'-separated upgrade names; "none" or empty makes the upgrade
					// available at once.
					string[] reqArr = reqString.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
					
					// The upgrade being updated is released so each prereq can be selected in
					// turn, then reselected before the writes below.
					Stop();
						foreach(string req in reqArr) {
							
							// we need to check if the prereq(s) are in the objectCount first
							if( Accessor.Contains(req) ) {
								Start(req);
								// Any prereq not built blocks availability; one still at 0 or 3
								// also blocks the locked state.
								if(BuildPhase != BUILT) {
									available = false;
									if(BuildPhase == UNAVAILABLE || BuildPhase == LOCKED) {
										locked = false;
									}
									lockedRequirements += DisplayName + ",";
								}
								Stop();
							}
							else {
								// the quest doesn't exist which means that we just done set this as an available
								// building at all
								available = false;
								locked = false;
							}
	
						}
						// Drops the trailing comma left by the loop: "Wall,Gate," becomes
						// "Wall,Gate".
						if(lockedRequirements.Length > 1) {
							lockedRequirements = lockedRequirements.Remove(lockedRequirements.Length-1);
						}
					Start(upgradeName);
	
					if( available ) {
						BuildPhase = AVAILABLE;
						HighlightFlag = true;
					}
					else if( locked ) {
						BuildPhase = LOCKED;
						FinalBuildRequirement = lockedRequirements;
					}
					else {
						BuildPhase = UNAVAILABLE;
					}
				}
			}
			else if( BuildPhase == BUILDING && BuildStartTime != 0) {
				// TimeToBuild is parsed as seconds and compared against TimeElapsed.
				double timeNeededToBuild = double.Parse( upgrade.GetAttributeValue("TimeToBuild") );
				if( TimeElapsed >= timeNeededToBuild ) {
					// done building
					BuildPhase = BUILT;
					BuildStartTime = 0;
					JustFinishedFlag = true;
				}
			}
		Stop();
	}
	
	public static bool CheckForNewlyFinishedUpgrade() {
		bool retValue = false;
		
		for (int i = 0; i < GetObjectCount(); i++) {
			Start(i);
			// Stops at the first upgrade with the flag set; the flag is not cleared here.
			retValue = JustFinishedFlag;
			Stop();
			if(retValue)break;
		}
		
		return retValue;
	}
}
