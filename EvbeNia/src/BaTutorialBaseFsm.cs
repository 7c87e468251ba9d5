using UnityEngine;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.FsmManagement;

//
// Base state for all steps to go from a basic virtual display function
// This will help keep this cleaner
//
public abstract class BaTutorialStepBaseState : LgFsmState
{
    protected BaTutorialBaseFsm mainFsm;
    private bool displayed;
    private string stepName;
    private float defaultDelay = 0.5f;

    public BaTutorialStepBaseState(LgFsm parent, string uniqueStepName)
        : base(parent)
    {
        mainFsm = (BaTutorialBaseFsm)parent;
        // The "Step:" prefix keeps step keys separate inside the saved parameter set.
        stepName = "Step:" + uniqueStepName;
    }

    public override void DoUpdate()
    {
        // Display Our Tutorial
        if (!displayed && this.ShouldDisplay())
        {
            // The popup is shown at most once per entry into the state, but completion is checked
            // on every frame whether or not the popup has been shown.
            this.CallPopup();
            displayed = true;
        }

        // Check for step completion
        if (StepCompleted())
        {
            WrapUpStep();
        }
    }

    /// <summary>
    /// Derived steps must override this method; the base version asserts and never completes.
    /// </summary>
    protected virtual bool StepCompleted()
    {
        LgBaseClass.DebugAssert(false, "StepCompleted not implemented. Please add completion conditions into this tutorial state");
        return false;
    }

    protected virtual bool AlreadyComplete()
    {
        return mainFsm.IsStepComplete(stepName);
    }

    private void WrapUpStep()
    {
        mainFsm.CompleteStep(stepName); // Mark as complete
        mainFsm.StartNextStep(); // Go to Next Step
    }

    /// <summary>
    ///  Can Be Overriden to allow for more complex dislay logic, e.g. prevent this step from displaying because main gui is hidden
    /// </summary>
    protected virtual bool ShouldDisplay()
    {
        return true;
    }

    protected virtual void CallPopup()
    {
        LgBaseClass.DebugAssert(false, "CallPopup not implemented. Please use this function to display the desired popup");
    }

    protected virtual void InitStep()
    {
        // Do any extra initialization here
    }

    public override void EnterState()
    {
        // If we are completing the step immediately, don't do anything
        // Otherwise call Init step to do something first
        if (StepCompleted() || AlreadyComplete())
        {
            WrapUpStep();
        }
        else
        {
            InitStep();
        }

        // This reset runs after any skip, so it is the last thing done on entry in both branches.
        displayed = false; // Flag: have not displayed this step yet
    }

    public override void ExitState()
    {
        // Always call this whenever exiting the frontend, just in case we still have a popup open
        BaPopupDialogueFsm.ForceHidePopup();
    }
}


//
// Base template for a tutorial step that goes away when the OK is pressed
//
public abstract class BaTutorialStepOKClickState : BaTutorialStepBaseState
{
    public BaTutorialStepOKClickState(LgFsm parent, string uniqueStepName)
        : base(parent, uniqueStepName)
    {
    }

    protected override bool StepCompleted()
    {
        // The step completes only when the popup reports OK; any other result keeps the step
        // active.
        if (BaPopupDialogueFsm.QueryPopup() == BaPopupDialogueFsm.PopupResult.OK)
        {
            return true;
        }

        return false;
    }
}


public abstract class BaTutorialBaseFsm : LgFsm
{
    // Base Helper to assit with keeping track of the steps of the tutorial
    protected int stepIndex;
    protected List<LgFsmState> stepList;

    // Internal Variables
    private string MyPrefKey = "TutorialThingy"; // Debug one. Unique each time
    private LgParamsArray runtimeParams = new LgParamsArray();

    public BaTutorialBaseFsm(string uniqueTutorialName)
        : base("BaTutorialBaseFsm")
    {
        stepList = new List<LgFsmState>();

        // Progress is saved per tutorial under the key "Tutorial:" plus the tutorial name; each
        // step is a flag inside the serialized params.
        MyPrefKey = "Tutorial:" + uniqueTutorialName;

        // Deserialize what we have
        BaDataPlayer.Start("Guest");
        // If nothing has been saved yet, an empty string is deserialized.
        runtimeParams.Deserialize(BaDataPlayer.GetString(MyPrefKey, string.Empty));
        BaDataPlayer.Stop();
    }

    public override void Start()
    {
        base.Start();

        // Reset our stepIndex and start the first one
        stepIndex = 0;
        // stepList must have at least one entry before Start is called; otherwise indexing element
        // 0 throws.
        SwapState(stepList[0]);
    }

    public void StartNextStep()
    {
        stepIndex++;
        if (stepIndex < stepList.Count)
        {
            SwapState(stepList[stepIndex]);
        }
        else
        {
            // After the last step the FSM has no active state.
            SwapState(null);
        }
    }

    public bool IsStepComplete(string stepName)
    {
        return runtimeParams.GetParamBool(stepName, false);
    }

    // Mark Step Complete (aka No Display)
    public void CompleteStep(string completedStep)
    {   
        // We only want to track the first time this step is completed.
        if (!runtimeParams.GetParamBool(completedStep, false)) 
        {
            BaPersistentFsm.TrackGameEvent(MyPrefKey + completedStep, null);
        }
    
        runtimeParams.SetParamBool(completedStep, true);
        // Progress is saved after every completion, so a quit mid-tutorial resumes at the first
        // step not yet done.
        SaveTutorialProgress();
    }

    // Internal Helper to serialize tutorial data into playerpref
    private void SaveTutorialProgress()
    {
        BaDataPlayer.Start("Guest");
        BaDataPlayer.SetString(MyPrefKey, runtimeParams.Serialize());
        BaDataPlayer.Stop();
    }
}
