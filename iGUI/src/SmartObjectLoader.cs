/*
 * Loads GameObject prefabs from Resources/SmartObjects and caches them in a static dictionary
 * shared by all callers, trying the name with a Prefab suffix before the bare name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace iGUI{
	public class SmartObjectLoader {

		static Dictionary<string, GameObject> smartObjects = new Dictionary<string, GameObject>();

		public static GameObject getSmartObject(string name){
			if(smartObjects.ContainsKey(name)){
				return smartObjects[name];
			}else if(smartObjects.ContainsKey(name + "Prefab")){
				return smartObjects[name + "Prefab"];
			}

			GameObject go = Resources.Load ("SmartObjects/" + name + "Prefab") as GameObject;

			if(go == null){
				go =  Resources.Load ("SmartObjects/" + name) as GameObject;
			}


			if(go != null){
				// The cache key drops a trailing Prefab, so ButtonPrefab is stored as Button;
				// loads that fail are not cached and are retried on the next call.
				if(name.EndsWith("Prefab")){
					name = name.Substring(0,name.Length-6);
				}
				smartObjects[name] = go;
			}else{
				Debug.LogError("Prefab with name " + name + "Prefab cannot be found in iGUI/Resources/SmartObjects folder. Probably a prefab isn't generated for runtime.");
			}

			return go;

		}
	}
}
