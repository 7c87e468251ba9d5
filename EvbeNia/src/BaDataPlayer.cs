/*
 * A static facade keeps player data in one LgRuntimeAccessor, created once in the static
 * constructor and shared by every member. Each named property reads its key through the accessor
 * with a fixed default, or writes it back. Array properties are fetched with a per-element default
 * and a length. Reflection helpers look up a property by its name and return its value, or one
 * element of its array. CanAffordPurchase wraps its balance checks in Start("Guest") and Stop().
 */
using System;
using System.Linq;
using System.Reflection;
using EvbeNia;
using EvbeNia.DataManagement;
using EvbeNia.ExternalIntegration;
using EvbeNia.ExternalIntegration.LandevoResources;

public sealed class BaDataPlayer : LgBaseClass
{

  // ----------------------------- ACCESSOR DATA ----------------------------- 

  private static LgRuntimeAccessor Accessor;

  /// <summary>
  /// The static constructor runs once, before the first use of any member, so Accessor is always
  /// set when the other members read it.
  /// </summary>
  static BaDataPlayer()
  {
    DebugAssert(Accessor == null, "Cannot initialize BaDataPlayer after it has already been initialized!");
    Accessor = new LgRuntimeAccessor("BaDataPlayer");
  }

  // ----------------------------- STATIC METHODS ----------------------------- 

  public static void Start(string name)
  {
    Accessor.Start(name);
  }

  public static void Start(int index)
  {
    Accessor.Start(index);
  }

  public static void Stop()
  {
    Accessor.Stop();
  }

  public static string Name
  {
    get { return Accessor.Name; }
    set { Accessor.Name = value; }
  }

  public static int GetObjectCount()
  {
    return Accessor.Count();
  }

  public static bool ContainsObject(string name)
  {
    return Accessor.Contains(name);
  }

  public static void RemoveAll()
  {
    Accessor.Clear();
  }

  /// <summary>
  /// Set and Get reach the same Accessor that the properties call directly, so both routes read and
  /// write the same keys.
  /// </summary>
  private static void Set<T1>(string name, T1 value)
  {
    Accessor.Set(name, value);
  }

  /// <summary>
  /// defaultValue is the default returned when the key holds no value.
  /// </summary>
  private static T1 Get<T1>(string name, T1 defaultValue)
  {
    return Accessor.Get(name, defaultValue);
  }

  /// <summary>
  /// defaultValue is the default for each element and initialCapacity is the array length, so CastleHealthStatus holds 4
  /// flags that start as false.
  /// </summary>
  private static LgRuntimeArray<T1> GetArray<T1>(string name, T1 defaultValue, int initialCapacity)
  {
    return Accessor.GetArray(name, defaultValue, initialCapacity);
  }

  public static void Initialize()
  {
  }

  /// <summary>
  /// Returns false for any pair of versions and touches no stored value.
  /// </summary>
  public static bool Update(string versionUpdatedFrom, string versionUpdatedTo)
  {
    return false;
  }

  public static string GetValue(string valueToGet)
  {
    return Accessor.GetValue(valueToGet);
  }

  public static string GetValueOfPropertyByName(string propertyName)
  {
    // GetProperty matches the public property name exactly and case-sensitively. Invoke(null,
    // null) works because every property here is static. With no stored value, "Gold" yields "0".
    PropertyInfo pi = typeof(BaDataPlayer).GetProperty(propertyName);
    DebugAssert(pi != null, "BaDataPlayer does not have a property by the name of: " + propertyName);
    return pi.GetGetMethod().Invoke(null, null).ToString();
  }

  public static T GetValueOfPropertyArrayByName<T>(string propertyName, int index)
  {
    T result = default(T);

    PropertyInfo pi = typeof(BaDataPlayer).GetProperty(propertyName);
    DebugAssert(pi != null, "BaDataPlayer does not have a property by the name of: " + propertyName);

    // The getter is invoked here and again on the next line, so array properties call GetArray
    // twice.
    DebugLog("Property type is: " + pi.GetGetMethod().Invoke(null, null).GetType().ToString(), "BaDataPlayer");
// T must be the exact element type. For example,
// GetValueOfPropertyArrayByName<bool>("CastleHealthStatus", 2) works, but asking for int throws
// InvalidCastException.
LgRuntimeArray<T> propertyArray = (LgRuntimeArray<T>)pi.GetGetMethod().Invoke(null, null);
    // Valid indices run from 0 to Length - 1, which is 0 to 3 for CastleHealthStatus.
    LgCore.DebugAssert(index > -1 && index < propertyArray.Length, "Invalid index " + index + " for our property array " + propertyName);
    return propertyArray[index];
  }
  
  // ----------------------------- PROPERTIES ----------------------------- 

