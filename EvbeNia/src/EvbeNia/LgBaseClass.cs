#define ENABLE_ASSERTS

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace EvbeNia
{
	/// <summary>
	/// Root of the engine classes: static logging, asserts, scene and texture lookups, random
	/// numbers, epoch time and string conversion, reachable unqualified from every subclass.
	/// </summary>
	public class LgBaseClass
	{
		static System.Random random = new System.Random();
		
		/// <summary>
		/// Compiled only into files that #define ENABLE_ASSERTS. A failed assert logs the message as
		/// an error, which stops the game in the editor (LgDebugManager.HandleDebugLogError), and
		/// throws nothing.
		/// </summary>
		[System.Diagnostics.Conditional("ENABLE_ASSERTS")]
		public static void DebugAssert(bool condition, string message)
		{
			if (!condition)
			{
				DebugLogError("Assert failed: " + message);
			}
		}
		
		/// <summary>
		/// Wraps a debug-only check: without DEBUG the call, and the evaluation of its argument, is
		/// compiled out.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		public static void DebugOnly(int ignored)
		{
		}
		
		public static void DebugLog(string msg)
		{
			DebugLog(msg, "Default");
		}
		
		/// <summary>
		/// Goes to the debug window, which drops channels switched off there, and to the console
		/// while LgDebugManager.bDebugOutput is set.
		/// </summary>
		public static void DebugLog(string msg, string channel)
		{
			if (LgDebugManager.onlyInstance != null)
			{
				LgDebugManager.onlyInstance.HandleDebugLog(msg, channel);
			}
			if (LgDebugManager.bDebugOutput)
			{
				Debug.Log("[" + channel + "] " + msg);
			}
		}
		
		public static void DebugLogWarning(string msg)
		{
			if (LgDebugManager.onlyInstance != null)
			{
				LgDebugManager.onlyInstance.HandleDebugLogWarning(msg);
			}
			Debug.LogWarning(msg);
		}
		
		public static void DebugLogWarning(string msg, string channel)
		{
			DebugLogWarning("[" + channel + "] " + msg);
		}
		
		public static void DebugLogError(string msg)
		{
			Debug.LogError(msg);
			if (LgDebugManager.onlyInstance != null)
			{
				LgDebugManager.onlyInstance.HandleDebugLogError(msg);
			}
		}
		
		public static GameObject FindGameObject(string name)
		{
			GameObject go = GameObject.Find(name);
			DebugAssert(go != null, "Could not find GameObject: " + name);
			return go;
		}
		
		/// <summary>
		/// Depth-first search of everything below parent; the first child with the name wins.
		/// </summary>
		public static Transform FindChildObject(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name != name)
				{
					child = FindChildObject(child, name);
				}
				if (child != null)
				{
					return child;
				}
			}
			return null;
		}
		
		public static GameObject FindChildObject(GameObject parent, string name)
		{
			Transform child = FindChildObject(parent.transform, name);
			DebugAssert(child != null, "Could not find child " + name + " of " + parent.name);
			return child != null ? child.gameObject : null;
		}
		
		/// <summary>
		/// Every object below parent with the name, in depth-first order.
		/// </summary>
		public static GameObject[] FindGameObjectChildrenByNameAsArray(GameObject parent, string name)
		{
			List<GameObject> found = new List<GameObject>();
			AddChildrenByName(parent.transform, name, found);
			return found.ToArray();
		}
		
		static void AddChildrenByName(Transform parent, string name, List<GameObject> found)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					found.Add(child.gameObject);
				}
				AddChildrenByName(child, name, found);
			}
		}
		
		public static Texture FindTexture(string name)
		{
			Texture texture = TryFindTexture(name);
			DebugAssert(texture != null, "Could not find texture: " + name);
			return texture;
		}
		
		/// <summary>
		/// Null when no loaded material uses a texture of that name.
		/// </summary>
		public static Texture TryFindTexture(string name)
		{
			return LgAssetManager.TryFindTexture(name);
		}
		
		public static float RandomFloat(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
		
		/// <summary>
		/// Both ends are included: RandomInt(0, 2) gives 0, 1 or 2.
		/// </summary>
		public static int RandomInt(int min, int max)
		{
			return random.Next(min, max + 1);
		}
		
		public static string RandomString(string[] options)
		{
			return options[RandomInt(0, options.Length - 1)];
		}
		
		public static double GetSecondsFromEpoch()
		{
			return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
		
		public static double GetMillisecondsFromEpoch()
		{
			return GetSecondsFromEpoch() * 1000.0;
		}
		
		/// <summary>
		/// A missing value (null) gives default(T).
		/// </summary>
		public static T ConvertString<T>(string s) where T : IConvertible
		{
			if (s == null)
			{
				return default(T);
			}
			if (typeof(T).IsEnum)
			{
				return (T)Enum.Parse(typeof(T), s);
			}
			return (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// Splits on separator, e.g. "1^2^3" with '^' gives {1, 2, 3}; null gives an empty array.
		/// </summary>
		public static T[] ConvertStringArray<T>(string s, char separator) where T : IConvertible
		{
			if (s == null)
			{
				return new T[0];
			}
			return Array.ConvertAll(s.Split(separator), ConvertString<T>);
		}
		
		/// <summary>
		/// Names the method that called the caller of GetCaller, for diagnostic messages.
		/// </summary>
		public static string GetCaller()
		{
			MethodBase method = new System.Diagnostics.StackFrame(2).GetMethod();
			return method == null ? "unknown" : method.DeclaringType + "." + method.Name;
		}
	}
}
