/*
 * Wraps a named branch of a shared JSON tree held by LgRuntimeVars so callers can read and write
 * typed fields of one instance at a time. An LgRuntimeAccessor is bound to one branch. Start
 * selects an instance by name or index, Get, Set and GetArray then work on that instance, and Stop
 * releases it, with asserts enforcing that order. LgRuntimeArray<T> wraps a JSON array node inside
 * an instance and converts its bool, number or string elements to and from T. Every accessor is
 * kept in one static list so the first started one can be reported for debugging.
 */
namespace EvbeNia.DataManagement{
      
      
      
      
      
      
      using System;
      using System.Collections.Generic;
      using EvbeNia.LGJSON;
      using System.Reflection;
      
      /// <summary>
      /// Snapshot of an accessor that has an instance started, built by debugGetFirstOpenAccessor;
      /// caller holds the GetCaller value recorded at Start, and InstanceIndex is the index as
      /// text, which is -1 when the instance was picked by an existing name.
      /// </summary>
      public class LgRuntimeDebugAccessorInfo {
    public string InstanceName;
    public string InstanceIndex;
    public string GroupName;
    public string caller;
    
    public LgRuntimeDebugAccessorInfo(string instanceName, string caller, string instanceIndex, string groupName) {
     this.InstanceName = instanceName;
     this.InstanceIndex = instanceIndex;
     this.GroupName = groupName;
     this.caller = caller;
    }
      }
      
      
      /// <summary>
      /// Typed view over a JSON array node; elements live in OurArray.list as JSONObject entries,
      /// and capacity is tracked separately from the list's actual count.
      /// </summary>
      public class LgRuntimeArray<T> : LgBaseClass{
  
  private JSONObject OurArray;
  /// <summary>
  /// Element kind chosen once by SetType from T; the indexer switches on it, so it must be set
  /// before any element is read or written.
  /// </summary>
  private JSONObject.Type OurArrayType;
  
  private T defaultValue;
  /// <summary>
  /// Number of elements the bounds asserts accept; raised by Add and replaced by
  /// ResetArrayToNewCapacity, while Length reports the real list count.
  /// </summary>
  private int capacity;
  
  /// <summary>
  /// Wraps an existing array node; capacity is taken from the elements already present, and
  /// defaultValue is kept only for later resets.
  /// </summary>
  public LgRuntimeArray(JSONObject arrayObj, T defaultValue) {
    OurArray = arrayObj;
    this.defaultValue = defaultValue;
    SetType();
    capacity = arrayObj.list.Count;
  }
  
  /// <summary>
  /// Builds a new array of initialCapacity copies of the default, parented to the instance node
  /// found by name in the branch. defaultValue must be stored before SetType, which may quote it,
  /// and SetType must run before InitArrayWithDefaults, which adds that value.
  /// </summary>
  public LgRuntimeArray(int initialCapacity, string InstanceName, string BranchName, T defaultValues) {
    OurArray = new JSONObject(JSONObject.Type.ARRAY);
    OurArray.parent = LgRuntimeVars.Branch_GetJsonNodeByName(BranchName, InstanceName);
    this.capacity = initialCapacity;
    defaultValue = defaultValues;
    SetType();
    InitArrayWithDefaults();
  }
  
  /// <summary>
  /// The list is cleared first so repeated resets don't append; with capacity 5 and default false
  /// the result is five false entries.
  /// </summary>
  private void InitArrayWithDefaults() {
   OurArray.list.Clear();
    OurArray.list.Capacity = capacity;
    for (int i = 0; i < capacity; ++i)
    {
      OurArray.AddField<T>(defaultValue);
   }
  }          
  
