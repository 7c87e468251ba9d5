#define ENABLE_ASSERTS

using System;
using System.Collections.Generic;
using UnityEngine;
using EvbeNia.DataManagement;
using EvbeNia.FsmManagement;
using EvbeNia.Networking;
using EvbeNia.UI;

namespace EvbeNia
{
	/// <summary>
	/// The engine core: Create builds the managers and the persistent FSM once, LgCoreMonobehavior
	/// forwards every Unity callback to the Do* methods, which pass it on to the managers, and
	/// scene changes go through LoadLevel.
	/// </summary>
	public class LgCore : LgBaseClass
	{
		public static LgCore onlyInstance = null;
		public static EvbeNiaParams EngineParams = null;
		public static LgPersistentFsm CorePersistentFsm = null;
		
		/// <summary>
		/// Ticked in this order, which is the order of creation.
		/// </summary>
		List<LgManager> managers = new List<LgManager>();
		bool bPaused = false;
		
		/// <summary>
		/// Set from LoadLevel until the managers' load hooks have run for the new scene.
		/// </summary>
		bool bLevelLoadPending = false;
		List<AsyncOperation> additiveLoads = new List<AsyncOperation>();
		
		/// <summary>
		/// The order is forced by the constructors: every FSM needs the FSM manager, LgFsm checks the
		/// input and iGUI managers, the persistent FSM's constructor sends web requests and uses the
		/// service managers, the runtime vars may call back into the persistent FSM while loading, and
		/// the debug manager reads the runtime vars.
		/// </summary>
		public static void Create(EvbeNiaParams engineParams)
		{
			DebugAssert(onlyInstance == null, "Multiple LgCore instances not supported!");
			EngineParams = engineParams;
			onlyInstance = new LgCore();
			
			// Awake and OnEnable run inside AddComponent, so onlyInstance is set first.
			if (LgCoreMonobehavior.onlyInstance == null)
			{
				GameObject host = new GameObject("LgCoreMonobehavior");
				host.AddComponent<LgCoreMonobehavior>();
				UnityEngine.Object.DontDestroyOnLoad(host);
			}
			
			List<LgManager> managers = onlyInstance.managers;
			managers.Add(new LgFsmManager());
			managers.Add(new LgInputManager());
			managers.Add(new LgiGUIManager());
			managers.Add(new LgAnimationManager());
			managers.Add(new LgAssetManager());
			managers.Add(new LgAudioManager());
			managers.Add(new LgWebManager());
			managers.Add(new LgOnlineManager());
			if (engineParams.UseLgPurchaseManager)
			{
				managers.Add(new LgPurchaseManager());
			}
			if (engineParams.UseLgSocialNetworking)
			{
				managers.Add(new LgSocialNetworking());
			}
			if (engineParams.UseLgEtcetera)
			{
				managers.Add(new LgEtceteraWrapper());
			}
			if (engineParams.UseLgLandevoPublisherManager)
			{
				managers.Add(new LgLandevoPublisherManager());
			}
			
			CorePersistentFsm = (LgPersistentFsm)CreateFsmByName(engineParams.persistentFsmName);
			new LgRuntimeVars(engineParams.runtimeVarsVersionArray);
			managers.Add(new LgDebugManager());
			
			CorePersistentFsm.Start();
		}
		
		/// <summary>
		/// Makes, but does not start, the FSM of that class; a class whose constructor takes a name
		/// gets its class name.
		/// </summary>
		public static LgFsm CreateFsmByName(string className)
		{
			Type fsmType = Type.GetType(className);
			DebugAssert(fsmType != null, "No FSM class named " + className);
			if (fsmType.GetConstructor(Type.EmptyTypes) == null)
			{
				return (LgFsm)Activator.CreateInstance(fsmType, className);
			}
			return (LgFsm)Activator.CreateInstance(fsmType);
		}
		
