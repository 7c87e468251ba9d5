/*
 * Exposes a single LgRuntimeAccessor on the LgCoreRuntimeData branch through static members, so
 * callers call Start, then the typed properties, then Stop. Example stores an int field as a JSON
 * number, and ExampleArray is a bool array created with five false entries on first access.
 */
namespace EvbeNia {

 
 
 
 public sealed class LgCoreRuntimeData : LgBaseClass { 
 
  static EvbeNia.DataManagement.LgRuntimeAccessor Accessor;
  
  public LgCoreRuntimeData() {}
  
  /// <summary>
  /// Runs once before the first static member is used, creating the shared accessor and registering
  /// its branch.
  /// </summary>
  static LgCoreRuntimeData() {
   DebugAssert(Accessor == null, "Cannot initialize LgCoreRuntimeData after it has already been initialized!");
   
   Accessor = new EvbeNia.DataManagement.LgRuntimeAccessor("LgCoreRuntimeData");
  }

  public static void Start(string name) {
   Accessor.Start(name);
  }
  
  public static void Start(int index) {
   Accessor.Start(index);
  }
  
  public static void Stop() {
   Accessor.Stop();
  }
  
  public static string Name {
   get {
    return Accessor.Name;
   }
   set {
    Accessor.Name = value;
   }
  }
  
  public static int GetObjectCount() {
   return Accessor.Count();
  }
   
  public static bool ContainsObject(string name) {
   return Accessor.Contains(name);
  }
   
  public static void RemoveAll() {
   Accessor.Clear();
  }
   
  /// <summary>
  /// Private helpers through which the typed properties below reach the accessor; each one requires
  /// Start to have been called.
  /// </summary>
  private static void Set<T1>(string name, T1 value){ 
    Accessor.Set<T1>( name, value );
  }

  private static T1 Get<T1>(string name, T1 defaultValue){
    return Accessor.Get<T1>(name, defaultValue);
  }
  
  private static EvbeNia.DataManagement.LgRuntimeArray<T1> GetArray<T1>(string name, T1 defaultValue, int initialCapacity){
    
    return Accessor.GetArray<T1>(name, defaultValue, initialCapacity);
  }

  public static void Initialize() {
 
 
 
 }




 public static bool Update(string versionUpdatedFrom, string versionUpdatedTo) {
   
  return false;
  
 }

 
 
 
 
 

public static int Example {
 get{ 
  return Get<int>("Example", 0 );
 }
 set{ 
  Set<int>("Example", value );
 }
}

/// <summary>
/// Each access goes through GetArray, which returns the cached wrapper when this was the last array
/// fetched for the current instance.
/// </summary>
public static EvbeNia.DataManagement.LgRuntimeArray<bool> ExampleArray {
 get{ 
  return GetArray<bool>("ExampleArray", false, 5 );
 }
}

 /// <summary>
 /// Name-keyed access for fields that have no typed property, passed through the accessor as
 /// strings.
 /// </summary>
 public static void SetString(string name, string value) { 
  Set<string>(name, value);
 }
 
 public static string GetString(string name, string defValue) {
  
  
  return Get<string>(name, defValue);
 }

}
}
