/*
 * Shows the level-up screen: the constructor prepares the GUI and audio, Start disables the debug
 * button and reaches MainState through an LgAdditiveLoadState loading "player_icons_additive". On
 * entry, MainState grants the stone reward, records a tracking event, fills in the portrait and
 * texts, and picks which bottom buttons to show from pending experience, the menu the player came
 * from, the stage and the player level. Button labels set by SetButtons are the same strings that
 * MainState's click handler compares, so the label doubles as the action key. The single instance
 * is kept in onlyInstance and cleared in Destroy.
 */
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using EvbeNia.HelperStates;
using iGUI;

///this menu is set up a bit diff from the rest
///components:
/// * frame: buttons and such created as normal.
/// * main portion:
///     ** Level Up:
///         1) Message text is shown.
///         2) Portrait is shown with the reward.
public class BaLevelUpScreenFsm : LgFsm
{
    private static BaLevelUpScreenFsm onlyInstance;
    //reward on level up:
    private const int STONE_PER_LEVEL_BASE = 1;

    private BaLevelUpScreenFsm.MainState mainState;

    //constructor
    public BaLevelUpScreenFsm() : 
        base("BaLevelUpScreenFsm")
    {
        // Player data is opened for the whole constructor and closed at its end.
        BaDataPlayer.Start("Guest");
        LgBaseClass.DebugAssert(BaLevelUpScreenFsm.onlyInstance == null, 
            "Can't create multiple BaLevelUpScreenFsm");
        BaLevelUpScreenFsm.onlyInstance = this;
        LgiGUIManager.Init();

        iGUIElement buttonContainer = LgiGUIManager.GetElement<iGUIElement>("ctn_Bottom");
        // Hides the children of the bottom container, with the name "none" given as the exception,
        // so no button shows until SetButtons enables some.
        LgiGUIManager.HideAllChildrenExcept(buttonContainer, "none");
        BaPersistentMenuAudioFsm.LoadAssets();
        //helper states
        this.mainState = new BaLevelUpScreenFsm.MainState(this);
        BaDataPlayer.Stop();
    }

    public override void Destroy()
    {
        BaLevelUpScreenFsm.onlyInstance = null;
        base.Destroy();
    }

    public override void Start()
    {
        base.Start();
        LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled(false);
        // MainState is not entered directly; it is wrapped in an LgAdditiveLoadState together with
        // the "player_icons_additive" name.
        this.SwapState(new LgAdditiveLoadState(this, this.mainState, "player_icons_additive"));
    }

    /// <summary>
    /// Sets the buttons on the menu.
    /// </summary>
    /// <param name="buttonLeftName">Button left name.</param>
    /// <param name="buttonRightName">Button right name.</param>
    public void SetButtons(string buttonLeftName, string buttonRightName)
    {
        // btn_right takes buttonRightName and btn_left takes buttonLeftName, even though the
        // variable names suggest otherwise.
        LgiGUICustomElement col1Button = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_right");
        LgiGUICustomElement col2Button = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_left");

        // Null or empty text disables the button; any other text becomes the label that the click
        // handler later matches exactly, so the strings must agree character for character.
        if (buttonRightName == null || buttonRightName.Length == 0)
        {
            col1Button.enabled = false;
        }
        else
        {
            col1Button.enabled = true;
            (col1Button as iGUIElement).label.text = buttonRightName;
        }

        if (buttonLeftName == null || buttonLeftName.Length == 0)
        {
            col2Button.enabled = false;
        }
        else
        {
            col2Button.enabled = true;
            (col2Button as iGUIElement).label.text = buttonLeftName;
        }
    }

    public static bool IsButtonName(iGUIElement button, string name)
    {
        return button.label.text == name;
    }

    #region States
    private class MainState : LgFsmState
    {
        protected BaLevelUpScreenFsm mainFsm;
        private float deltaTime = 0.0f;

        public MainState(LgFsm parent) : base(parent)
        {
            this.mainFsm = (BaLevelUpScreenFsm)parent;
        }

