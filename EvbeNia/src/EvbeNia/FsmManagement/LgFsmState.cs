/*
 * Abstract base for a state owned by an LgFsm. It forwards delta-time queries and SwapState to the
 * owning FSM and supplies empty virtual hooks for update, application, iGUI and input events. Its
 * name is its runtime type name, and it becomes persistent when its FSM is.
 */
using EvbeNia;
using EvbeNia.FsmManagement;
using iGUI;
using UnityEngine;

namespace EvbeNia.FsmManagement
{
	public abstract class LgFsmState : LgObject, iGUIListener, ILgInputListener
	{
		/// <summary>
		/// Owning FSM, also exposed as parentFsm. Every forwarding method dereferences it.
		/// </summary>
		protected LgFsm aw;
		protected LgFsm parentFsm { get { return aw; } }
		
		public LgFsmState(LgFsm fsm) : base("tempstate") 
		{
			// Replaces the placeholder "tempstate" name with the full type name.
			this.SetName(string.Empty + GetType()); // reset name with
			// fsmstate type if persitent, make us persitent
			if (fsm.IsPersistent() == true)
			{
				MakePersistent();
			}
			// A null fsm already throws NullReferenceException at IsPersistent, before this
			// assignment.
			aw = fsm;
		}
		
		public float GetDeltaTime()
		{
			return aw.GetDeltaTime();
		}
		
		public float GetDeltaTimeSinceLastState()
		{
			return aw.GetDeltaTimeSinceLastState();
		}
		
		/// <summary>
		/// The swap takes effect at the owner's next DoLateUpdate. Code after this call in the same
		/// callback still runs.
		/// </summary>
		protected void SwapState(LgFsmState state)
		{
			aw.SwapState(state);
		}

		protected void SwapState(LgFsmState state, bool overrideState)
		{
			aw.SwapState(state, overrideState);
		}

		#region State events
		/// <summary>
		/// The owner calls these only while no swap is pending.
		/// </summary>
		public virtual void DoUpdate() { }
		public virtual void DoPausedUpdate() { }
		/// <summary>
		/// Overriding this is what the owner's reflection check detects to put it on the
		/// fixed-update list.
		/// </summary>
		public virtual void DoPhysicsUpdate() { }
		
		public virtual void OnApplicationUnloadScene() { }
		
		public virtual void OnApplicationPaused() { }
		
		public virtual void OnApplicationResumed() { }
		
		public virtual void OnApplicationQuit() {}
		
		/// <summary>
		/// Called from the owner's DoLateUpdate just after the state timer is reset.
		/// </summary>
		public virtual void EnterState() { }
		
		/// <summary>
		/// Must remove this state from the input and iGUI listener lists. Debug builds assert this
		/// after it returns.
		/// </summary>
		public virtual void ExitState() { }
				
		#endregion State events
		#region iGUIListener functions
        // iGUI Listener functions
        public virtual bool iGUIMouseOutEvent(iGUI.iGUIElement caller) { return false; }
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
		#region input events
		/// <summary>
		/// Input defaults do nothing, and DoClick returns false.
		/// </summary>
		public virtual bool DoClick(Vector2 screenPos) { return false; }
		public virtual void DoAllClicks(Vector2 screenPos) { }
		public virtual void DoDoubleClick(Vector2 screenPos) { }
		public virtual void DoDragBegin(Vector2 screenPos) { }
		public virtual void DoDragging(Vector2 deltaPos, Vector2 screenPos) { }
		public virtual void DoDragEnd(Vector2 screenPos) { }
		
		#endregion
	}
}
