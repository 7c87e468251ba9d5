using System;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.FsmManagement;

namespace EvbeNia.FsmManagement
{
	/// <summary>
	/// 
	///  a manager of LgFsms. this is a singleton class that listens to the core and calls the update and application functions on each LgFsm listener
	/// </summary>
	
	
	public class LgFsmManager : LgManager
	{
		/// <summary>
		/// Caps DoUpdate ticks at 30 per second, one every 1/30 of a second, or about 0.033 s.
		/// </summary>
		private const float UPDATES_PER_SECOND = 30.0f;
		
		float LastUpdateTime = 0f;
		
		LgListenerList fixedUpdateListeners = null;
		public static LgFsmManager onlyInstance = null;
		
		public LgFsmManager() : base("LgFsmManager")
		{
			LgBaseClass.DebugAssert(onlyInstance == null,
				"Multiple LgFsmManager instances not supported!");
			
			onlyInstance = this;
			// The list is created with 50 as its second argument.
			fixedUpdateListeners = new LgListenerList("FixedListeners", 50);
			// these listeners have to tick even when paused so make them persistent
			fixedUpdateListeners.MakePersistent();
		}
		
		public override void DoDestroy()
		{
			onlyInstance = null;
			fixedUpdateListeners = null;
			base.DoDestroy();
		}
		
		public static void PrintActiveFsms()
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			object[] fsms = onlyInstance.eventListeners.GetElementArray();
			// Counts instances per concrete type. For example, two machines of one type give
			// "[TypeName,2]".
			object[] activeFsms = onlyInstance.eventListeners.GetElementArray();
			for (int i = 0; i < activeFsms.Length; ++i)
			{
				LgFsm fsm = (LgFsm)activeFsms[i];
				string key = fsm.GetType().Name;
				int currentCount = 0;
				if (counts.ContainsKey(key))
				{
					currentCount = counts[key];
				}
				currentCount++;
				counts[key] = currentCount;
			}
			string keyValuePairs = string.Empty;
			foreach (KeyValuePair<string, int> p in counts)
			{
				 keyValuePairs += "[" + p.Key + "," + p.Value + "]";
			}
			LgBaseClass.DebugLog("Active FSM report (total of " + fsms.Length +"): " + keyValuePairs);
		}
		
		public void AddFixedUpdateFsm(LgFsm thisFsm)
		{
			if (false == fixedUpdateListeners.Contains(thisFsm))
			{
				fixedUpdateListeners.AddListener(thisFsm);	
			}
		}
		
		public void RemoveFixedUpdateFsm(LgFsm thisFsm)
		{
			fixedUpdateListeners.RemoveListener(thisFsm);
		}
			
		#region HLS events
		public override void DoUpdate()
		{
			// The clock is fixedTime, so the delta handed on is a whole number of fixed steps. For
			// example, with a 0.02 s step, 0.04 s passes the 0.033 gate.
			float time = UnityEngine.Time.fixedTime;
			float delta = 1f / UPDATES_PER_SECOND;
			if (time - LastUpdateTime >= delta)
			{
				object[] fsms = eventListeners.GetElementArray();
				for (int i = 0; i < fsms.Length; ++i)
				{
					LgFsm thisFsm = (LgFsm)fsms[i];
					thisFsm.DoUpdate(time - LastUpdateTime);
				}
				LastUpdateTime = time;
			}
		}
		
		public override void DoLateUpdate()
		{
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				thisFsm.DoLateUpdate();
			}
		}
		
		public override void DoPausedUpdate()
		{
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				// Skips machines removed by an earlier callback in this same pass.
				if (eventListeners.Contains(thisFsm) == true)
				{
					thisFsm.DoPausedUpdate();
				}
			}
			// mimick a single late update to help cleanup from paused update
			DoLateUpdate();
		}
		
		public override void DoFixedUpdate()
		{
			// run do fixedupdate on objects in the fixedupdate listener list
			object[] fsms = fixedUpdateListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				thisFsm.DoPhysicsUpdate();

				// if in one of the rare scenarios where there is a 
				// fsm that overrides FixedUpdate and the base call isn't made 
				// in your ownfsm, AND in the DoPhysicsUpdate you call SwapStte,
				// you've now "left" the FSM that would enter state, but remains
				// in fixed update list in the manager.  To fix this, 
				// call DoLateUpdate to put the
				// fsm back into its "inactive" state.
				// This becomes a maintenance issue though down the road that a 
				// FSM now can't do off state stuff in its fixedupdate
				if (thisFsm.IsExitingState() == true)
				{
					thisFsm.DoLateUpdate();
				}
			}
		}
		
		// in order to get the persistent fsms to send a load
		// level callback so they can be safely reinitialized to new referece data
		// persistent fsms need a little exception to the rule of events being sent
		// to currently loaded scenes.  Persistent Fsms given the callback will
		// be given the callback before anything else happens in the game.
		public override void DoOnApplicationLoadScene()
		{
			// Casts each listener to the persistent type; a listener that is not an
			// LgPersistentFsm yields null and is skipped.
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				// if it's not persistent, let it abort because scene will reload
				LgPersistentFsm pFsm = fsms[i] as LgPersistentFsm;
				if (pFsm != null) // is it persistent?
				{
					if (eventListeners.Contains(pFsm) == true) // only if name has changed will it be in listener array
					{
						pFsm.DoOnApplicationLoadScene();
					}
				}
			}
		}
		
		public override void DoOnApplicationUnloadScene()
		{
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				if (eventListeners.Contains(thisFsm) == true)
				{
					thisFsm.DoOnApplicationUnloadScene();
					// don't allow non-persistent fsms to stay in fixedupdate list!
		            if (thisFsm.IsPersistent() == false)
			        {
				 		// Non-persistent machines are dropped from fixed updates before the scene
				 		// goes away.
				 		fixedUpdateListeners.RemoveListener(thisFsm);
				    }
				}
			}
		}
		
		
		public override void DoOnApplicationPause()
		{
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				if (eventListeners.Contains(thisFsm) == true)
				{
					thisFsm.DoOnApplicationPaused();
				}
			}
		}
		
		public override void DoOnApplicationResume()
		{
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				if (eventListeners.Contains(thisFsm) == true)
				{
					thisFsm.DoOnApplicationResumed();
				}
			}
		}
		
		public override void DoOnApplicationQuit()
		{
			object[] fsms = eventListeners.GetElementArray();
			for (int i = 0; i < fsms.Length; ++i)
			{
				LgFsm thisFsm = (LgFsm)fsms[i];
				if (eventListeners.Contains(thisFsm) == true)
				{
					thisFsm.DoOnApplicationQuit();
				}
			}
		}
		#endregion
	}
}