		/// <summary>
		/// Ends the current scene (unload hooks, non-persistent objects destroyed, runtime vars saved,
		/// a fresh iGUI manager for the next scene) and loads the next one; its load hooks run on the
		/// first update after the engine has loaded it.
		/// </summary>
		public static void LoadLevel(string scene)
		{
			DebugLog("Loading level: " + scene, "LgCore");
			onlyInstance.ForEachManager(m => m.DoOnApplicationUnloadScene());
			LgObject.DestroyAllObjects();
			onlyInstance.ForEachManager(m => m.RemovedDestroyedListeners());
			if (!EngineParams.DontSavePrefsOnExit)
			{
				LgRuntimeVars.SaveRuntimeTree();
			}
			
			int iGUIIndex = onlyInstance.managers.IndexOf(LgiGUIManager.onlyInstance);
			LgiGUIManager.onlyInstance.DoDestroy();
			onlyInstance.managers[iGUIIndex] = new LgiGUIManager();
			
			onlyInstance.bLevelLoadPending = true;
			Application.LoadLevel(scene);
		}
		
		public static void LoadLevelAdditiveAsynch(string scene)
		{
			onlyInstance.additiveLoads.Add(Application.LoadLevelAdditiveAsync(scene));
		}
		
		/// <summary>
		/// True until the managers' load hooks have run for every load asked for.
		/// </summary>
		public static bool IsLoadingLevel()
		{
			return onlyInstance.bLevelLoadPending || onlyInstance.additiveLoads.Count > 0;
		}
		
		public static bool IsDebug()
		{
			return Debug.isDebugBuild;
		}
		
		public static bool IsEditor()
		{
			return Application.isEditor;
		}
		
		public static bool IsWeb()
		{
			return Application.isWebPlayer;
		}
		
		public static bool isMobile()
		{
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}
		
		/// <summary>
		/// In megabytes.
		/// </summary>
		public static int GetSystemMemory()
		{
			return SystemInfo.systemMemorySize;
		}
		
		/// <summary>
		/// Logs the exception as an error; it does not propagate further.
		/// </summary>
		public void HandleException(Exception ex)
		{
			DebugLogError("Exception: " + ex);
		}
		
		void ForEachManager(Action<LgManager> hook)
		{
			// By index, because LoadLevel swaps the iGUI manager while the managers are being ticked.
			for (int i = 0; i < managers.Count; i++)
			{
				hook(managers[i]);
			}
		}
		
		#region Unity callbacks (from LgCoreMonobehavior)
		public void DoAwake()
		{
		}
		
		public void DoStart()
		{
		}
		
		public void DoEnable()
		{
		}
		
		public void DoDisable()
		{
		}
		
		public void DoUpdate()
		{
			if (bLevelLoadPending && !Application.isLoadingLevel)
			{
				bLevelLoadPending = false;
				ForEachManager(m => m.DoOnApplicationLoadScene());
			}
			for (int i = additiveLoads.Count - 1; i >= 0; i--)
			{
				if (additiveLoads[i].isDone)
				{
					additiveLoads.RemoveAt(i);
					ForEachManager(m => m.DoOnApplicationLoadAdditiveScene());
				}
			}
			
			if (bPaused)
			{
				ForEachManager(m => m.DoPausedUpdate());
			}
			else
			{
				ForEachManager(m => m.DoUpdate());
			}
		}
		
		public void DoLateUpdate()
		{
			ForEachManager(m => m.DoLateUpdate());
		}
		
		public void DoFixedUpdate()
		{
			ForEachManager(m => m.DoFixedUpdate());
		}
		
		public void DoOnGUI()
		{
			ForEachManager(m => m.DoOnGUI());
		}
		
		public void DoOnApplicationPause(bool paused)
		{
			bPaused = paused;
			if (paused)
			{
				ForEachManager(m => m.DoOnApplicationPause());
			}
			else
			{
				ForEachManager(m => m.DoOnApplicationResume());
			}
		}
		
		/// <summary>
		/// Saves the runtime vars unless DontSavePrefsOnExit, then shuts the managers and the core
		/// down.
		/// </summary>
		public void DoOnApplicationQuit()
		{
			ForEachManager(m => m.DoOnApplicationQuit());
			if (!EngineParams.DontSavePrefsOnExit)
			{
				LgRuntimeVars.SaveRuntimeTree();
			}
			ForEachManager(m => m.DoDestroy());
			managers.Clear();
			onlyInstance = null;
		}
		#endregion
	}
}
