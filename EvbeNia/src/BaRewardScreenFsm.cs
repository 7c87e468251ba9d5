/*
 * Runs the reward screen as a one-state machine: Start registers it with the FSM manager, sets up
 * the GUI manager, and enters a tallying state that listens for GUI clicks and loads the quest
 * screen on Continue.
 */
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using iGUI;

public class BaRewardScreenFsm : LgFsm {
    public static BaRewardScreenFsm onlyInstance;

    // FSM States
    private TallyingScoreState tallyingScoreState;

    public BaRewardScreenFsm(string name) : base(name) {
		// The static field holds the most recently built instance.
		onlyInstance = this;
		tallyingScoreState = new TallyingScoreState(this);
	}

	public override void Start() {
		LgFsmManager.onlyInstance.AddListener(this);
		// Init runs before SwapState, whose EnterState uses LgiGUIManager.onlyInstance.
		LgiGUIManager.Init();
		SwapState(tallyingScoreState);
	}

    // In the tallying score state.
    public class TallyingScoreState : LgFsmState {
        protected BaRewardScreenFsm mainFsm;

        public TallyingScoreState(LgFsm parent) : base(parent) {
            this.mainFsm = (BaRewardScreenFsm) parent;
        }
        
        public override void DoUpdate() {

        }

        public override void EnterState() {
			LgiGUIManager.onlyInstance.AddListener(this);
        }

        public override void ExitState() {
			LgiGUIManager.onlyInstance.RemoveListener(this);
        }

		public override bool iGUIClickEvent(iGUIElement caller) {
			// Any element whose name contains Continue matches; returning true marks the click
			// handled.
			if ( caller.name.Contains("Continue") ) {
				LgCore.LoadLevel("QuestScreen");
				return true;
			}
			return false;
		}
    }
}