        /// <summary>
        /// button clicks for all elements
        /// </summary>
        /// <param name="caller"></param>
        /// <returns></returns>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool captured = false;
            // Only names containing btn_left or btn_right dispatch, and they dispatch on label
            // text, so the same action works on either side.
            if (caller.name.Contains("btn_left") || caller.name.Contains("btn_right"))
            {
                if (BaLevelUpScreenFsm.IsButtonName(caller, "Quests"))
                {
                    LgCore.LoadLevel("QuestScreen");
                }
                if (BaLevelUpScreenFsm.IsButtonName(caller, "Next Stage"))
                {
                    BaStaticArgs.StartNextStage();
                }
                if (BaLevelUpScreenFsm.IsButtonName(caller, "Store"))
                {
                    LgCore.LoadLevel("StoreScreen");
                }
                if (BaLevelUpScreenFsm.IsButtonName(caller, "LEVEL UP!"))
                {
                    // Applies the pending experience; a true levelUp reloads this screen so the
                    // next level is shown, and any other outcome is logged as a warning and sent
                    // to the store.
                    if (BaExperience.experienceToGive > 0.0f)
                    {
                        BaExperience.HandleExperienceGain(BaExperience.experienceToGive);
                        if (BaExperience.levelUp)
                        {
                            LgCore.LoadLevel("LevelUpScreen");
                        }
                        else
                        {
                            LgBaseClass.DebugLogWarning("Should not have hit this level up condition");
                            LgCore.LoadLevel("StoreScreen");
                        }
                    }
                    else
                    {
                        LgBaseClass.DebugLogWarning("Should not have hit this level up condition(2)");
                        LgCore.LoadLevel("StoreScreen");
                    }
                }
            }
            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup
                    (
                        BaGameStrings.GetString("HelpDialogLevelUp:Title"),
                        BaGameStrings.GetString("HelpDialogLevelUp:Body"),
                        BaGameStrings.GetString("GenericDialog:Acknowledge")
                        );
                // Only the help button marks the click as captured; the bottom-button branches
                // return false even when they load a scene.
                captured = true;
            }
            return captured;
        }

        public override void DoUpdate()
        {
            this.deltaTime += this.GetDeltaTime();
        }

        public override void EnterState()
        {
            BaDataPlayer.Start("Guest");
            BaDataGameInfo.Start("Guest");
            int stage = BaDataGameInfo.Stage;
            BaDataGameInfo.Stop();
            // Pending experience that will cause a level up overrides every other case and shows
            // just the right-hand "LEVEL UP!" button.
            if (BaExperience.experienceToGive > 0.0f && BaExperience.WillPlayerLevelUp(BaExperience.experienceToGive))
            {
                mainFsm.SetButtons(null, "LEVEL UP!");
            }
            else if (BaStaticArgs.EntryMenu == BaStaticArgs.MENU.StageSummary)
            {
                // After a stage summary, stage 1 offers Quests, while other stages offer Store and
                // Next Stage only above player level 2; for example stage 3 at level 2 shows only
                // the right-hand Store button.
                if (stage != 1 )
                {
                    if (BaDataPlayer.Level > 2 )
                    {
                        mainFsm.SetButtons("Store", "Next Stage");
                    }
                    else
                    {
                        mainFsm.SetButtons(null, "Store");
                    }
                }
                else
                {
                    mainFsm.SetButtons(null, "Quests");
                }
            }
            else
            {
                mainFsm.SetButtons(null, "Quests");
            }
            LgiGUIManager.onlyInstance.AddListener(this);

            //data preload for updates and calculations:
            string imageBundleName = BaDataPlayer.IconName;
            int stoneReward = STONE_PER_LEVEL_BASE;
            // Adds the reward every time this state is entered, while player data is still open
            // from the top of EnterState.
            BaDataPlayer.Stone += stoneReward;
            int newLevel = BaDataPlayer.Level;
            BaDataPlayer.Stop();
            // The event name carries the level, for example "LevelUp4" at level 4.
            BaPersistentFsm.TrackGameEvent("LevelUp" + newLevel, null);
            LgAudioManager.PlaySfx("Cheering");

            //state init:
            this.deltaTime = 0.0f;
            //set up dynamic images to be shown:
            iGUIImage icon = LgiGUIManager.GetElement<iGUIImage>("img_PlayerPortrait");
            icon.image = LgBaseClass.FindTexture(imageBundleName);            
            //set up the labels and text:
            string levelUpText = BaGameStrings.GetString("LvlUp:Header");
            // The reward amount and the currency name fill the placeholders of the "LvlUp:Content"
            // string.
            string rewardText = BaGameStrings.GetString("LvlUp:Content", stoneReward.ToString(), BaGameStrings.GetString("CurrencyLabel:Stone"));

            LgiGUIManager.GetElement<iGUILabel>("lbl_LevelUp").label.text = levelUpText;
            LgiGUIManager.GetElement<iGUILabel>("lbl_LevelUp").enabled = true;
            LgiGUIManager.GetElement<iGUILabel>("lbl_RewardText").label.text = rewardText;
            LgiGUIManager.GetElement<iGUILabel>("lbl_RewardText").enabled = true;
            LgiGUIManager.GetElement<iGUIImage>("img_Reward").enabled = true;

            // A review request is made only when the API reports itself available and not busy.
            if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
            {
                LgEtceteraWrapper.GetApi().AskForReview();
            }
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }
    }
    #endregion
}