  /// <summary>
  /// Maps T to a JSON kind: bool to BOOL, double, float, short, int and long to NUMBER, string to
  /// STRING. For strings the default is wrapped in double quotes unless it already starts with one,
  /// so a null default becomes two quote characters and abc becomes abc inside quotes. Any other T
  /// asserts.
  /// </summary>
  private void SetType() {
    if (typeof(System.Boolean).IsAssignableFrom(typeof(T))) {
     OurArrayType = JSONObject.Type.BOOL;
    }
    else if (typeof(System.Double).IsAssignableFrom(typeof(T)) ||
       typeof(System.Single).IsAssignableFrom(typeof(T)) ||
       typeof(System.Int16).IsAssignableFrom(typeof(T)) ||
       typeof(System.Int32).IsAssignableFrom(typeof(T)) ||
       typeof(System.Int64).IsAssignableFrom(typeof(T))) {
     OurArrayType = JSONObject.Type.NUMBER;
    } else if (typeof(System.String) == typeof(T)) {
     OurArrayType = JSONObject.Type.STRING;
     if (defaultValue == null) {
     defaultValue = (T)((object)string.Empty);
     }
     string val = (string)((object)defaultValue);
     if (!val.StartsWith("\"")) {
     val = "\"" + val + "\"";
     }
     defaultValue = (T)((object)val);
    }else{
     DebugAssert(false, "LgRuntimeArray<T> constructor called with unknown or unusable type! " +
       "Accepted types: bool, int(s), double, string.! Had type: " + typeof(T).ToString());
    }                                      
  }
  
  /// <summary>
  /// Numbers are held as double in the node, so an int written as 7 is stored as 7.0 and read back
  /// through LgRuntimeVars.ConvertFromDouble&lt;T&gt;. Both accessors assert the index against
  /// capacity before touching the list.
  /// </summary>
  public T this[int index] {
   get { 
    DebugAssert((index < capacity), "ArrayOutOfBounds; trying to get index: "
    + index.ToString() + " of an array with capacity: " + capacity.ToString());
       // Stays default(T) when the kind falls through to the default branch.
       T returnVal = default(T);
       
       /* The reason for all of these issues is that we are returning a double ALWYS!  there is no int, or
        *  single or anything on the JSONObject side. We will alwys get a double.  But we have to provide the
        *  return type as the expected return type, even though it was insered into json as something totally
        *  different.
        */
    switch (OurArrayType)
    {
     case JSONObject.Type.BOOL:
      returnVal = (T)((object)((JSONObject)OurArray.list[index]).b);
      break;
     case JSONObject.Type.NUMBER:
       returnVal = LgRuntimeVars.ConvertFromDouble<T>(((JSONObject)OurArray.list[index]).n);
       break;
     case JSONObject.Type.STRING:
      returnVal = (T)((object)((JSONObject)OurArray.list[index]).str);
      break;
     default:
      DebugAssert(false, "Unfamiliar array type of array in BaRuntimeArrayWrapper Get Indexer");
      break;
    }
       return returnVal;
     }
     set {
    DebugAssert((index < capacity), "ArrayOutOfBounds; trying to set index: "
    + index.ToString() + " of an array with capacity: " + capacity.ToString());
    switch (OurArrayType)
    {
     case JSONObject.Type.BOOL:
      ((JSONObject)OurArray.list[index]).b = (System.Boolean)((object)value);
      break;
     case JSONObject.Type.NUMBER:
       ((JSONObject)OurArray.list[index]).n = System.Convert.ToDouble((object)value);
       break;
     case JSONObject.Type.STRING:
      ((JSONObject)OurArray.list[index]).str = (System.String)((object)value);
      break;
     default:
      DebugAssert(false, "Unfamiliar array type of array in BaRuntimeArrayWrapper Set Indexer");
      break;
    }
     }
    }
    
    /// <summary>
    /// Can differ from Capacity, since RemoveAt shrinks the list but leaves capacity as it was.
    /// </summary>
    public int Length
    {
     get
     {
      return this.OurArray.list.Count;
     }
    }
    
    public int Capacity
    {
     get
     {
      return this.capacity;
     }
    }
    
    /// <summary>
    /// Exposes the wrapped node so GetArray can attach a newly built array to its instance.
    /// </summary>
    public JSONObject Me
    {
     get
     {
      return OurArray;
     }
    }
    
    /// <summary>
    /// Grows capacity by one and appends; strings get the same quote wrapping as the default, so hi
    /// is stored as hi inside quotes.
    /// </summary>
    public void Add(T value) {
   capacity++;
    if (typeof(T) == typeof(System.String)) {
     string val = (string)((object)value);
     if (!val.StartsWith("\"")) {
      val = "\"" + val + "\"";
     }
     value = (T)((object)val);
    }
  
     OurArray.AddField<T>(value);
    }
    
