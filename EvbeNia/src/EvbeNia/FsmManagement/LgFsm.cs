/*
 * Runs one current state at a time, plus a pending next state. SwapState only records the next
 * state and sets exitState. The old state's ExitState and the new state's EnterState both run
 * later, in DoLateUpdate. While a swap is pending, DoUpdate, DoPausedUpdate and DoPhysicsUpdate
 * skip the state. After each swap, a reflection check decides whether the FSM goes on
 * LgFsmManager's fixed-update list. In debug builds each state callback is followed by a check for
 * accessor start/stop calls left unpaired.
 */
using System;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.DataManagement;
using EvbeNia.UI;
using UnityEngine;
using System.Reflection;

namespace EvbeNia.FsmManagement
{
	public class LgFsm : LgObject, iGUIListener
	{
		
		protected LgFsmState CurrentState = null; // currently active state . no state == null
		private LgFsmState NextState = null; // state for next frame
		
		bool exitState = false; // is this fsm in the exit state sequence?
		bool bDebugFsm = false;
		/// <summary>
		/// Delta passed to the most recent DoUpdate.
		/// </summary>
		float deltaTimeSinceUpdate = 0f;
		/// <summary>
		/// Accumulates every DoUpdate delta and is reset to 0 when a state is entered. Three
		/// updates of 0.033 give 0.099.
		/// </summary>
		float deltaTimeSinceLastState = 0f;
		/// <summary>
		/// True only while DoPhysicsUpdate is running, so GetDeltaTime can tell which callback is
		/// asking.
		/// </summary>
		bool bIsInPhysicsUpdate = false;
		
		string CurrentStateClassName = null;
		
		public LgFsm(string name) : base(name)
		{
			// default to not debugging all fsms, can be turned on or off
			bDebugFsm = false;
		}
		
		/// <summary>
		/// Returns Time.fixedDeltaTime inside DoPhysicsUpdate and otherwise the last DoUpdate
		/// delta. States can therefore call it from either callback.
		/// </summary>
		public float GetDeltaTime()
		{
			float deltaTimeToReturn = deltaTimeSinceUpdate;
			if (bIsInPhysicsUpdate == true)
			{
				deltaTimeToReturn = Time.fixedDeltaTime;
			}
			return deltaTimeToReturn;
		}
		
		public float GetDeltaTimeSinceLastState()
		{
			return deltaTimeSinceLastState;
		}
		
		/// <summary>
		/// In debug builds it fetches the first runtime accessor still open and asserts with a
		/// message naming this FSM, the state, the callback context, the group, instance, index and
		/// original caller. The return value is always -1.
		/// </summary>
		int CheckVarsConsistency(string context)
		{
			if (LgCore.IsDebug() == true)
			{
				LgRuntimeDebugAccessorInfo info = LgRuntimeAccessor.debugGetFirstOpenAccessor();
				if (info != null)
				{
					string msg = GetName() + " in state " + GetCurrentStateName() + "." + context;
					msg += " didn't call start/stop pair correctly for ";
					msg += info.GroupName;
					msg += " when referencing instance " + info.InstanceName;
					msg += " at index " + info.InstanceIndex;
					msg += " start orininally called at " + info.caller;
					LgBaseClass.DebugAssert(false, msg);
				}
			}
			
			
			return -1;
		}
		
		#region events
		
		public void DoUpdate(float deltaTimeFromLastUpdate)
		{
			deltaTimeSinceUpdate = deltaTimeFromLastUpdate;
			// Time accumulates even on frames where the state itself is skipped.
			deltaTimeSinceLastState += deltaTimeSinceUpdate;
			// Once SwapState has been called, the outgoing state gets no more updates before it
			// exits.
			if (exitState == false && CurrentState != null && NextState == null)
			{
				CurrentState.DoUpdate();
				CheckVarsConsistency("DoUpdate");
			}
		}
		
        public void DebugFsm(bool bDebug)
		{
			bDebugFsm = bDebug;
		}
		
		public bool IsFsmDebugging()
		{
			return bDebugFsm;
		}
		
