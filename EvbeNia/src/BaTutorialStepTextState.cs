using EvbeNia.FsmManagement;

//
// A tutorial step that shows one BaGameStrings text in the small tutorial popup; the text key
// also names the step. Left as it is, it goes away when the OK is pressed.
//
public class BaTutorialStepTextState : BaTutorialStepOKClickState
{
    private string textKey;
    private PopupCharacter character;
    private SmallPopupAlignment alignment;
    private bool showOKButton;
    protected bool shown;

    public BaTutorialStepTextState(LgFsm parent, string textKey, PopupCharacter character, SmallPopupAlignment alignment, bool showOKButton)
        : base(parent, textKey)
    {
        this.textKey = textKey;
        this.character = character;
        this.alignment = alignment;
        this.showOKButton = showOKButton;
    }

    /// <summary>
    /// The popup keeps its last answer after it closes, so only an OK given after this step has
    /// shown its own popup counts.
    /// </summary>
    protected override bool StepCompleted()
    {
        return shown && base.StepCompleted();
    }

    protected override void CallPopup()
    {
        BaPopupDialogueFsm.DisplayTutorialPopup(character, alignment, BaGameStrings.GetString(textKey), showOKButton);
        shown = true;
    }

    public override void EnterState()
    {
        shown = false;
        base.EnterState();
    }
}