    public void RemoveAt(int index)
    {
    DebugAssert((index < capacity), "ArrayOutOfBounds; trying to remove at index: "
    + index.ToString() + " when the array count is at: " + capacity.ToString());
   
   OurArray.list.RemoveAt(index);    
    }
    
    public void ResetArray()
    {
   InitArrayWithDefaults();
    }
    
    /// <summary>
    /// The new capacity is stored before rebuilding because InitArrayWithDefaults reads it; with 3
    /// the array becomes three default elements.
    /// </summary>
    public void ResetArrayToNewCapacity(int capacity)
    {
   this.capacity = capacity;
     InitArrayWithDefaults();
    }
  }  
      
      /// <summary>
      /// Binds to one branch of LgRuntimeVars and tracks which instance in it is open.
      /// </summary>
      public class LgRuntimeAccessor : LgBaseClass
      {

  /// <summary>
  /// GetCaller result recorded at Start, shown in the double-start assert message and in debug
  /// info.
  /// </summary>
  string startedInstanceName;
  bool StartedInstance;
  string InstanceName;
  /// <summary>
  /// -1 means no index; when non-negative it takes priority over InstanceName in Get, Set and
  /// GetArray.
  /// </summary>
  int InstanceIndex;
  string BranchName = null;
  /// <summary>
  /// Last array returned by GetArray and its name; a repeat request for the same name returns this
  /// object without searching the tree.
  /// </summary>
  object PreviousArray;
  string PrevioudArrayName;
  
  /// <summary>
  /// Shared by all accessors so debugGetFirstOpenAccessor can scan them; created on the first
  /// constructor call.
  /// </summary>
  static List<LgRuntimeAccessor> accessorList;
  
  public LgRuntimeAccessor(string branchName) {
    this.BranchName = branchName;
    PrevioudArrayName = string.Empty;
    LgRuntimeVars.AddBranch(BranchName);
    StartedInstance = false;
    startedInstanceName = string.Empty;
    
    if (accessorList == null) {
      accessorList = new List<LgRuntimeAccessor>();
    }
    
    if (!accessorList.Contains(this)) {
      accessorList.Add (this);
    }
  }
  
  /// <summary>
  /// Returns info for the first accessor, in registration order, that has an instance started, or
  /// null when none has or no accessor exists.
  /// </summary>
  public static LgRuntimeDebugAccessorInfo debugGetFirstOpenAccessor() {
    LgRuntimeDebugAccessorInfo info = null;
    if (accessorList != null) {
   foreach (LgRuntimeAccessor item in accessorList) {
    if (item.StartedInstance) {
     info = new LgRuntimeDebugAccessorInfo(item.InstanceName, item.startedInstanceName, item.InstanceIndex.ToString(), item.BranchName);
     break;
    }
   }
    }
    
    return info;
  }
  
  public void AddSelfToTree() {
    LgRuntimeVars.AddBranch(BranchName);
  }
  
  public void RemoveSelfFromTree() {
    LgRuntimeVars.RemoveBranchFromTree(this.BranchName);
  }
  
  //**************************GETTERS AND SETTERS FOR VARS*******************
  #region Getters and Setters
  public string MyBranch {
   get{
    return BranchName;
   }
  }

  /// <summary>
  /// Asserts nothing is open, marks the accessor started, then selects the instance; the flag is
  /// set before SetInstance because the index overload asserts it.
  /// </summary>
  internal void Start(string param_instanceName)
  {
   DebugAssert(!StartedInstance, startedInstanceName 
              + " is already operating on another instance '" 
              + InstanceName + "'. Call Stop() before operating on another instance");
   
   StartedInstance = true;
   startedInstanceName = GetCaller();
   SetInstance(param_instanceName);
  }
  
  internal void Start(int param_instanceIndex)
  {
   DebugAssert(!StartedInstance, startedInstanceName 
              + " is already operating on another instance at index " 
              + InstanceIndex.ToString() + ". Call Stop() before operating on another instance");
   
   StartedInstance = true;
   startedInstanceName = GetCaller();
    SetInstance(param_instanceIndex);    
  }
  
  /// <summary>
  /// Clears only the started flag and caller; the selected instance and array cache remain until
  /// the next SetInstance.
  /// </summary>
  internal void Stop()
  {
   
   DebugAssert(StartedInstance,
              GetCaller()
              +" calling Stop without starting an instance! You must start an instance before calling Stop!");
   
   StartedInstance = false;
   startedInstanceName = string.Empty;
  }