		/// <summary>
		/// Three steps in order: exit the old state, enter the new one, then update membership in
		/// the fixed-update list.
		/// </summary>
		public void DoLateUpdate()
		{
			// Saved before exitState is reset below. The fixed-update decision at the end only
			// runs after a swap.
			bool oldExitState = exitState;
			// exit current state if necessary
			if (exitState == true)
			{
				// CurrentState is null on the first swap or after a swap to null, so no ExitState
				// call is made then.
				if (CurrentState != null)
				{
					CurrentState.ExitState();
					if (LgCore.IsDebug() == true)
					{
						LgBaseClass.DebugOnly(CheckVarsConsistency("ExitState"));
						// ExitState is expected to remove the state from the input and iGUI
						// listener lists. Debug builds assert that it did.
						LgBaseClass.DebugAssert(LgInputManager.onlyInstance.IsListener(CurrentState) == false,
							"Left listener on list after exiting state!");
						LgBaseClass.DebugAssert(LgiGUIManager.onlyInstance.IsListener(CurrentState) == false,
							"Left listener on list after exiting state!");
					}
				}
				
				// A swap to null leaves the FSM with no state, and its name is recorded as "null".
				if (NextState == null)
				{
					if (bDebugFsm == true)
					{
					    LgBaseClass.DebugLog("WARNING: " + GetName() + " going to null state from: " + CurrentStateClassName);  
					}
					CurrentStateClassName = "null";
				}
				exitState = false;
				// Cleared here so that when no next state is pending the FSM stays stateless.
				CurrentState = null;
			}
			
			
			// enter next state if necessary
			if (NextState != null)
			{
				// SwapState sets NextState and exitState together, so entering a new state follows
				// an exit in the same call.
				CurrentState = NextState;
				NextState = null;
				if (CurrentState != null)
				{
					// Type.ToString gives the full namespace-qualified type name.
					CurrentStateClassName = string.Empty + CurrentState.GetType();
					// Reset before EnterState, so the new state measures time from its own entry.
					deltaTimeSinceLastState = 0f;
					CurrentState.EnterState();
					LgBaseClass.DebugOnly(CheckVarsConsistency("EnterState"));
					if (bDebugFsm == true)
					{
						LgBaseClass.DebugLog("FSM State Change: " + CurrentStateClassName);
					}
				}
			}
			// if the state changed, see if the new state overrides DoPhysicsUpdate, and if so,
			// add the fsm to the fixedupdate list to call DoFixedUpdate on the
			// manager itself.  If NOT, then when this change happens due to SwapState()
			//take off of maanger list so it doesn't do fixedupdate
			if (oldExitState == true)
			{
				if (CurrentState != null)
				{
					// GetMethod returns the most-derived public DoPhysicsUpdate. If its declaring
					// type is LgFsmState, the state did not override it and the FSM leaves the
					// fixed-update list. A state declaring its own override reports its own type,
					// and the FSM is added.
					MemberInfo mi1 = CurrentState.GetType().GetMethod("DoPhysicsUpdate");
					MemberInfo mi2 = typeof(LgFsmState).GetMethod("DoPhysicsUpdate");
					if (mi1.DeclaringType == mi2.DeclaringType)
					{
						LgFsmManager.onlyInstance.RemoveFixedUpdateFsm(this);
					}
					else
					{
						LgFsmManager.onlyInstance.AddFixedUpdateFsm(this);
					}
				}
				else
				{
					// With no state there is nothing to physics-update.
					LgFsmManager.onlyInstance.RemoveFixedUpdateFsm(this);
				}
			}
		}
		
		public void DoPausedUpdate()
		{
			if (exitState == false && CurrentState != null && NextState == null)
			{
				CurrentState.DoPausedUpdate();
				LgBaseClass.DebugOnly(CheckVarsConsistency("DoPausedUpdate"));
			}
		}
		
		public void DoPhysicsUpdate()
		{
			// The flag is raised only around this call so GetDeltaTime returns the fixed step.
			bIsInPhysicsUpdate = true;
			if (exitState == false && CurrentState != null && NextState == null)
			{
				CurrentState.DoPhysicsUpdate();
				LgBaseClass.DebugOnly(CheckVarsConsistency("DoPhysicsUpdate"));
			}
			bIsInPhysicsUpdate = false;
		}
		
		public void DoOnApplicationUnloadScene()
		{
			// Unlike the update callbacks, this does not check NextState. The FSM's own hook below
			// runs even with no state or during a swap. The same pattern holds for pause, resume
			// and quit.
			if (exitState == false && CurrentState != null)
			{
				CurrentState.OnApplicationUnloadScene();
				LgBaseClass.DebugOnly(CheckVarsConsistency("OnApplicationUnloadScene"));
			}
			OnApplicationUnloadScene();
		}
		
		public void DoOnApplicationPaused()
		{
			if (exitState == false && CurrentState != null)
			{
				CurrentState.OnApplicationPaused();
				LgBaseClass.DebugOnly(CheckVarsConsistency("OnApplicationPaused"));
			}
			OnApplicationPaused();
		}
		