    public static int Gold
    {
    	 get { return Accessor.Get<int>("Gold", 0); }
		 set { Accessor.Set<int>("Gold", value); }
    }
    public static int Stone
    {
    	 // An unset Stone reads 11, not 0, so CanAffordPurchase treats a new player as holding 11
    	 // stone.
    	 get { return Accessor.Get<int>("Stone", 11); }
		 set { Accessor.Set<int>("Stone", value); }
    }
    public static int Diamonds
    {
    	 get { return Accessor.Get<int>("Diamonds", 0); }
		 set { Accessor.Set<int>("Diamonds", value); }
    }
    public static int Experience
    {
    	 get { return Accessor.Get<int>("Experience", 0); }
		 set { Accessor.Set<int>("Experience", value); }
    }
    public static int Level
    {
    	 // Level reads 1 while unset.
    	 get { return Accessor.Get<int>("Level", 1); }
		 set { Accessor.Set<int>("Level", value); }
    }
    public static string IconName
    {
    	 get { return Accessor.Get<string>("IconName", "knight"); }
		 set { Accessor.Set<string>("IconName", value); }
    }
    public static int KillCount
    {
    	 get { return Accessor.Get<int>("KillCount", 0); }
		 set { Accessor.Set<int>("KillCount", value); }
    }
    public static int DailyKillCount
    {
    	 get { return Get<int>("DailyKillCount", 0); }
		 set { Set<int>("DailyKillCount", value); }
    }
    public static int LastDayPlayed
    {
    	 get { return Get<int>("LastDayPlayed", 0); }
		 set { Set<int>("LastDayPlayed", value); }
    }
    public static int LastPromptedToEmailFriend
    {
    	 // Reads -1 while unset, unlike the other counters, which read 0.
    	 get { return Get<int>("LastPromptedToEmailFriend", -1); }
		 set { Set<int>("LastPromptedToEmailFriend", value); }
    }
    public static bool OptedForFacebookSignIn
    {
    	 // The stored key is "OptedForFacebook", not the property name. Renaming the property
    	 // leaves the key alone, and GetValue needs the key.
    	 get { return Accessor.Get<bool>("OptedForFacebook", false); }
		 set { Accessor.Set<bool>("OptedForFacebook", value); }
    }
    public static bool MusicMuted
    {
    	 get { return Accessor.Get<bool>("MusicMuted", false); }
		 set { Accessor.Set<bool>("MusicMuted", value); }
    }
    public static bool SoundFXMuted
    {
    	 get { return Accessor.Get<bool>("SoundFXMuted", false); }
		 set { Accessor.Set<bool>("SoundFXMuted", value); }
    }
    public static LgRuntimeArray<bool> CastleHealthStatus
    {
    	 // There is no setter. Each read calls GetArray with length 4 and element default false.
    	 get { return GetArray<bool>("CastleHealthStatus", false, 4); }
    }
    public static LgRuntimeArray<bool> BossKilledArray
    {
    	 // Length 1, so index 0 is the only valid index.
    	 get { return GetArray<bool>("BossKilledArray", false, 1); }
    }
    public static bool ChoseAvatar
    {
    	 get { return Accessor.Get<bool>("ChoseAvatar", false); }
		 set { Accessor.Set<bool>("ChoseAvatar", value); }
    }
    public static bool HasRated
    {
    	 get { return Accessor.Get<bool>("HasRated", false); }
		 set { Accessor.Set<bool>("HasRated", value); }
    }
    public static bool HasEmailedFriend
    {
    	 get { return Accessor.Get<bool>("HasEmailedFriend", false); }
		 set { Accessor.Set<bool>("HasEmailedFriend", value); }
    }
    public static bool HasFBLoginFirstTime
    {
    	 get { return Accessor.Get<bool>("HasFBLoginFirstTime", false); }
		 set { Accessor.Set<bool>("HasFBLoginFirstTime", value); }
    }
    public static bool HasCompletedTutorial
    {
    	 get { return Accessor.Get<bool>("HasCompletedTutorial", false); }
		 set { Accessor.Set<bool>("HasCompletedTutorial", value); }
    }
    public static bool HasEverVisitedStore
    {
    	 get { return Accessor.Get<bool>("HasEverVisitedStore", false); }
		 set { Accessor.Set<bool>("HasEverVisitedStore", value); }
    }
    public static bool HasEverVisitedQuests
    {
    	 get { return Accessor.Get<bool>("HasEverVisitedQuests", false); }
		 set { Accessor.Set<bool>("HasEverVisitedQuests", value); }
    }
    public static int HighestLevelStageCompleted
    {
    	 get { return Get<int>("HighestLevelStageCompleted", 0); }
		 set { Set<int>("HighestLevelStageCompleted", value); }
    }
    public static bool CanAffordPurchase(ItemCurrency[] costs, ref string deficientCurrencies)
    	{
		bool costAfforded = true;
		
		// make sure player can afford all the currencies
		Start("Guest");
		// Each cost is compared with the full balance, and nothing is deducted. A cost whose
		// AlternateID contains none of "Gold", "Diamond" or "Stone" is skipped. An ID that
		// contains "Gold" is checked only against Gold, because that branch is tested first.
		foreach(ItemCurrency c in costs)
		{
			if(c.AlternateID.Contains("Gold"))
			{
				// With Gold at 100 and a Gold cost of 120, 100 - 120 = -20, so the purchase is
				// unaffordable and "Gold," is appended.
				if(Gold - c.Cost < 0)
				{
					costAfforded = false;
					// The name is appended to whatever the caller passed in, with a trailing
					// comma, so several shortfalls read "Gold,Stone,".
					deficientCurrencies+="Gold,";
				}
			}
			else if(c.AlternateID.Contains("Diamond"))
			{
				if(Diamonds - c.Cost < 0)
				{
					costAfforded = false;
					deficientCurrencies+="Diamond,";
				}
			}
			else if(c.AlternateID.Contains("Stone"))
			{
			if(Stone - c.Cost < 0)
			{
				costAfforded = false;
				deficientCurrencies+="Stone,";
			}
			}
		}
		Stop();
		
		if(costAfforded)
		{
			// On success the whole string is replaced with "true", dropping whatever the caller
			// passed in.
			deficientCurrencies = "true";
		}
		return costAfforded;
	}
	    
	/// <summary>
	/// Public entry to the private generic Set for any key, whether or not a property exists for
	/// it.
	/// </summary>
	public static void SetString(string name, string value)
	{
		Set(name, value);
	}
	
	/// <summary>
	/// defValue comes back when the key holds no value.
	/// </summary>
	public static string GetString(string name, string defValue)
	{
		return Get(name,defValue);
	}
  
}