  /// <summary>
  /// Lookup order: by index when InstanceIndex lies within the branch's object count, else by name
  /// when InstanceName is non-empty, else a warning. A failed Try lookup also yields defaultValue.
  /// An instance opened by an existing name has index -1, so its fields are read by name.
  /// </summary>
  internal T1 Get<T1>(string varToGet, T1 defaultValue)
  {   
   DebugAssert(StartedInstance, "You didnt call start first." );
   
    T1 returnVal = defaultValue;
    
    if (InstanceIndex >= 0 && InstanceIndex < LgRuntimeVars.Branch_ObjectCount(BranchName))
    {
       if (!LgRuntimeVars.Branch_TryGetFieldByIndex<T1>(BranchName, varToGet, InstanceIndex, ref returnVal))
          {
            returnVal = defaultValue;
          }
    } else if (InstanceName != string.Empty)
    {
      if (!LgRuntimeVars.Branch_TryGetFieldByName<T1>(BranchName, varToGet, InstanceName, ref returnVal))
      {
   returnVal = defaultValue;
       }
    } else {
     DebugLogWarning("Unable to get " + varToGet + ". Most likely due to the instance not being set properly!");
    }
    
    return returnVal;
  }
  
  /// <summary>
  /// Reuses the previous wrapper when the name repeats; otherwise it scans the instance node's
  /// keys, where the last matching key wins. With no match a new array of initialCapacity defaults
  /// is created and stored on the node under arrayToGet, so the next lookup finds it.
  /// </summary>
  internal LgRuntimeArray<T> GetArray<T>(string arrayToGet, T defaultValues, int initialCapacity) {
    DebugAssert(StartedInstance, "You didnt call start first." );
    
    if (PrevioudArrayName == arrayToGet) {
      return (LgRuntimeArray<T>)PreviousArray;
    }
    
    JSONObject obj = null;
    
    if (InstanceIndex >= 0)
    {
      obj = LgRuntimeVars.Branch_GetJsonNodeByIndex(BranchName, InstanceIndex); 
    } else if (InstanceName != string.Empty) {
      obj = LgRuntimeVars.Branch_GetJsonNodeByName(BranchName, InstanceName);
    }
    
    DebugAssert(obj != null, "Holy crap! Could not find ourselves inside the json tree when trying to get an array!");
    
    JSONObject array = null;
    
    for (int i = 0; i < obj.keys.Count; ++i) {
      if (obj.keys[i].ToString() == arrayToGet) {
        array = (JSONObject)obj.list[i];
      }
    }
    
    LgRuntimeArray<T> returnVal = null;
    
    if (array != null) {
      returnVal = new LgRuntimeArray<T>(array, defaultValues);
    }else{
      returnVal = new LgRuntimeArray<T>(initialCapacity, InstanceName, this.BranchName, defaultValues);
      obj.SetField(arrayToGet, returnVal.Me);
    }
    
    PreviousArray = returnVal;
    PrevioudArrayName = arrayToGet;
    
    return returnVal;
  }
  
  /// <summary>
  /// Writes by index when InstanceIndex is non-negative, else by name; with neither set it only
  /// logs a warning.
  /// </summary>
  internal void Set<T1>(string varToSet, T1 value)
  {
   DebugAssert(StartedInstance, "You didnt call start first." );

    
    if (InstanceIndex >= 0)
    {
    LgRuntimeVars.Branch_SetFieldValueByIndex<T1>(BranchName, varToSet, InstanceIndex, value);
    } else if (InstanceName != string.Empty)
    {
      LgRuntimeVars.Branch_SetFieldValueByName<T1>(BranchName, varToSet, InstanceName, value);
    } else {
     DebugLogWarning("Unable to set " + varToSet + ". Most likely due to the instance not being set properly!");
    }
  }
    
  /// <summary>
  /// An existing name is selected by name alone, leaving InstanceIndex at -1; a new name is added
  /// to the branch and its returned index is kept, so later calls go by index.
  /// </summary>
  internal void SetInstance(string name)
  {
   ClearCurrentInstance();
    
    if (LgRuntimeVars.Branch_ContainsObjectWithName(BranchName, name)) {
      InstanceName = name;
    }else {
      InstanceName = name;
      InstanceIndex = LgRuntimeVars.Branch_AddInstanceByName(BranchName, name);
    }
  }
  
