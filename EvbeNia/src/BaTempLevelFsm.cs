/*
 * Runs a level-end screen. Start registers the machine with the FSM manager, initialises the GUI
 * manager and enters its only state. That state listens for GUI clicks only between EnterState and
 * ExitState. A click on an element whose name contains Win or Lose stores the outcome in
 * BaStaticArgs.Victory and loads StageSummary, while Menu loads TitleScreen.
 */
using System;
using System.Linq;
using UnityEngine;
using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;

public class BaTempLevelFsm : LgFsm
{
	public static BaTempLevelFsm onlyInstance;

	private EndLevelState endLevelState;

	public BaTempLevelFsm(string name) : base(name)
	{
		BaTempLevelFsm.onlyInstance = this;
		this.endLevelState = new EndLevelState(this);
	}

	public override void Start()
	{
		LgFsmManager.onlyInstance.AddListener(this);

		LgiGUIManager.Init();

		SwapState(this.endLevelState);
	}

	public class EndLevelState : LgFsmState
	{
		protected BaTempLevelFsm mainFsm;
		public EndLevelState(LgFsm parent) : base(parent)
		{
			this.mainFsm = (BaTempLevelFsm)parent;
		}

		public override void DoUpdate()
		{
		}

		public override void EnterState()
		{
			LgiGUIManager.onlyInstance.AddListener(this);
		}

		public override void ExitState()
		{
			LgiGUIManager.onlyInstance.RemoveListener(this);
		}

		public override bool iGUIClickEvent(iGUI.iGUIElement caller)
		{
            // The checks run in the order Win, Lose, Menu, so a name containing both Win and Lose
            // counts as a victory. Any other click returns false.
            if (caller.name.Contains("Win"))
			{
                BaStaticArgs.Victory = true;
				LgCore.LoadLevel("StageSummary");
				return true;
			}

            if (caller.name.Contains("Lose"))
			{
                BaStaticArgs.Victory = false;
				LgCore.LoadLevel("StageSummary");
				return true;
			}

			if (caller.name.Contains("Menu"))
			{
				LgCore.LoadLevel("TitleScreen");
				return true;
			}

			return false;
		}
	}
}
