namespace EvbeNia{
      
      
      
      
      
      
      using System.Collections.Generic;
      using UnityEngine;
      
      /// <summary>
      /// Named string parameters with typed helpers that store every value as text and parse it
      /// back on read.
      /// </summary>
      public class LgParamsArray : LgBaseClass
      {
   private Dictionary<string, string> ParamsDictionary = new Dictionary<string, string>();
   
   // built after reading params into dictionary
   List<string> keyList;
   
   public LgParamsArray() {}
   
   public int GetCount() {
       return ParamsDictionary.Count;
   }
   
   /// <summary>
   /// return the name of the Nth param
   /// </summary>
   /// <param name="int">Param index</param>
   /// <returns>string Name of param</returns>
   public string GetParamName(int index) {
    // The key list is built lazily and its order follows the dictionary's enumeration, which is
    // not guaranteed to be insertion order.
    if( keyList == null ) {
     keyList = new List<string>(ParamsDictionary.Keys);
    }
    
    DebugAssert(index < keyList.Count, "requested out of bounds key index");
    
    return keyList[index];
   }
   
   /// <summary>
   /// Set the specified parameter name with the specified value
   /// </summary>
   /// <param name="string">Name of parameter</param>
   /// <param name="string">value of parameter</param>
   public void SetParam(string name, string value) {
       if (ParamsDictionary.ContainsKey(name)) {
           ParamsDictionary[name] = value;
       } else {
           ParamsDictionary.Add(name, value);
           // Only adding a new key clears the cached key list; overwriting a value keeps key
           // positions unchanged.
           keyList = null;
       }
   }
   
   /// <summary>
   /// Set the specified parameter name with the specified int value
   /// </summary>
   /// <param name="string">Name of parameter</param>
   /// <param name="int">value of parameter</param>
   public void SetParamInt(string name, int value) {
       // Values go through ToString with the current culture, so floats and doubles may use a
       // comma decimal separator on some locales.
       SetParam(name, "" + value);
   }
   
   /// <summary>
   /// Set the specified parameter name with the specified bool value
   /// </summary>
   /// <param name="string">Name of parameter</param>
   /// <param name="bool">value of parameter</param>
   public void SetParamBool(string name, bool value) {
       SetParam(name, "" + value);
   }
   
   /// <summary>
   /// Set the specified parameter name with the specified float value
   /// </summary>
   /// <param name="string">Name of parameter</param>
   /// <param name="float">value of parameter</param>
   public void SetParamFloat(string name, float value) {
       SetParam(name, "" + value);
   }
   
   /// <summary>
   /// Set the specified parameter name with the specified double value
   /// </summary>
   /// <param name="string">Name of parameter</param>
   /// <param name="double">value of parameter</param>
   public void SetParamDouble(string name, double value) {
       SetParam(name, "" + value);
   }
   
   /// <summary>
   /// Retreive a parameter using a default value
   /// </summary>
   /// <param name="string">Parameter name</param>
   /// <param name="string">Default vale to use if the parameter was not found.  If not found, the parameter is added with this value.</param>
   public string GetParam(string name, string defaultVal) {
    string outputVal = defaultVal;
    
    // TryGetValue overwrites outputVal with null on a miss, so the default is assigned again after
    // inserting it.
    if ( !ParamsDictionary.TryGetValue(name, out outputVal) )
    {
     SetParam(name, defaultVal);
     outputVal = defaultVal;
    }
    
    return outputVal;
   }
   
   /// <summary>
   /// Retreive a paramater that should be an int using a default value
   /// </summary>
   /// <param name="string">Parameter name</param>
   /// <param name="int">Default vale to use if the parameter was not found.  If not found, the parameter is added with this value.</param>
   public int GetParamInt(string name, int defaultVal) {
       // int.Parse throws if the stored text is not an integer, for example a value set with
       // SetParam to any string.
       return int.Parse(GetParam(name, "" + defaultVal));
   }
   
   public bool GetParamBool(string name, bool defaultVal) {
       // Bool values are stored as "True" or "False" by the setter; bool.Parse accepts either
       // case.
       return bool.Parse(GetParam(name, "" + defaultVal));
   }
   
   public float GetParamFloat(string name, float defaultVal) {
       // Parsing uses the current culture, matching how the default was formatted, but text
       // written under another culture may fail or misread.
       return System.Single.Parse(GetParam(name, "" + defaultVal));
   }
   
   public double GetParamDouble(string name, double defaultVal) {
       return double.Parse(GetParam(name, "" + defaultVal));
   }
   
   /// <summary>
   /// Determine if a paramater has been set
   /// </summary>
   /// <param name="string">Parameter name</param>
   public bool IsParam(string paramName) {
       return ParamsDictionary.ContainsKey(paramName);
   }
   
   /// <summary>
   /// Serialize the params (name, value pairs) into a string to send or write to a file
   /// </summary>
   public string Serialize() {
       string outputString = string.Empty;
       
       foreach (KeyValuePair<string, string> iter in ParamsDictionary)
       {
           // Keys or values containing "==" or "~~" will not deserialize back into the same pairs.
           outputString += iter.Key + "==" + iter.Value + "~~";
       }
       
       return outputString;
   }
   
   // Serialized paramers have the format "name==value~~name==value~~..."
   public void Deserialize(string sourceString) {
       // Dropping empty entries makes the trailing "~~" from Serialize harmless; existing params
       // are merged, not cleared first.
       string[] pnvpairs = sourceString.Split(new string[] { "~~" }, System.StringSplitOptions.RemoveEmptyEntries);
       
       //Get each 'pair' and store them in the dictionary
       if (pnvpairs != null) {
           for(int i = 0; i < pnvpairs.Length; i++) {
               //Split the 'pair' around the "==" delimiter
               string[] pnvpair = pnvpairs[i].Split(new string[]{"=="}, System.StringSplitOptions.RemoveEmptyEntries);
               //If there was a value, then set it, otherwise, set an empty string
               if (pnvpair.Length == 2) {
                   // Pairs with more than two parts, from a value containing "==", fall through
                   // and store only the name with an empty value.
                   SetParam(pnvpair[0], pnvpair[1]);
               } else {
                   SetParam(pnvpair[0], string.Empty);
               }
           }
       }
   }
      }
}