  /// <summary>
  /// Only existing indexes can be selected; an index at or past the object count asserts and leaves
  /// InstanceIndex at -1 after the clear.
  /// </summary>
  internal void SetInstance(int index)
  {
   DebugAssert(StartedInstance, "You didnt call start first." );
   
   ClearCurrentInstance();
    
    if(index >= LgRuntimeVars.Branch_ObjectCount(BranchName)) {
      DebugAssert(false, "Tried to access an index that is greater than what exists! You cannot 'set' by Index, please set by ID or Name!");
    } else {
      InstanceIndex = index;
    }
  }
  
  /// <summary>
  /// Resetting PrevioudArrayName here keeps GetArray from handing back the array wrapper of the
  /// previous instance.
  /// </summary>
  private void ClearCurrentInstance()
  {
    InstanceName = string.Empty;
    InstanceIndex = -1;
    PrevioudArrayName = string.Empty;
  }

  #endregion
  

  //****************************WRAPPER VARIABLES*************************
  #region BaRuntimeAccessor Vars
  // use this in all instances, just use the value of the json string "Name", or it will be
  // set internally to a default name.
  public string Name { 
      // Returns the cached instance name when known, else the stored Name field, defaulting to
      // item plus the branch count, such as item4 when four objects exist.
      get {
   DebugAssert(StartedInstance, "You didnt call start first." );
   
   if (InstanceName != string.Empty) {
    return InstanceName;
   }
   
   return this.Get<string>("Name", "item" + LgRuntimeVars.Branch_ObjectCount(BranchName).ToString());
    }
    // Stores Name in the instance and caches it in InstanceName, so the getter then returns it
    // without a lookup.
    set {
   DebugAssert(StartedInstance, "You didnt call start first." );
   
   this.Set<string>("Name", value);
   
   InstanceName = value;
    }
  }
  #endregion
  
  //*************************GENERIC FUNCTIONS FOR AVOIDING DUPE CODE*************************
  #region Generice Implementation Funcs  
  /// <summary>
  /// Clears the runtime var branch of all data.  In general, it's unsafe to use (i.e. only use
  /// if you're sure you want to blow away everything in the branch).  If you use it to 'reset'
  /// the branch, you'll need to recreate any structures you need for your logic.  Just a word
  /// of warning.
  /// </summary>
  public void Clear() {
   
   // Asserts the branch node exists before clearing it.
   EvbeNia.LGJSON.JSONObject rootNode = LgRuntimeVars.GetBranchNode(BranchName);
   DebugAssert(rootNode != null, "Could not find node for group: " + BranchName);
   rootNode.Clear();
  }
  
  public int Count() {
    return LgRuntimeVars.Branch_ObjectCount(BranchName);
  }
  
  /// <summary>
  /// Looks up the node through the Name property, which for an instance chosen by index reads the
  /// stored Name field.
  /// </summary>
  public string PrintInstanceNode() {
    DebugAssert(StartedInstance, "You must call start before PrintInstanceNode");
    return LgRuntimeVars.Branch_GetJsonNodeByName(BranchName, Name).print();
  }
  
  /// <summary>
  /// Reads a public property of this accessor by reflection and returns it as text, so
  /// GetValue("Name") returns the Name getter's result; an unknown name asserts.
  /// </summary>
  public string GetValue(string valueToGet) {
    DebugAssert(StartedInstance, "You didnt call start first." );
    
    PropertyInfo prop = this.GetType().GetProperty(valueToGet);
    
    DebugAssert(prop != null, "BaRuntimeAccessor does not have a property by the name of: " + valueToGet);
    
    return prop.GetGetMethod().Invoke(this, null).ToString();
  }
  
  /// <summary>
  /// True when the branch has a node for name; it does not need Start.
  /// </summary>
  public bool Contains(string name) {
   EvbeNia.LGJSON.JSONObject result = LgRuntimeVars.Branch_GetJsonNodeByName(BranchName, name);
   
   return (result != null);
  }
  
  #endregion
  
      }
}
