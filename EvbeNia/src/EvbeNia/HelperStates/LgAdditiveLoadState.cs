/*
 * On entry this state starts an asynchronous additive load of each given scene. Once LgCore has
 * reported no level loading on ten updates, it swaps to the supplied next state.
 */
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.HelperStates;
using EvbeNia.DataManagement;


namespace EvbeNia.HelperStates
{
	public class LgAdditiveLoadState : LgFsmState
	{
		private string[] scenesToLoad;
		private LgFsmState nextState;
		/// <summary>
		/// Counts updates with no load in progress. It is not reset if loading resumes.
		/// </summary>
		private int delayCount = 0;
		
		public LgAdditiveLoadState(LgFsm parent, LgFsmState nextState, params string[] scenesToLoad) : base(parent)
		{
			this.scenesToLoad = scenesToLoad;
			this.nextState= nextState;
		}
		
		public override void DoUpdate()
		{
			if (LgCore.IsLoadingLevel() == false)
			{
				delayCount++;
				// The tenth idle update swaps. The pending swap then blocks further DoUpdate
				// calls, so SwapState runs once.
				if (delayCount >= 10)
				{
					LgBaseClass.DebugLog("Additive loading complete.", "LgCore");
					SwapState(nextState);
				}
			}
		
		}
		
		public override void EnterState()
		{
			base.EnterState();
			// With no scenes given, nothing loads and the swap follows ten updates.
			for (int i = 0; i < scenesToLoad.Length; ++i)
			{
				LgBaseClass.DebugLog("Additive load level begins: " + scenesToLoad[i], "LgCore");
				LgCore.LoadLevelAdditiveAsynch(scenesToLoad[i]);
			}
			// Reset on every entry so a reused instance waits again.
			delayCount = 0;
		}	
	}
}
