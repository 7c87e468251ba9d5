using EvbeNia.FsmManagement;

/// <summary>
/// The main-menu tutorial, told by the wizard from the "MenuTutorialString" texts on the title
/// screen: tax revenue, then the store and the quests screen, each until the player has been there.
/// </summary>
public class BaMainMenuTutorialFsm : BaTutorialBaseFsm
{
    public BaMainMenuTutorialFsm()
        : base("MainMenu")
    {
        stepList.Add(new TitleScreenStep(this, "MenuTutorialString:1"));
        stepList.Add(new StoreStep(this));
        stepList.Add(new QuestsStep(this));
    }

    /// <summary>
    /// Its popup waits for the title screen, since the other menu screens cover it.
    /// </summary>
    public class TitleScreenStep : BaTutorialStepTextState
    {
        public TitleScreenStep(LgFsm parent, string textKey) : base(parent, textKey, PopupCharacter.Wizard, SmallPopupAlignment.Center, true) { }

        protected override bool ShouldDisplay()
        {
            return BaMainMenuFsm.isTitleState();
        }
    }

    /// <summary>
    /// OK only closes the popup; the step stays until the store is visited, so it shows again on
    /// the next visit to the menu.
    /// </summary>
    public class StoreStep : TitleScreenStep
    {
        public StoreStep(LgFsm parent) : base(parent, "MenuTutorialString:2") { }

        protected override bool StepCompleted()
        {
            BaDataPlayer.Start("Guest");
            bool visited = BaDataPlayer.HasEverVisitedStore;
            BaDataPlayer.Stop();
            return visited;
        }
    }

    public class QuestsStep : TitleScreenStep
    {
        public QuestsStep(LgFsm parent) : base(parent, "MenuTutorialString:3") { }

        protected override bool StepCompleted()
        {
            BaDataPlayer.Start("Guest");
            bool visited = BaDataPlayer.HasEverVisitedQuests;
            BaDataPlayer.Stop();
            return visited;
        }
    }
}
