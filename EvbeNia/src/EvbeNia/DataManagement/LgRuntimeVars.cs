/*
 * Keeps one JSON tree of runtime variables in Unity PlayerPrefs and gives typed access to it. The
 * tree holds a "RuntimeVars" object of named branches, each an array of instance objects, plus
 * "Version" and "LastMod" fields at the root. Branch names may be registered statically before the
 * single instance exists; the constructor then builds a fresh tree or loads the saved one, binds
 * each registered name to its array node, and runs version-upgrade callbacks. Static accessors
 * resolve a branch, find an instance by index or by its "Name" field, and read or write typed
 * fields. Lookups use a case-insensitive breadth-first search whose queue and target are scratch
 * fields on the instance.
 */
using EvbeNia.LGJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace EvbeNia.DataManagement
{
	/// <summary>
	/// This is a system that allows us to store everything we have been 
	/// readjusting to build and test our games in an extremely easy to 
	/// use and easy to leverage manner. The dev/powerusers will be able
	/// to provide enourmous control and configuratibility for the game.
	/// </summary>
	public class LgRuntimeVars : LgBaseClass
	{
		#region BFS/DFS Initial Tools
		/// <summary>
		/// Selects the search mode in BFS_SetNextQueueNode; only NAME is handled there, so ID
		/// leaves the result null.
		/// </summary>
		public enum BFSType
		{
			ID = 0,
			NAME
		}
		#endregion

		#region Static Members
		/// <summary>
		/// The single live instance; every static accessor goes through it and asserts that it is
		/// set.
		/// </summary>
		private static LgRuntimeVars OnlyInstance = null;
		/// <summary>
		/// Maps each branch name to its array node inside Root. Keys may hold null values when
		/// AddBranch registered them before an instance existed; CreateTree and LoadTree fill them
		/// in. It is static so that those registrations survive until construction.
		/// </summary>
		private static Dictionary<string, JSONObject> Branches = null;
		#endregion

		#region Local Members
		/// <summary>
		/// Whole tree: {"RuntimeVars": {branch: [...], ...}, "Version": ..., "LastMod": ...}.
		/// </summary>
		private JSONObject Root = null;
		/// <summary>
		/// Path segments still to be resolved by DFS_GetObject; the first segment sits on top.
		/// </summary>
		private Stack<string> dfsPath = null;
		/// <summary>
		/// bfsQueue, bfsName and mustBeNameField are shared scratch state for one BFS at a time;
		/// the entry methods set them and BFS_SetNextQueueNode clears the queue and name at the
		/// end.
		/// </summary>
		private Queue<JSONObject> bfsQueue = null;
		private string bfsName = null;
		private bool mustBeNameField = false;
		/// <summary>
		/// Versions ordered oldest to newest; the last entry is stamped on new trees and is the
		/// target of upgrades, so the array needs at least one entry.
		/// </summary>
		private string[] VersionArray;
		#endregion

		/// <summary>
		/// Asserts the singleton, allocates the search state and immediately loads or creates the
		/// tree from PlayerPrefs. Branch names registered earlier are kept and bound during that
		/// load.
		/// </summary>
		public LgRuntimeVars(string[] versionArray)
		{
			DebugAssert(OnlyInstance == null, "LgRuntimeVars is a singleton! Only one instance of it may exist!");
			OnlyInstance = this;

			// provide space
			dfsPath = new Stack<string>();
			bfsQueue = new Queue<JSONObject>();
			if(Branches == null)
			{
				Branches = new Dictionary<string, JSONObject>();
			}
			VersionArray = versionArray;

			// ReLoadRuntimeTree asserts OnlyInstance, so the assignment above must come before
			// this call.
			ReLoadRuntimeTree();
		}

		#region Tree Construction
		/// <summary>
		/// Builds an empty tree: every registered branch gets an empty array under RuntimeVars and
		/// its Branches entry is repointed at that new node, so stale nodes from an earlier tree
		/// are dropped.
		/// </summary>
		private void CreateTree()
		{
			Root = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject runtimeRoot = Root.AddFieldAndReturn("RuntimeVars", new JSONObject(JSONObject.Type.OBJECT));
			// Keys are copied first because the loop assigns into Branches, which would change the
			// dictionary while it is being enumerated.
			List<string> branchNames = new List<string>(Branches.Keys);
			foreach (string branchName in branchNames)
			{
				Branches[branchName] = runtimeRoot.AddFieldAndReturn(branchName, new JSONObject(JSONObject.Type.ARRAY));
			}
			Root.AddField("Version", VersionArray[VersionArray.Length - 1]);
			Root.AddField("LastMod", GetMillisecondsFromEpoch());
		}

		/// <summary>
		/// Parses the saved text, finds RuntimeVars, and binds each registered branch to its saved
		/// node. Branches registered since the save get a new empty array. Saved branches that were
		/// never registered stay in the tree but have no Branches entry. Upgrades run last, so the
		/// map already points into the loaded tree when the callbacks run.
		/// </summary>
		private void LoadTree(string serializedTree)
		{
			Root = new JSONObject(serializedTree);
			JSONObject runtimeRoot = BFS_FindObjectWithName("RuntimeVars", Root);
			DebugAssert(runtimeRoot != null, "Could not find RuntimeVars inside a saved runtime string!");
			List<string> branchNames = new List<string>(Branches.Keys);
			foreach (string branchName in branchNames)
			{
				Branches[branchName] = BFS_FindObjectWithName(branchName, runtimeRoot);
				if (Branches[branchName] == null)
				{
					Branches[branchName] = runtimeRoot.AddFieldAndReturn(branchName, new JSONObject(JSONObject.Type.ARRAY));
				}
			}
			UpdateBranches();
		}

		/// <summary>
		/// Finds the saved version's index with an exact, case-sensitive match, then calls
		/// UpdateVarsCallback once for each consecutive pair up to the newest version. Example:
		/// array {"1.0","1.1","2.0"} with saved "1.1" gives index 1, one call ("1.1","2.0"), and
		/// the stamp becomes "2.0". A saved newest version makes no calls.
		/// </summary>
		private void UpdateBranches()
		{
			JSONObject versionField = BFS_FindObjectWithName("Version", Root);
			DebugAssert(versionField != null, "Could not find 'Version' in the runtime tree!");
			string savedVersion = versionField.str;
			int versionIndex = -1;
			for (int i = 0; i < VersionArray.Length; i++)
			{
				if (savedVersion == VersionArray[i])
				{
					versionIndex = i;
					break;
				}
			}
			DebugAssert(versionIndex >= 0, "Could not find our current version in the version array! Make sure v. " + savedVersion + " is valid and is in the version array!");

			// step through every version between the saved one and the newest
			for (; versionIndex < VersionArray.Length - 1; versionIndex++)
			{
				LgCore.CorePersistentFsm.UpdateVarsCallback(VersionArray[versionIndex], VersionArray[versionIndex + 1]);
			}
			// After the loop, versionIndex equals VersionArray.Length - 1, so the newest version
			// is written into the in-memory tree only.
			versionField.str = VersionArray[versionIndex];
		}

		/// <summary>
		/// Drops the instance and all branch registrations, so a later constructor passes the
		/// singleton assert but branch names must be registered again.
		/// </summary>
		public static void DestoryRuntimeVars()
		{
			if (OnlyInstance != null)
			{
				OnlyInstance.dfsPath = null;
				OnlyInstance.bfsQueue = null;
			}
			Branches = null;
			OnlyInstance = null;
		}
		#endregion

		#region -Branch Operations
		/// <summary>
		/// Before an instance exists, this only records the name with a null node for CreateTree or
		/// LoadTree to bind. Afterwards, it finds the branch under RuntimeVars or creates an empty
		/// array there. If the name is known but its node is detached, as after
		/// RemoveBranchFromTree during a save, the held node is attached again with its contents.
		/// </summary>
		internal static void AddBranch(string branchName)
		{
			// static init
			if (OnlyInstance == null)
			{
				if (Branches == null)
				{
					Branches = new Dictionary<string, JSONObject>();
				}
				if (!Branches.ContainsKey(branchName))
				{
					Branches.Add(branchName, null);
				}
			}
			// the class is already initialized
			else
			{
				JSONObject runtimeRoot = OnlyInstance.BFS_FindObjectWithName("RuntimeVars", OnlyInstance.Root);
				DebugAssert(runtimeRoot != null, "Could not find RuntimeVars inside a constructed Runtime tree??");
				// The search is breadth-first and case-insensitive; if no key under RuntimeVars
				// matches, it goes deeper and can return a nested node whose key or string value
				// matches.
				JSONObject branchJson = OnlyInstance.BFS_FindObjectWithName(branchName, runtimeRoot);
				if (!Branches.ContainsKey(branchName))
				{
					if (branchJson == null)
					{
						branchJson = runtimeRoot.AddFieldAndReturn(branchName, new JSONObject(JSONObject.Type.ARRAY));
					}

					DebugAssert(branchJson != null, "Was unable to find or add obejct to the runtime vars in the tree");
					Branches.Add(branchName, branchJson);
				}
				else
                {
					if(branchJson == null)
                    {
						// Puts the node stored in Branches back under RuntimeVars, so in-memory
						// data left out of a save is restored.
						runtimeRoot.AddField(branchName, Branches[branchName]);
					}
					else
                    {
						Branches[branchName] = branchJson;
                    }
                }
			}
		}

		/// <summary>
		/// Detaches the branch from its parent by reference. keys and list are parallel, so the
		/// same index is removed from both. The Branches entry is kept for AddBranch to reattach. A
		/// missing branch is only logged.
		/// </summary>
		internal static void RemoveBranchFromTree(string branchName)
		{
			JSONObject branchJson = GetBranchNode(branchName);
			if (branchJson != null)
			{
				JSONObject parent = branchJson.parent;
				for (int i = 0; i < parent.list.Count; i++)
				{
					if (parent.list[i] == branchJson)
					{
						parent.list.RemoveAt(i);
						parent.keys.RemoveAt(i);
						break;
					}
				}
			}
			else
			{
				DebugLog("Could not find branch to remove: " + branchName, "LgRuntimeVars");
			}
		}
		#endregion

		#region NetWork Formatting
		/// <summary>
		/// In seconds: a save rewrites the backup only when the last backup is older than this.
		/// </summary>
		private const double BACKUP_SAVE_TIME_INTERVAL = 300.0;
		/// <summary>
		/// PlayerPrefs keys are all derived from EngineParams.runtimeVarsName; the setters do
		/// nothing.
		/// </summary>
		private static string PREFNAME { get { return LgCore.EngineParams.runtimeVarsName; } set { } }
		private static string PREFNAME_BACKUP { get { return LgCore.EngineParams.runtimeVarsName + "_backup"; } set { } }
		private static string PREFNAME_BACKUP_TIMESTAMP { get { return LgCore.EngineParams.runtimeVarsName + "_backup_timestamp"; } set { } }

		public static string SerializeRuntime()
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");
			// Serializes whatever branches are attached at the moment of the call.
			return OnlyInstance.Root.print();
		}
		/// <summary>
		/// Deletes the saved key, builds an empty tree at the newest version and saves it. The
		/// backup key is left alone, so RestoreBackup can still recover the old data.
		/// </summary>
		public static void ResetRuntimeTree()
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");

			DeleteCurrentPrefs();

			OnlyInstance.CreateTree();

			SaveRuntimeTree();
		}
		/// <summary>
		/// Replaces the tree with the given text, running upgrades through LoadTree, then persists
		/// it.
		/// </summary>
		public static void LoadRuntimeTree(string serializedTree)
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");

			DeleteCurrentPrefs();

			OnlyInstance.LoadTree(serializedTree);

			SaveRuntimeTree();
		}

		/// <summary>
		/// With no saved string, creates and saves a new tree. Otherwise it loads without saving,
		/// so an upgraded version stamp is stored only at the next save.
		/// </summary>
		public static void ReLoadRuntimeTree()
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");

			string prefs = PlayerPrefs.GetString(PREFNAME, string.Empty);

			if (prefs == string.Empty)
			{
				OnlyInstance.CreateTree();
				SaveRuntimeTree();
			}
			else
			{
				OnlyInstance.LoadTree(prefs);
			}
		}

		public static void SaveRuntimeTree()
		{
			SaveRuntimeTreeExcludingBranches(LgCore.EngineParams.runtimeVarsIgnoreBranches);
		}

		/// <summary>
		/// Detaches excluded branches, serializes, writes, checks the write, maybe writes a backup,
		/// then reattaches. The reattach must come after serializing so excluded data stays out of
		/// the stored string but remains in memory.
		/// </summary>
		private static void SaveRuntimeTreeExcludingBranches(string[] branchesToExclude)
		{
			double currTime = GetSecondsFromEpoch();

			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");
			
			foreach (string b in branchesToExclude)
			{
				RemoveBranchFromTree(b);
			}

			string savedStructure = SerializeRuntime();
			// Only the string length serves as the check; the readback compares lengths.
			int checksum = savedStructure.Length;
			DebugLog("Saving Runtime: " + savedStructure, "LgRuntimeVars");
			PlayerPrefs.SetString(PREFNAME, savedStructure);
			PlayerPrefs.Save();
			DebugAssert(PlayerPrefs.GetString(PREFNAME).Length == checksum, "Runtime didnt save correctly!");

			// A missing timestamp reads as 0, so the first save always writes a backup.
			string backupTimeString = PlayerPrefs.GetString(PREFNAME_BACKUP_TIMESTAMP, "0.0");
			double backupTime = Convert.ToDouble(backupTimeString);

			// Example: last backup at 1000 s. At 1250 s, 1000 < 950 is false, so nothing is
			// written; at 1301 s, 1000 < 1001 is true, so the backup is written.
			if (backupTime < currTime - BACKUP_SAVE_TIME_INTERVAL)
			{
				DebugLog("Saving backup of prefs.", "LgRuntimeVars");
				PlayerPrefs.SetString(PREFNAME_BACKUP_TIMESTAMP, "" + currTime);
				PlayerPrefs.SetString(PREFNAME_BACKUP, savedStructure);
				PlayerPrefs.Save();
			}

			// With a live instance, AddBranch reattaches each node removed above.
			foreach (string s in branchesToExclude)
			{
				AddBranch(s);
			}
		}

		/// <summary>
		/// Deletes the current key and copies the backup string into it, resetting the backup
		/// timestamp. The in-memory tree is unchanged; this only changes what the next
		/// ReLoadRuntimeTree reads. With no backup, the key stays deleted and the next reload
		/// creates an empty tree.
		/// </summary>
		public static void RestoreBackup()
		{
			double currTime = GetSecondsFromEpoch();
			DeleteCurrentPrefs();
			string bkupPrefs = PlayerPrefs.GetString(PREFNAME_BACKUP, string.Empty);
			if (bkupPrefs.Length > 0)
			{
				PlayerPrefs.SetString(PREFNAME, bkupPrefs);
				PlayerPrefs.SetString(PREFNAME_BACKUP_TIMESTAMP, "" + currTime);
			}
		}

		public static void PrintSaveTime()
		{
			double currTime = GetSecondsFromEpoch();
			string bkupTimeStr = PlayerPrefs.GetString(PREFNAME_BACKUP_TIMESTAMP, string.Empty);
			if (bkupTimeStr.Length > 0)
			{
				// Minutes are rounded up: 90 s gives 1.5, logged as 2.
				double timeSinceBackupMins = Mathf.Ceil((float)((currTime - Convert.ToDouble(bkupTimeStr)) / 60.0));
				DebugLog("PrintSaveTime() Backup was at [" + bkupTimeStr + "=" + timeSinceBackupMins + "mins ago]", "LgRuntimeVars");
			}
			else
			{
				DebugLog("PrintSaveTime() No backup saved.", "LgRuntimeVars");
			}
		}

		private static void DeleteCurrentPrefs()
		{
			PlayerPrefs.DeleteKey(PREFNAME);
		}

		/// <summary>Provide the string to strip</summary>
		/// <param name="stringToStrip">The name of the string to strip</param>
		/// <returns>A string stripped of punction and others likewise</returns>
		public static string StripNonWordCharacters(string stringToStrip)
		{
			// Removes each run of characters other than letters, digits and underscore: "a-b c!"
			// becomes "abc".
			return Regex.Replace(stringToStrip, @"[\W]+", "");
		}

		public static string GetCurrentVersion()
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");
			JSONObject versionField = OnlyInstance.BFS_FindObjectWithName("Version", OnlyInstance.Root);
			DebugAssert(versionField != null,
				"'Version' does not exist inside the runtime structure. Danger Will Robinson! Danger! This should intrisically exist in the structure!");

			// Reads the in-memory value, which may be newer than the stored one.
			return versionField.str;
		}
		public static void UpdatedToVersion(string version)
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");
			JSONObject versionField = OnlyInstance.BFS_FindObjectWithName("Version", OnlyInstance.Root);
			DebugAssert(versionField != null,
				"'Version' does not exist inside the runtime structure. Danger Will Robinson! Danger! This should intrisically exist in the structure!");

			// Changes memory only; it persists with the next save.
			versionField.str = version;
		}
		public static double GetLastModifcationTime()
		{
			DebugAssert(OnlyInstance != null, "LgRuntimeVars must be instantiated before attempting its static functions!");
			JSONObject lastModField = OnlyInstance.BFS_FindObjectWithName("LastMod", OnlyInstance.Root);
			DebugAssert(lastModField != null,
				"'Version' does not exist inside the runtime structure. Danger Will Robinson! Danger! This should intrisically exist in the structure!");

			// LastMod is written only by CreateTree in this class, so a loaded tree keeps its
			// saved value.
			return lastModField.n;
		}

		public static string ReadStringFromPlayerPrefs()
		{
			// The default argument is evaluated before the call, so SerializeRuntime runs and
			// asserts the instance even when the key exists.
			string prefData = PlayerPrefs.GetString(PREFNAME, LgRuntimeVars.SerializeRuntime());
			return prefData;
		}

		#endregion

		#region Add Object To Branch
		// External Methods are assumed that they are non-general
		internal static int Branch_ObjectCount(string branchName)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");
			int count = 0;

			if (LgRuntimeVars.Branches.ContainsKey(branchName) && LgRuntimeVars.Branches[branchName] != null)
			{
				count = LgRuntimeVars.Branches[branchName].list.Count;
			}
			else
			{
				JSONObject nodeToAddTo = OnlyInstance.BFS_FindObjectWithName(branchName, OnlyInstance.Root);
				if (nodeToAddTo != null)
				{
					count = nodeToAddTo.list.Count;
				}
			}

			return count;
		}
		/// <summary>
		/// Conversion function to allow for us to convert a double into any other likeminded value
		/// (double, int, long, float, string, and bool are supported)
		/// </summary>
		/// <typeparam name="T"> Any value</typeparam>
		/// <param name="valueToConvert"> The double that we will be converting</param>
		/// <returns> The converted double -> returns default T if the conversion fails or T is unusable</returns>
		internal static T ConvertFromDouble<T>(double valueToConvert)
		{
			T valueOut = default(T);

			// Dispatches on the runtime type name. Types not listed, such as Boolean, log a
			// warning and return default(T).
			switch (typeof(T).Name)
			{
				case "Single":
					valueOut = (T)(object)System.Convert.ToSingle(valueToConvert);
					break;
				case "Double":
					valueOut = (T)(object)valueToConvert;
					break;
				case "Int32":
					// Convert rounds half to even and throws OverflowException out of range: 2.5
					// gives 2, 3.5 gives 4.
					valueOut = (T)(object)System.Convert.ToInt32(valueToConvert);
					break;
				case "Int16":
					valueOut = (T)(object)System.Convert.ToInt16(valueToConvert);
					break;
				case "Int64":
					valueOut = (T)(object)System.Convert.ToInt64(valueToConvert);
					break;
				case "String":
					valueOut = (T)(object)valueToConvert.ToString();
					break;
				default:
					DebugLogWarning("Unusual case of type: " + typeof(T).Name);
					break;
			}

			return valueOut;
		}
		/// <summary>
		/// Appends {"Name": instanceName} to the branch and returns its index. Duplicate names are
		/// not checked.
		/// </summary>
		internal static int Branch_AddInstanceByName(string branchName, string instanceName)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject newObj = new JSONObject(JSONObject.Type.OBJECT);
			newObj.AddField("Name", instanceName);
			return OnlyInstance.AddObjectToNode(newObj, branchName);
		}
		#endregion

		#region Find an Object In a Branch 
		/// <summary>
		/// True if anything under the branch, at any depth, has a key or string value equal to
		/// objectName, ignoring case.
		/// </summary>
		internal static bool Branch_ContainsObjectWithName(string branchName, string objectName)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");
			bool retVal = false;

			JSONObject JSONObject = GetBranchNode(branchName);
			if (JSONObject != null && OnlyInstance.BFS_FindObjectWithName(objectName, JSONObject) != null)
			{
				retVal = true;
			}
			return retVal;
		}
		/// <summary>
		/// True only when some object under the branch has a "Name" key whose value equals
		/// objectNameField, ignoring the value's case.
		/// </summary>
		internal static bool Branch_ContainsObjectWithNameField(string branchName, string objectNameField)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");
			bool retVal = false;

			JSONObject JSONObject = GetBranchNode(branchName);
			if (JSONObject != null && OnlyInstance.BFS_FindObjectWithNameField(objectNameField, JSONObject) != null)
			{
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// A key match returns the keyed child; a match on a string value returns the object that
		/// holds that value.
		/// </summary>
		internal static EvbeNia.LGJSON.JSONObject Branch_GetJsonNodeByName(string branchName, string nodeName)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject returnJson = null;
			JSONObject nodeWithinBranch = GetBranchNode(branchName);
			if (nodeWithinBranch != null)
			{
				returnJson = OnlyInstance.BFS_FindObjectWithName(nodeName, nodeWithinBranch);
			}

			return returnJson;
		}

		internal static JSONObject Branch_GetJsonNodeByIndex(string branchName, int index)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject returnJson = null;
			JSONObject nodeWithinBranch = GetBranchNode(branchName);
			if (nodeWithinBranch != null)
			{
				DebugAssert(index >= 0 && index < nodeWithinBranch.list.Count,
								"Invalid index passed into GetJsonNodeByIndex! (index: " + index + ", group: " + branchName + ")");

				returnJson = (JSONObject)nodeWithinBranch.list[index];
			}

			return returnJson;
		}

		/// <summary>
		/// Uses the bound node first, otherwise searches from Root, so an unregistered name can
		/// still resolve to any matching node in the tree.
		/// </summary>
		internal static JSONObject GetBranchNode(string branchName)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");
			JSONObject branchJson = null;

			if (Branches.ContainsKey(branchName) && Branches[branchName] != null)
			{
				branchJson = Branches[branchName];
			}
			else
			{
				branchJson = OnlyInstance.BFS_FindObjectWithName(branchName, OnlyInstance.Root);
			}

			return branchJson;
		}
		#endregion

		#region Get & Set Node Fields
		// Fancy Utility Methods for the Static Interface
		internal static bool Branch_TryGetFieldByIndex<T>(string branchName, string fieldName, int instanceIndex, ref T valueOut)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject branchJson = GetBranchNode(branchName);

			DebugAssert(branchJson != null,
							"Could not find group - " + branchName + " - inside of TryGetFieldByIndex! Please make sure the group exists!");
			DebugAssert(instanceIndex >= 0 && instanceIndex < branchJson.list.Count,
							"Bad index passed into TryGetFieldByIndex<T>! (" + instanceIndex + ") in group: " + branchName);

			JSONObject instanceNode = (JSONObject)branchJson.list[instanceIndex];
			JSONObject fieldNode = OnlyInstance.BFS_FindObjectWithName(fieldName, instanceNode);
			return OnlyInstance.TryGetFieldValue<T>(fieldNode, ref valueOut);
		}
		internal static bool Branch_TryGetFieldByName<T>(string branchName, string fieldName, string instanceName, ref T valueOut)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject branchJson = GetBranchNode(branchName);

			DebugAssert(branchJson != null,
							"Could not find group - " + branchName + " - inside of TryGetFieldByName! Please make sure the group exists!");

			// Here the instance must carry a matching "Name" field, not just any matching key or
			// value.
			JSONObject instanceNode = OnlyInstance.BFS_FindObjectWithNameField(instanceName, branchJson);

			DebugAssert(instanceNode != null,
							"Could not find instance - " + instanceName + " - inside of TryGetFieldByName! Please make sure the instance in group - " + branchName + " - exists!");

			JSONObject fieldNode = OnlyInstance.BFS_FindObjectWithName(fieldName, instanceNode);

			return OnlyInstance.TryGetFieldValue<T>(fieldNode, ref valueOut);
		}
		internal static bool TryGetFieldValueByNameInObject<T>(string fieldName, EvbeNia.LGJSON.JSONObject instanceObj, ref T valueOut)
		{
			DebugAssert(instanceObj != null, "Cannot get a field from a null json object!");
			// This method reads OnlyInstance without asserting it.
			JSONObject fieldNode = OnlyInstance.BFS_FindObjectWithName(fieldName, instanceObj);
			return OnlyInstance.TryGetFieldValue<T>(fieldNode, ref valueOut);
		}
		internal static void Branch_SetFieldValueByIndex<T>(string branchName, string fieldName, int instanceIndex, T value)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject branchJson = GetBranchNode(branchName);

			DebugAssert(branchJson != null,
							"Could not find group - " + branchName + " - inside of TryGetFieldByIndex! Please make sure the group exists!");
			DebugAssert(instanceIndex >= 0 && instanceIndex < branchJson.list.Count,
							"Bad index passed into TryGetFieldByIndex<T>! (" + instanceIndex + ") in group: " + branchName);
			
			JSONObject instanceNode = (JSONObject)branchJson.list[instanceIndex];
			// SetFieldInNode adds the field or replaces its current value.
			OnlyInstance.SetFieldInNode<T>(instanceNode, fieldName, value);
		}
		internal static void Branch_SetFieldValueByName<T>(string branchName, string fieldName, string instanceName, T value)
		{
			DebugAssert(OnlyInstance != null, "OnlyInstance is null, instatiate BaRuntime before calling its static functions!");

			JSONObject branchJson = GetBranchNode(branchName);

			DebugAssert(branchJson != null,
							"Could not find group - " + branchName + " - inside of TryGetFieldByIndex! Please make sure the group exists!");
			// This matches any key or string value equal to instanceName; a match on the "Name"
			// value returns the enclosing instance object.
			JSONObject instanceNode = OnlyInstance.BFS_FindObjectWithName(instanceName, branchJson);

			DebugAssert(instanceNode != null, "Could not find - " + instanceName + " - inside the group - " + branchName + " - !");

			OnlyInstance.SetFieldInNode<T>(instanceNode, fieldName, value);
		}
		#endregion

		#region Node Operations
		/// <summary>A generic adding method to add a node to the tree</summary>
		/// <param name="objectToAdd">The JSONObject node to add to the tree</param>
		/// <param name="nodeName">The name of the node to add to, can be a subnode (WILL CHANGE)</param>
		/// <returns>The index of the added object</returns>
		private int AddObjectToNode(JSONObject objectToAdd, string nodeName)
		{
			JSONObject nodeToAddTo = null;
			if (Branches.ContainsKey(nodeName) && Branches[nodeName] != null)
			{
				nodeToAddTo = Branches[nodeName];
			}
			else
			{
				nodeToAddTo = OnlyInstance.BFS_FindObjectWithName(nodeName, OnlyInstance.Root);
			}

			DebugAssert(nodeToAddTo != null,
							"Could not find the node; " + nodeName + ". Please make sure that the group exists before adding items to it!");

			foreach (JSONObject obj in nodeToAddTo.list)
			{
				if (obj.type == JSONObject.Type.NULL)
				{
					nodeToAddTo.list.Remove(obj);
					break;
				}
			}

			nodeToAddTo.Add(objectToAdd);

			return nodeToAddTo.list.Count - 1;
		}

		/// <summary>
		/// Stores bool as a bool node and every listed numeric type as a double. A string is
		/// wrapped in quotes unless it already starts with one, then handed to the
		/// JSONObject(string) constructor that LoadTree uses to parse text, so "abc" is stored as a
		/// JSON string. A null string throws at StartsWith.
		/// </summary>
		private void SetFieldInNode<T>(JSONObject instanceNode, string fieldName, T valueToSet)
		{
			DebugAssert(instanceNode != null, "NULL nodes cannot have fields! SetField<T>");

			if (typeof(Boolean).IsAssignableFrom(typeof(T)))
			{
				instanceNode.SetField(fieldName, new JSONObject((bool)(object)valueToSet));
			}
			else if (typeof(double) == typeof(T)
					 || typeof(float) == typeof(T)
					 || typeof(short) == typeof(T)
					 || typeof(int) == typeof(T)
					 || typeof(long) == typeof(T)
					 || typeof(float) == typeof(T))
			{
				// long values beyond 2^53 lose precision when stored as double.
				instanceNode.SetField(fieldName, new JSONObject(Convert.ToDouble(valueToSet)));
			}
			else if (typeof(T) == typeof(string))
			{
				string valueAsStr = (string)(object)valueToSet;
				if (!valueAsStr.StartsWith("\""))
					valueAsStr = "\"" + valueAsStr + "\"";
				instanceNode.SetField(fieldName, new JSONObject(valueAsStr));
			}
			else
			{
				// Any other type, such as uint or decimal, hits the assert and sets nothing.
				DebugAssert(false, "SetField<T> called with unknown or unusable type! Accepted types: bool, double, string.! Had type: " + typeof(T).ToString());
			}
		}

		/// <summary>
		/// BOOL and STRING values are cast directly, so T must match exactly or an
		/// InvalidCastException is thrown. NUMBER values go through ConvertFromDouble, so any
		/// supported numeric type or string works: 3.0 read as int gives 3. Other node types return
		/// false with valueOut at default.
		/// </summary>
		private bool TryGetFieldValue<T>(JSONObject field, ref T valueOut)
		{
			bool success = false;
			valueOut = default(T);
			if (field != null)
			{

				// if field is null, this operation failed
				switch (field.type)
				{
					case JSONObject.Type.BOOL:
						valueOut = (T)(object)field.b;
						success = true;
						break;
					case JSONObject.Type.NUMBER:
						valueOut = ConvertFromDouble<T>(field.n);
						success = true;
						break;
					case JSONObject.Type.STRING:
						valueOut = (T)(object)field.str;
						success = true;
						break;
				}
			}

			return success;
		}
		#endregion

		#region Searching By Value
		private JSONObject BFS_FindObjectWithNameField(string nameFieldValue, JSONObject startNode)
		{
			// The start node itself is tested first, then its children level by level.
			bfsQueue.Enqueue(startNode);
			bfsName = nameFieldValue.ToLower();
			mustBeNameField = true;
			return BFS_SetNextQueueNode(BFSType.NAME);
		}
		private JSONObject BFS_FindObjectWithName(string objectName, JSONObject startNode)
		{
			bfsQueue.Enqueue(startNode);
			bfsName = objectName.ToLower();
			mustBeNameField = false;
			return BFS_SetNextQueueNode(BFSType.NAME);
		}
		/// <summary>
		/// Dequeues until a node yields a match, then clears the queue and name so the next search
		/// starts empty even after an early return.
		/// </summary>
		private JSONObject BFS_SetNextQueueNode(BFSType searchType)
		{
			JSONObject queuedNode = null;

			switch (searchType)
			{
				case BFSType.NAME:
					{
						while (queuedNode == null && bfsQueue.Count > 0)
						{
							queuedNode = BFS_SearchQueuedNodeForName(bfsQueue.Dequeue());
						}
					}
					break;
			}

			bfsQueue.Clear();
			bfsName = string.Empty;

			return queuedNode;
		}
		/// <summary>
		/// Tests each node in a fixed order. First, a matching string node returns its parent; in
		/// name-field mode, the parent must hold that value under "Name". Second, a matching key
		/// returns that child, except in name-field mode. Otherwise all children are queued.
		/// Example in name-field mode for "gold" in {"Name":"Gold","Qty":5}: the object queues its
		/// children, the "Gold" node matches, and the object is returned.
		/// </summary>
		private JSONObject BFS_SearchQueuedNodeForName(JSONObject nodeToSearch)
		{
			if (nodeToSearch.type == JSONObject.Type.STRING && nodeToSearch.str.ToLower() == bfsName)
			{
				if (mustBeNameField)
				{
					JSONObject parent = nodeToSearch.parent;
					for (int i = 0; i < parent.keys.Count; i++)
					{
						// The "Name" key must match exactly, while the value is compared ignoring
						// case.
						if (parent.keys[i].ToString() == "Name" && ((JSONObject)parent.list[i]).str.ToLower() == bfsName)
						{
							return parent;
						}
					}
				}
				else
				{
					return nodeToSearch.parent;
				}
			}
			for (int i = 0; i < nodeToSearch.keys.Count; i++)
			{
				if (nodeToSearch.keys[i].ToString().ToLower() == bfsName && !mustBeNameField)
				{
					return ((JSONObject)nodeToSearch.list[i]);
				}
			}

			foreach (JSONObject obj in nodeToSearch.list)
			{
				bfsQueue.Enqueue(obj);
			}

			return null;
		}
		#endregion

		#region Searching By DFS
		/// <summary>
		/// Splits on '/', dropping empty segments, and pushes them in reverse so they pop in order:
		/// "Items/Sword/Damage" pops Items, then Sword, then Damage.
		/// </summary>
		private JSONObject DFS_GetObjectAtPath(string strPath, JSONObject startNode)
		{
			string[] path = strPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = path.Length - 1; i >= 0; i--)
			{
				dfsPath.Push(path[i]);
			}

			return DFS_GetObject(startNode);
		}
		/// <summary>
		/// Returns obj once the path is used up; otherwise it pops one segment. Arrays try each
		/// element with that segment. Objects first look for a key equal to it, ignoring case, and
		/// continue down with the rest. Failing that, they search children under keys containing
		/// "categor", "item" or "attribute" with the same segment. Number, string and bool nodes
		/// return themselves even if segments remain.
		/// </summary>
		private JSONObject DFS_GetObject(JSONObject obj)
		{
			if (dfsPath.Count < 1)
			{
				return obj;
			}

			string name = dfsPath.Pop();

			JSONObject go = null;

			switch (obj.type)
			{
				case JSONObject.Type.ARRAY:
					foreach (JSONObject o in obj.list)
					{
						go = DFS_GetObject(o, name);
						if (go != null)
							break;
					}
					break;
				case JSONObject.Type.OBJECT:
					{
						for (int i = 0; i < obj.keys.Count; i++)
						{
							if (name.ToLower() == obj.keys[i].ToString().ToLower())
							{
								go = DFS_GetObject((JSONObject)obj.list[i]);
								break;
							}
						}
						if (go == null)
						{
							for (int i = 0; i < obj.keys.Count; i++)
							{
								// "categor" matches both "category" and "categories".
								if (obj.keys[i].ToString().ToLower().Contains("categor"))
								{
									// a category exists here see if we can find the category with 
									// out modifing the name.
									go = DFS_GetObject((JSONObject)obj.list[i], name);
									if (go != null)
									{
										break;
									}
								}
								else if (obj.keys[i].ToString().ToLower().Contains("item"))
								{
									go = DFS_GetObject((JSONObject)obj.list[i], name);
									if (go != null)
									{
										break;
									}
								}
								else if (obj.keys[i].ToString().ToLower().Contains("attribute"))
								{
									go = DFS_GetObject((JSONObject)obj.list[i], name);
									if (go != null)
									{
										break;
									}
								}
								else
								{
									// ignore node
								}
							}
						}
						break;
					}
				case JSONObject.Type.NUMBER:
					return obj;
				case JSONObject.Type.STRING:
					return obj;
				case JSONObject.Type.BOOL:
					return obj;
				case JSONObject.Type.NULL:
					return null;
				default:
					break;
			}

			return go;
		}
		/// <summary>
		/// Resolves one segment without popping. A matching key descends into that child with the
		/// rest of the path. A string child equal to the segment means the segment named this
		/// object by its value, so the rest of the path continues from the object itself. Arrays
		/// recurse into each element.
		/// </summary>
		private JSONObject DFS_GetObject(JSONObject obj, string name)
		{
			JSONObject go = null;

			switch (obj.type)
			{
				case JSONObject.Type.ARRAY:
					foreach (JSONObject o in obj.list)
					{
						go = DFS_GetObject(o, name);
						if (go != null)
							break;
					}
					break;
				case JSONObject.Type.OBJECT:
					for (int i = 0; i < obj.keys.Count; i++)
					{
						if (name.ToLower() == obj.keys[i].ToString().ToLower())
						{
							go = DFS_GetObject((JSONObject)obj.list[i]);
							break;
						}
						else if (obj.list[i] != null)
						{
							JSONObject keyNode = (JSONObject)obj.list[i];
							if (keyNode.type == JSONObject.Type.STRING && keyNode.str.ToLower() == name.ToLower())
							{
								go = DFS_GetObject(obj);
								break;
							}
						}
					}
					break;
				case JSONObject.Type.NUMBER:
					return obj;
				case JSONObject.Type.STRING:
					return obj;
				case JSONObject.Type.BOOL:
					return obj;
				case JSONObject.Type.NULL:
					return null;
				default:
					break;
			}

			return go;
		}
		#endregion

		#region Public Testing Functions
		internal void TestAddStringValueToNode(string nodeName, string value)
		{
			// A key match yields the child value node, so its str is overwritten directly.
			JSONObject node = BFS_FindObjectWithName(nodeName, Root);
			DebugAssert(nodeName != null, "Could not find node p in TestAddStringValueToNode. p: " + nodeName);
			node.str = value;
		}

		internal string TestGetStringValueOfNode(string nodeName)
		{
			JSONObject node = BFS_FindObjectWithName(nodeName, Root);
			DebugAssert(nodeName != null, "Could not find node p in TestGetStringValueOfNode. p: " + nodeName);
			return node.str;
		}

		internal int TestNodeCount()
		{
			return GetNodeCount(Root);
		}

		/// <summary>
		/// Counts the node plus all descendants: {"a":1,"b":[2,3]} gives root 1 + a 1 + b 1 + 2
		/// elements = 5.
		/// </summary>
		private int GetNodeCount(JSONObject node)
		{
			int count = 1;
			foreach (JSONObject subNode in node.list)
			{
				count += GetNodeCount(subNode);
			}
			return count;
		}

		internal JSONObject TestFindObjectWithName(string name)
		{
			return BFS_FindObjectWithName(name, Root);
		}

		internal void TestRemoveBranch(string branchName)
		{
			JSONObject node = BFS_FindObjectWithName(branchName, Root);
			DebugAssert(branchName != null, "Could not find node p in TestRemoveBranch. p: " + branchName);
			JSONObject parent = node.parent;
			DebugAssert(parent != null, "Could not find the parent of node p in TestRemoveBranch. p: " + branchName);
			int key = -1;
			// Without a break, the last key equal to branchName, compared case-sensitively, is the
			// one removed; Branches is not updated.
			for (int i = 0; i < parent.keys.Count; i++)
			{
				if (parent.keys[i].ToString() == branchName)
				{
					key = i;
				}
			}
			DebugAssert(key != -1, "Did not find the corresponding index for node p: " + branchName);
			parent.keys.RemoveAt(key);
			parent.list.RemoveAt(key);
		}

		internal void TestAddObjectToBranch(string branchName, JSONObject jSONObject)
		{
			JSONObject node = BFS_FindObjectWithName(branchName, Root);
			DebugAssert(node != null, "Could not find branch p: " + branchName);
			// Appends straight to the node's list, bypassing the placeholder removal in
			// AddObjectToNode.
			node.list.Add(jSONObject);
		}

		internal void TestSetFieldInObjectOfBranch<T>(string branchName, string instanceName, string fieldName, T value)
		{
			Branch_SetFieldValueByName<T>(branchName, fieldName, instanceName, value);
		}

		/// <summary>
		/// Finds instanceName anywhere under the given object, then reads fieldName from it; a
		/// failure at either step trips an assert.
		/// </summary>
		internal T TestGetFieldValueInObjectOfBranch<T>(JSONObject Player, string instanceName, string fieldName)
		{
			T valueOut = default(T);
			JSONObject AttributeObject = BFS_FindObjectWithName(instanceName, Player);
			DebugAssert(AttributeObject != null, "Could not find " + instanceName + " (p) inside of the object we were looking at");
			DebugAssert(TryGetFieldValueByNameInObject<T>(fieldName, AttributeObject, ref valueOut), "Could not get the value " + fieldName + " out of " + instanceName);
			return valueOut;
		}
		#endregion
	}
}