		public void DoOnApplicationResumed()
		{
			if (exitState == false && CurrentState != null)
			{
				CurrentState.OnApplicationResumed();
				LgBaseClass.DebugOnly(CheckVarsConsistency("OnApplicationResumed"));
			}
			OnApplicationResumed();
		}
		
	
		public void DoOnApplicationQuit()
		{
			if (exitState == false && CurrentState != null)
			{
				CurrentState.OnApplicationQuit();
				LgBaseClass.DebugOnly(CheckVarsConsistency("OnApplicationQuit"));
			}
			OnApplicationQuit();
		}
		
		#endregion
		
		public void SwapState(LgFsmState newState)
		{
			SwapState(newState, false);
		}
		
		// use this to change the state to a new state. we will exit your current state, and enter a new state
		// next update.
		public void SwapState(LgFsmState newState, bool bOverride)
		{
			// Both branches end by replacing any pending state, so the last call in a frame wins.
			// Without the override flag a replacement logs warnings, and with it, plain debug
			// logs.
			if (bOverride == false)
			{
				if (NextState != null)
				{
					LgBaseClass.DebugLogWarning("NextState already set - are you calling SwapState twice in 1 frame for FSM: " + GetName());
					LgBaseClass.DebugLogWarning ("NextState was set to: " + NextState.ToString());
					if (newState != null)
					{
						LgBaseClass.DebugLogWarning(" is being set to: " + newState.ToString());
					}
					else
					{
						LgBaseClass.DebugLogWarning(" is being set to null. " );
					} 
				}
			}
			else
			{// override - clobber whatever was in the nextState, but print debug info for it if we ever
				// care to enable
				if (NextState != null)
				{
				    LgBaseClass.DebugLog("Overriding state for FSM: " + GetName());
				    LgBaseClass.DebugLog ("NextState was set to: " + NextState.ToString());
				    if (newState != null)
				    {
				    	LgBaseClass.DebugLog(" is being set to: " + newState.ToString());
				    }
				    else
				    {
				    	LgBaseClass.DebugLog(" is being set to null. " );
				    }
				}
			}
			// Passing null requests an exit into no state. Nothing changes until the next
			// DoLateUpdate.
			NextState = newState;
			exitState = true;
		}
		
		public string GetCurrentStateName()
		{
			return CurrentStateClassName;
		}
		
		public bool IsNullState()
		{
			// While a swap to null is pending CurrentState is still set, so this stays false until
			// DoLateUpdate runs.
			return ((CurrentState == null) && (NextState == null));
		}
		
		public bool IsExitingState()
		{
			return exitState;
		}
		
		public virtual void Start()
		{
			// Registration with the manager is what makes it call DoUpdate, DoLateUpdate and the
			// application events. Stop undoes it.
			LgFsmManager.onlyInstance.AddListener(this);
		}
		
		public virtual void Stop()
		{
			LgFsmManager.onlyInstance.RemoveListener(this);
		}
		
			
		public virtual void OnApplicationUnloadScene()
		{
		}
		
		public virtual void OnApplicationPaused()
		{
		}
		
		public virtual void OnApplicationResumed()
		{
		}
		
		public virtual void OnApplicationQuit()
		{
		}
		
		#region override Base Object
		public override void Destroy()
		{
			// Leaves the manager's listener and fixed-update lists before the base object is destroyed.
			Stop();
			LgFsmManager.onlyInstance.RemoveFixedUpdateFsm(this);
			base.Destroy();
		}
		#endregion
		
		#region Logging
		/// 
		/// temp logging
		/// 
		public void Log(string output)
		{
			// Output appears only after DebugFsm(true).
			if (bDebugFsm == true)
			{
				LgBaseClass.DebugLog(output);
			}
		}
		#endregion Logging	
		
		#region iGUIListener functions
        // iGUI Listener functions
        public virtual bool iGUIMouseOutEvent(iGUI.iGUIElement caller) { return false; }
        /// <summary>
        /// The default iGUIListener handlers all ignore the event and return false. Subclasses
        /// override only the ones they need.
        /// </summary>
        public virtual bool iGUIMouseOverEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIClickEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIDoubleClickEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIClickUpEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIClickDownEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIValueChangeEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIFocusEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIBlurEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUIEnterKeyEvent(iGUI.iGUIElement caller) { return false; }
        public virtual bool iGUITabChangeEvent(iGUI.iGUIElement caller) { return false; }
		#endregion iGUIListener functions	
	}
}
