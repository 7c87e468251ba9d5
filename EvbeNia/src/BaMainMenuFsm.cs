/*
 * Runs the game's main menu as a state machine, with one nested state class per screen or prompt.
 * The constructor creates every state once, plus helper machines for the loyalty screen, title
 * bar, tutorial and environment. Start then picks the first state from saved player data. From
 * there the welcome or loyalty screen leads through an optional share prompt and the news panel
 * setup to the title screen. Options, feedback and share branch off the title screen and come back
 * to it. States reach the menu through their mainMenuFsm field and move on by calling SwapState on
 * it, and player data is read or written only between BaDataPlayer.Start("Guest") and
 * BaDataPlayer.Stop().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using iGUI;
using UnityEngine;

using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.Tweening;
using EvbeNia.UI;

public class BaMainMenuFsm : LgFsm, IMessageHandler
{
    #region Constants

    #endregion
    #region Member Data

    /// <summary>
    /// Set by the constructor and read by isTitleState, so that static check sees whichever menu
    /// was constructed last and needs one to have been constructed.
    /// </summary>
    public static BaMainMenuFsm onlyInstance;

    #endregion

    // Main Menu States
    private BaMainMenuFsm.LoyaltyScreenState loyaltyScreenState;
    private BaMainMenuFsm.TitleScreenState titleScreenState;
	private BaMainMenuFsm.OptionsScreenState optionsScreenState;
	private BaMainMenuFsm.ChallengeScreenState challengeScreenState;
    private BaMainMenuFsm.FeedbackState feedbackState;
    private BaMainMenuFsm.ShareState shareState;
    private BaMainMenuFsm.SetupNewsPanelState newsPanelState;
    private BaMainMenuFsm.WelcomeScreenState welcomeState;

    // Other Menu FSMs
    private BaLoyaltyScreenFsm loyaltyScreenFsm;
    /// <summary>
    /// Helper machines run beside this one: LoyaltyScreenState polls
    /// loyaltyScreenFsm.currentlyDisplayed to know when to move on, and WelcomeScreenState restarts
    /// titleBarFsm through StartTitleBar.
    /// </summary>
    private BaTitleBarFsm titleBarFsm;
    private BaEnvironmentFsm environmentFsm;
    private BaMainMenuTutorialFsm tutorialFsm;
    

    // Main Menu News
    protected iGUISlidePanel newsSlideManager;

    /// <summary>
    /// Each state is built once and reused for every later visit, so fields a state sets, such as
    /// the options checkboxes, persist between entries. Each state casts its parent back to
    /// BaMainMenuFsm, so only this type may be passed to them.
    /// </summary>
    public BaMainMenuFsm() : base("BaMainMenuFsm")
    {
        onlyInstance = this;

        // Main Menu States
        this.loyaltyScreenState = new BaMainMenuFsm.LoyaltyScreenState(this);
        this.titleScreenState = new BaMainMenuFsm.TitleScreenState(this);
        this.optionsScreenState = new BaMainMenuFsm.OptionsScreenState(this);
        this.challengeScreenState = new BaMainMenuFsm.ChallengeScreenState(this);
        this.feedbackState = new BaMainMenuFsm.FeedbackState(this);
        this.shareState = new BaMainMenuFsm.ShareState(this);
        this.newsPanelState = new BaMainMenuFsm.SetupNewsPanelState(this);
        this.welcomeState = new BaMainMenuFsm.WelcomeScreenState(this);

        // Other Menu FSMs
        this.loyaltyScreenFsm = new BaLoyaltyScreenFsm("Loyalty Screen");
        this.titleBarFsm = new BaTitleBarFsm("Title Bar");
        this.tutorialFsm = new BaMainMenuTutorialFsm();
        this.environmentFsm = new BaEnvironmentFsm("EnvironmentFsm");
        // The environment machine starts here, while the title bar and tutorial machines wait
        // until Start.
        this.environmentFsm.Start();

        // Menu audio assets are loaded before music is resumed.
        BaPersistentMenuAudioFsm.LoadAssets();
        BaPersistentMenuAudioFsm.MusicResume();
    }

    public override void Start()
    {
		// Registers with the FSM manager as a message handler; DoMessageEvent is empty, so
		// messages received this way have no effect.
		LgFsmManager.onlyInstance.AddListener(this);
		
        // Setup environment
        BaStaticArgs.EntryMenu = BaStaticArgs.MENU.TitleScreen;
        LgiGUIManager.Init();
        this.titleBarFsm.Start();
        this.tutorialFsm.Start(); // Tutorial before castle to ensure donot animations in tutorial
        BaStaticArgs.SetupCastle();

        // The player record stays open only long enough to read ChoseAvatar, so the value is kept
        // in a local before Stop.
        BaDataPlayer.Start("Guest");
        bool choseAvatar = BaDataPlayer.ChoseAvatar;
        BaDataPlayer.Stop();

        LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled( false );

        // For example, a player who never picked an avatar goes to the welcome screen. One who
        // picked an avatar and for whom IsFirstPlay is true goes straight to the news panel,
        // skipping the loyalty screen. Anyone else starts at the loyalty screen.
        if (!choseAvatar)
        {
            this.SwapState(this.welcomeState);
        }
        else
        {
            if (BaStaticArgs.IsFirstPlay())
            {
                this.SwapState(this.newsPanelState);                
            }
            else
            {                
                this.SwapState(this.loyaltyScreenState);
            }
        }
    }

    /// <summary>
    /// Nothing is torn down here, and the helper machines are not stopped by this method.
    /// </summary>
    public override void Stop()
    {
    }

    /// <summary>
    /// Restarts the title bar by stopping and then starting it, so its Start logic runs again;
    /// WelcomeScreenState calls this on exit after the avatar is stored.
    /// </summary>
    public void StartTitleBar() 
    {
        if ( this.titleBarFsm != null )
        {
            this.titleBarFsm.Stop();
			this.titleBarFsm.Start();
        }
    }


    /// <summary>
    /// Compares state references, so this is true only while the single titleScreenState instance
    /// is current.
    /// </summary>
    public static bool isTitleState()
    {
        return onlyInstance.CurrentState == onlyInstance.titleScreenState;
    }

    public void DoMessageEvent(string message)
    {
    }

    /// <summary>
    /// True only when all three hold: the last prompt was on a different day of the year, the
    /// player is level 6 or higher, and they have not emailed a friend. For example, level 7, last
    /// prompted on day 40, today day 41, not emailed gives true. After ShareState.EnterState stamps
    /// day 41, it gives false for the rest of that day.
    /// </summary>
    protected bool ShouldPromptForFriendEmail()
    {
        BaDataPlayer.Start("Guest");
        bool rsp;
        if (BaDataPlayer.LastPromptedToEmailFriend != DateTime.Now.DayOfYear && BaDataPlayer.Level >= 6 && !BaDataPlayer.HasEmailedFriend)
            rsp = true;
        else
            rsp = false;
        BaDataPlayer.Stop();
        return rsp;
    }


    #region MainMenu States

    /// <summary>
    /// Options screen where the player mutes music or sound effects and reaches links, sharing, the
    /// offer wall and help.
    /// </summary>
    public class OptionsScreenState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;

        iGUICheckboxGroup chkbxMusic;
        iGUICheckboxGroup chkbxSound;

        public OptionsScreenState(LgFsm parent) : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }

        public override void DoUpdate() { }
		
        /// <summary>
        /// Shows the options containers, hides the utility buttons, currency and reset-icon button,
        /// and fills the labels from the localized string table.
        /// </summary>
        public override void EnterState() 
        { 
            LgBaseClass.DebugLog("Enter Options");

            LgiGUIManager.onlyInstance.AddListener(this);
            LgiGUIManager.GetElement<iGUIContainer>("OptionsScreen").setEnabled(true);
            LgiGUIManager.GetElement<iGUIContainer>("TitleBar").setEnabled(true);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_CurrentScreen").setEnabled(true);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_UtilityButtons").setEnabled(false);
            LgiGUIManager.GetElement<iGUIImage>("img_TitleImage").setEnabled(true);
            
            // Hide currency container
            LgiGUIManager.GetElement<iGUIContainer>("ctn_Currency").setEnabled(false);
            
            // Options Localization
            LgiGUIManager.GetElement<LgiGUICustomElement>("OptResetIcon").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomElement>("OptResetIcon").label.text = BaGameStrings.GetString("OptionsDialogButtonResetIconLbl");
            LgiGUIManager.GetElement<LgiGUICustomElement>("OptionsBack").label.text = BaGameStrings.GetString("OptionsDialogButtonBackToGameLbl");
            LgiGUIManager.GetElement<LgiGUICustomElement>("OptMoreGames").label.text = BaGameStrings.GetString("OptionsDialogButtonOfferwallLbl");

            // The checkbox references are kept in fields because iGUIValueChangeEvent reads their
            // values[0]; they are only set once this method has run.
            this.chkbxMusic = LgiGUIManager.GetElement<iGUICheckboxGroup>("ChkBxMuteMusic");
            this.chkbxSound = LgiGUIManager.GetElement<iGUICheckboxGroup>("ChkBxMuteSoundFX");

            BaDataPlayer.Start("Guest");
            
            GUIContent checkboxMusicContent = new GUIContent(BaGameStrings.GetString("OptionsDialogCheckboxMusicAction"));
            this.chkbxMusic.label.text = BaGameStrings.GetString("OptionsDialogCheckboxMusicLbl");
            // Options are cleared before one is added, so each entry leaves exactly one option.
            // Index 0 then holds the saved muted flag, with checked meaning muted.
            this.chkbxMusic.removeAll();
			this.chkbxMusic.addOption( checkboxMusicContent );
            this.chkbxMusic.values[0] = BaDataPlayer.MusicMuted;

            GUIContent checkboxSoundFXContent = new GUIContent(BaGameStrings.GetString("OptionsDialogCheckboxSoundFXAction"));
            this.chkbxSound.label.text = BaGameStrings.GetString("OptionsDialogCheckboxSoundFXLbl");
            this.chkbxSound.removeAll();
            this.chkbxSound.addOption( checkboxSoundFXContent );
            this.chkbxSound.values[0] = BaDataPlayer.SoundFXMuted;

            BaDataPlayer.Stop();
        }

        /// <summary>
        /// Reverses the visibility changes made in EnterState and stops receiving GUI events.
        /// </summary>
        public override void ExitState() 
        { 
            LgiGUIManager.onlyInstance.RemoveListener(this); 
            LgiGUIManager.GetElement<iGUIContainer>("OptionsScreen").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("TitleBar").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_CurrentScreen").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_UtilityButtons").setEnabled(true);
            LgiGUIManager.GetElement<iGUIImage>("img_TitleImage").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_Currency").setEnabled(true);
        }

        /// <summary>
        /// Writes the saved flag only when it differs from the checkbox, then applies the saved
        /// flag to the audio manager. For example, box checked and MusicMuted false sets MusicMuted
        /// to true and calls MuteMusic(true); box checked and already muted writes nothing but
        /// still calls MuteMusic(true).
        /// </summary>
        public override bool iGUIValueChangeEvent( iGUIElement caller )
        {
            if (caller.name.Contains("ChkBxMuteMusic"))
            {
                BaDataPlayer.Start("Guest");
                if( chkbxMusic.values[0] && !BaDataPlayer.MusicMuted)
                {
                    BaDataPlayer.MusicMuted = true;
                    LgBaseClass.DebugLog("Player DISABLED Music!");
                }
                      
                if( !chkbxMusic.values[0] && BaDataPlayer.MusicMuted)
                {
                    BaDataPlayer.MusicMuted = false;
                    LgBaseClass.DebugLog("Player ENABLED Music!");
                }

                LgAudioManager.MuteMusic(BaDataPlayer.MusicMuted);
                BaDataPlayer.Stop();

                return true;
            }
            
            // Same pattern as the music checkbox, applied to the sound effects flag and MuteSfx.
            if (caller.name.Contains("ChkBxMuteSoundFX"))
            {
                BaDataPlayer.Start("Guest");

                if( chkbxSound.values[0] && !BaDataPlayer.SoundFXMuted)
                {
                    BaDataPlayer.SoundFXMuted = true;
                    LgBaseClass.DebugLog("Player DISABLED SoundFX!");
                }
                      
                if( !chkbxSound.values[0] && BaDataPlayer.SoundFXMuted)
                {
                    BaDataPlayer.SoundFXMuted = false;
                    LgBaseClass.DebugLog("Player ENABLED SoundFX!");
                }

                LgAudioManager.MuteSfx(BaDataPlayer.SoundFXMuted);
                BaDataPlayer.Stop();

                return true;
            }

            // Reached only for value changes from elements other than the two checkboxes.
            BaPersistentFsm.SaveBesiegedInfo();

            return false;
        }

        /// <summary>
        /// Elements are matched by substring with Contains, in the order below, and the first match
        /// handles the click.
        /// </summary>
        public override bool iGUIClickEvent( iGUIElement caller )
        {
            if (caller.name.Contains("OptionsBack"))
            {
                // Saves before leaving for the title screen.
                BaPersistentFsm.SaveBesiegedInfo();
                this.mainMenuFsm.SwapState(this.mainMenuFsm.titleScreenState);
                return true;
            }

            if (caller.name.Contains("OptFacebook"))
            {
                LgBaseClass.DebugLog("Player req send to FaceBook!"); 
                LgEtceteraWrapper.GetApi().ShowWebPage("http://www.facebook.com/pages/Example-Studio/100000000000000");
                return true;
            }
            
            if (caller.name.Contains("OptShare"))
            {
                LgBaseClass.DebugLog("Player req share with friend!"); 
                this.mainMenuFsm.SwapState(this.mainMenuFsm.shareState );
                return true;
            }
            
            if (caller.name.Contains("OptTwitter"))
            {
                LgBaseClass.DebugLog("Player req send to twitter!");
                LgEtceteraWrapper.GetApi().ShowWebPage("http://twitter.com/#!/ExampleStudio/");
                return true;
            }
            
            // Shows the offer wall only when the publisher API is available and not busy, tracking
            // the click with the scene name. Otherwise it shows a connection alert, and either way
            // the click counts as handled.
            if (caller.name.Contains("OptMoreGames"))
            {
                LgBaseClass.DebugLog("Player req send to landevo Offerwall!");
                if( LgLandevoPublisherManager.GetApi().IsAvailable() && !LgLandevoPublisherManager.GetApi().IsBusy() )
                {
                    Dictionary<String,object> moreGamesParams = new Dictionary<string, object>();
                    moreGamesParams.Add("SceneLoaded", "MainMenu");
                    BaPersistentFsm.TrackGameEvent("OfferWallClicked", moreGamesParams);
                    LgLandevoPublisherManager.GetApi().ShowOfferWall();
                }
                else
                    LgEtceteraWrapper.GetApi().ShowAlertWithTitleMessageAndButton(BaGameStrings.GetString("ConnectionDialogTitle"), BaGameStrings.GetString("ConnectionDialogBody"), BaGameStrings.GetString("GenericDialog:Acknowledge"));
                return true;
            }
            
            // Consumes the click without any action.
            if (caller.name.Contains("OptResetIcon"))
            {
                return true;
            }

            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(
                    BaGameStrings.GetString("HelpDialogMain:Title"),
                    BaGameStrings.GetString("HelpDialogMain:Body"),
                    BaGameStrings.GetString("GenericDialog:Acknowledge"));
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Prompt state that shows a challenge popup and polls it every frame.
    /// </summary>
    public class ChallengeScreenState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;
        iGUIContainer popup;

        public ChallengeScreenState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }
        
        /// <summary>
        /// Polls the popup each frame with the game info record opened around the check. An OK or a
        /// Cancel calls StartNextStage on every stage, and no answer yet leaves the state as it is.
        /// </summary>
        public override void DoUpdate()
        {
            BaDataGameInfo.Start("Guest");
            switch (BaPopupDialogueFsm.QueryPopup())
            {
                case BaPopupDialogueFsm.PopupReturnValue.OkHit: // Challenge accepted
                    if (BaDataGameInfo.Stage == 1)
                    {
                        BaStaticArgs.StartNextStage();
                    }
                    else 
                        BaStaticArgs.StartNextStage();            
                    break;

                case BaPopupDialogueFsm.PopupReturnValue.CancelHit:  // Challenge declined

                    if (BaDataGameInfo.Stage == 1)
                    {
                        BaStaticArgs.StartNextStage();
                    }
                    else
                        BaStaticArgs.StartNextStage();
                    break;
            }
            BaDataGameInfo.Stop();
        }

        /// <summary>
        /// The popup body is formatted from fixed arguments plus the localized diamond currency
        /// label.
        /// </summary>
        public override void EnterState()
        {
            LgBaseClass.DebugLog("Challenge");
            LgiGUIManager.onlyInstance.AddListener(this);
            
            BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("ChallengeDialog:Title"), 
                BaGameStrings.GetString("ChallengeDialog:Body", "Jane Doe", "12,600", "2", BaGameStrings.GetString("CurrencyLabel:Diamond")),
                BaGameStrings.GetString("ChallengeDialog:AcceptButtonTxt"), 
                BaGameStrings.GetString("ChallengeDialog:DeclineButtonTxt"));
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        /// <summary>
        /// Clicks are not consumed here; the answer arrives through the popup query in DoUpdate.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        { return false; }
    }

    /// <summary>
    /// Bug-report prompt that never registers as a GUI listener and relies only on polling the
    /// popup.
    /// </summary>
    public class FeedbackState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;

        public FeedbackState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }

        /// <summary>
        /// OK opens the mail composer only when the mail API is available and not busy, and it
        /// returns to the title screen in either case. Cancel returns to the title screen directly.
        /// </summary>
        public override void DoUpdate()
        {
            BaPopupDialogueFsm.PopupReturnValue rtn = BaPopupDialogueFsm.QueryPopup();
            if (rtn == BaPopupDialogueFsm.PopupReturnValue.OkHit)
            {
                if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
                {
                    LgEtceteraWrapper.GetApi().ShowMailComposer("bugs@studio.example", "Besieged Bug", BaStaticArgs.EMAIL_BODY, true);
                }
                this.mainMenuFsm.SwapState(this.mainMenuFsm.titleScreenState);
            }
            
            if (rtn == BaPopupDialogueFsm.PopupReturnValue.CancelHit)
            {       
                this.mainMenuFsm.SwapState(this.mainMenuFsm.titleScreenState);
            }
        }

        public override void EnterState()
        {                   
            LgBaseClass.DebugLog("Feedback Entered");
            BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("BugReportTitle"), 
                BaGameStrings.GetString("BugReportBody"), 
                BaGameStrings.GetString("BugReport:AcceptButtonTxt"),
                BaGameStrings.GetString("BugReport:CancelButtonTxt"));
        }

        public override void ExitState()
        { 
            
        }
    }
    
    /// <summary>
    /// Invites the player to email a friend and records that the prompt was shown.
    /// </summary>
    public class ShareState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;
        
        public ShareState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }
        
        /// <summary>
        /// HasEmailedFriend is set when the composer opens, not when a mail is actually sent. Once
        /// set, ShouldPromptForFriendEmail stays false, so the loyalty path no longer routes here.
        /// </summary>
        public override void DoUpdate()
        {
            BaPopupDialogueFsm.PopupReturnValue rtn = BaPopupDialogueFsm.QueryPopup();
            if (rtn == BaPopupDialogueFsm.PopupReturnValue.OkHit)
            {
                if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
                {
                    // The empty recipient leaves the address for the player to fill in the
                    // composer.
                    LgEtceteraWrapper.GetApi().ShowMailComposer("", BaGameStrings.GetString("ShareEmail:Subject"), BaStaticArgs.FRIEND_EMAIL, true);
                    BaPersistentFsm.TrackGameEvent("SentEmailToFriend", null);
                    BaDataPlayer.Start("Guest");
                    BaDataPlayer.HasEmailedFriend = true;
                    BaDataPlayer.Stop();
                }
                this.mainMenuFsm.SwapState(this.mainMenuFsm.titleScreenState);
            }
            
            if (rtn == BaPopupDialogueFsm.PopupReturnValue.CancelHit)
            {       
                this.mainMenuFsm.SwapState(this.mainMenuFsm.titleScreenState);
            }
        }
        
        /// <summary>
        /// Picks the body text before stamping today's day. For example, last prompted on day 40
        /// and entered on day 41 shows BodyA and stores 41; entering again on day 41 shows BodyB.
        /// </summary>
        public override void EnterState()
        {                   
            LgBaseClass.DebugLog("Share Entered");
            BaDataPlayer.Start("Guest");
            string promptBody;
            if (BaDataPlayer.LastPromptedToEmailFriend != DateTime.Now.DayOfYear)
                promptBody = BaGameStrings.GetString("ShareSolicitation:BodyA");
            else
                promptBody = BaGameStrings.GetString("ShareSolicitation:BodyB");
            BaDataPlayer.LastPromptedToEmailFriend = DateTime.Now.DayOfYear;
            BaDataPlayer.Stop();
                
            BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("ShareSolicitation:Title"), 
                                            promptBody,
                                            BaGameStrings.GetString("ShareSolicitation:OkText"),
                                            BaGameStrings.GetString("ShareSolicitation:CancelText"));
                                            
            BaPersistentFsm.TrackGameEvent("PromptedToSendEmailToFriend", null);
        }
        
        public override void ExitState()
        { 
            
        }
    }

    /// <summary>
    /// Waits on the loyalty screen machine and then routes to the share prompt or the news panel.
    /// </summary>
    public class LoyaltyScreenState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;

        public LoyaltyScreenState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }

        /// <summary>
        /// Checked every frame until the loyalty machine reports it is no longer displayed. The
        /// state then asks ShouldPromptForFriendEmail whether to show the share prompt first.
        /// </summary>
        public override void DoUpdate()
        {
            if (!this.mainMenuFsm.loyaltyScreenFsm.currentlyDisplayed)
            {
                if (this.mainMenuFsm.ShouldPromptForFriendEmail())
                    this.mainMenuFsm.SwapState(this.mainMenuFsm.shareState);
                else
                    this.mainMenuFsm.SwapState(this.mainMenuFsm.newsPanelState);
            }
        }

        /// <summary>
        /// Starts the loyalty machine on every entry and hides the options and feedback buttons
        /// while it shows.
        /// </summary>
        public override void EnterState()
        {
            LgBaseClass.DebugLog("Title Enter LoyaltyScreen");
            this.mainMenuFsm.loyaltyScreenFsm.Start();

            LgiGUIManager.GetElement<LgiGUICustomContainer>("TitleBar").setEnabled(true);

            LgiGUIManager.GetElement<iGUIContainer>("ctn_CurrentScreen").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_UtilityButtons").setEnabled(true);

            LgiGUIManager.GetElement<iGUIImage>("img_OptionsButton").setEnabled(false);
            LgiGUIManager.GetElement<iGUIImage>("img_FeedbackButton").setEnabled(false);
        }

        public override void ExitState() { }

    }

    /// <summary>
    /// Builds the news slides and then hands off to the title screen within the same EnterState
    /// call.
    /// </summary>
    public class SetupNewsPanelState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;
        private string[] motdLinks;

        public SetupNewsPanelState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }

        /// <summary>
        /// Creates one slide panel per news item and fills it from a copy of the NewsSO smart
        /// object; an empty array creates no panels. Panels are added on each entry to this state.
        /// </summary>
        public override void EnterState()
        {
            NewsItem[] newsItems = BaLandevoGameParameters.GetNewsItems();
            mainMenuFsm.newsSlideManager = LgiGUIManager.GetElement<iGUISlidePanel>("sld_News");
            LgBaseClass.DebugLog("NewsItemCount = " + newsItems.Length);
            for (int i = 0; i < newsItems.Length; ++i)
            {
                LgBaseClass.DebugLog("Creating news panel: " + i);
                iGUIPanel panel = this.mainMenuFsm.newsSlideManager.newPanel();
                panel.positionAndSize = new Rect(0, 0, 1, 1);
                panel.style = GUIStyle.none;
                // Lookups below are scoped to this new object, so each panel's own labels and
                // button are set rather than those of another panel.
                iGUIContainer newsSmartObject = (iGUIContainer)LgiGUIManager.AddSmartObject("NewsSO", panel);
                newsSmartObject.positionAndSize = new Rect(0, 0, 1, 1);
    
                LgiGUIManager.GetElement<iGUILabel>("lbl_Content", newsSmartObject).label.text = newsItems[i].newsContent;
				LgiGUIManager.GetElement<iGUILabel>("lbl_Date", newsSmartObject).label.text = newsItems[i].newsDate;
                if (newsItems[i].displayButton)
                {
                    // The link is stored in the button's userData, which TitleScreenState's click
                    // handler converts to a string to open. Items without a button get the button
                    // disabled instead.
                    LgiGUIManager.GetElement<LgiGUICustomElement>("btn_More", newsSmartObject).userData = newsItems[i].newsLink;
                    LgiGUIManager.GetElement<LgiGUICustomElement>("btn_More", newsSmartObject).enabled = true;
                }
                else
                {
                    LgiGUIManager.GetElement<LgiGUICustomElement>("btn_More", newsSmartObject).enabled = false;
                }
            }
            
            // Swaps away at the end of entry, so this state does no per-frame work.
            this.mainMenuFsm.SwapState(this.mainMenuFsm.titleScreenState);
        }
    }
        
     
    /// <summary>
    /// Hub screen that shows the main chrome, news and badges and dispatches its buttons to other
    /// states or scenes.
    /// </summary>
    public class TitleScreenState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;
        protected int activePanel;

        public TitleScreenState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("Title Enter TitleScreen");
            LgBaseClass.DebugLog("Title Options");
            
            LgiGUIManager.onlyInstance.AddListener(this);
            LgiGUIManager.GetElement<iGUIContainer>("TitleScreen").setEnabled(true);       
            LgiGUIManager.GetElement<LgiGUICustomContainer>("iGUIPanelMenuMainChromeBottom").setEnabled(true);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("TitleBar").setEnabled(true);       
            LgiGUIManager.GetElement<iGUIImage>("img_TitleImage").setEnabled(true);

            // Hide currency container
            LgiGUIManager.GetElement<iGUIContainer>("ctn_Currency").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_News").setEnabled(true);

            LgiGUIManager.GetElement<iGUIContainer>("ctn_CurrentScreen").setEnabled(false);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_UtilityButtons").setEnabled(true);           
            
            LgiGUIManager.GetElement<iGUIImage>("img_OptionsButton").setEnabled(true);
            LgiGUIManager.GetElement<iGUIImage>("img_FeedbackButton").setEnabled(true);

            // ImageLeft on the Store and Quests buttons is how a finished upgrade or a redeemable
            // quest is flagged.
            if( BaDataUpgrade.CheckForNewlyFinishedUpgrade() )
            {
                LgiGUIManager.GetElement<LgiGUICustomElement>("Store").style.imagePosition = ImagePosition.ImageLeft;
            }

            if (BaDataQuests.CheckForRedeemableQuest())
            {
                LgBaseClass.DebugLog("Quest Completed","Kit");
                LgiGUIManager.GetElement<LgiGUICustomElement>("Quests").style.imagePosition = ImagePosition.ImageLeft;
            }
            this.activePanel = 0;
        }

        public override void DoUpdate() { }

        /// <summary>
        /// Undoes the visibility set in EnterState and stops receiving GUI events.
        /// </summary>
        public override void ExitState() 
        { 
            LgiGUIManager.onlyInstance.RemoveListener(this);
            LgiGUIManager.GetElement<iGUIContainer>("TitleScreen").setEnabled(false);          
            
            LgiGUIManager.GetElement<iGUIContainer>("ctn_CurrentScreen").setEnabled(true);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_UtilityButtons").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("TitleBar").setEnabled(false);
            LgiGUIManager.GetElement<iGUIImage>("img_TitleImage").setEnabled(false);

            LgiGUIManager.GetElement<iGUIContainer>("ctn_Currency").setEnabled(true);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_News").setEnabled(false);
        }

        /// <summary>
        /// Checks run in this order using Contains, so any element whose name includes one of these
        /// texts is handled by the first branch that matches.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {

            if (caller.name.Contains("img_OptionsButton"))
            {
                this.mainMenuFsm.SwapState(this.mainMenuFsm.optionsScreenState);
                return true;
            }
            else if (caller.name.Contains("img_FeedbackButton"))
            {
                this.mainMenuFsm.SwapState(this.mainMenuFsm.feedbackState);
                return true;
            }

            else if (caller.name.Contains("btn_More"))
            {
                LgBaseClass.DebugLog("got a button caller with name: " + caller.name);
                // Opens the link stored in the news button's userData, but only when the web API
                // is available and not busy; the click is consumed either way.
                if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
                {
                    LgEtceteraWrapper.GetApi().ShowWebPage(caller.userData.ToString());
                }
                return true;
            }
            else if (caller.name.Contains("Play"))
            {
                BaStaticArgs.StartNextStage();

                // The play counter defaults to 0, so the first Play click stores 1; it is
                // incremented after StartNextStage has been called.
                int playCount = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("PlayCount", 0);
                ++playCount;
                BaPersistentFsm.onlyInstance.EventTrackingParams.SetParamInt("PlayCount", playCount);
                return true;
            }
            else if (caller.name.Contains("Quests"))
            {
                // Quests and Store leave the menu by loading another level instead of swapping
                // state.
                LgCore.LoadLevel("QuestScreen");
                return true;
            }
            else if (caller.name.Contains("Store"))
            {
                LgCore.LoadLevel("StoreScreen");
                return true;
            }                        

            return false;
        }
    }
       
    /// <summary>
    /// First-run screen where the player picks a knight avatar.
    /// </summary>
    public class WelcomeScreenState : LgFsmState
    {
        protected BaMainMenuFsm mainMenuFsm;

        public WelcomeScreenState(LgFsm parent)  : base(parent) { this.mainMenuFsm = (BaMainMenuFsm)parent; }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("Enter WelcomeScreen");
            
            // Main Menu
            LgiGUIManager.onlyInstance.AddListener(this);

            LgiGUIManager.GetElement<iGUILabel>("lbl_Title").label.text = BaGameStrings.GetString("WelcomeDialogTitle");
            LgiGUIManager.GetElement<iGUILabel>("lbl_Subtitle").label.text = BaGameStrings.GetString("WelcomeDialogSubTitle");
            LgiGUIManager.GetElement<iGUILabel>("lbl_Content").label.text = BaGameStrings.GetString("WelcomeDialogBody");
            LgiGUIManager.GetElement<LgiGUICustomElement>("btn_FemKnight").label.text = BaGameStrings.GetString("WelcomeDialogButtonTxtFem");
            LgiGUIManager.GetElement<LgiGUICustomElement>("btn_MaleKnight").label.text = BaGameStrings.GetString("WelcomeDialogButtonTxtMale");

            LgiGUIManager.GetElement<iGUIContainer>("WelcomeScreen").setEnabled(true);
            // The title bar is hidden here and brought back by StartTitleBar in ExitState rather
            // than re-enabled directly.
            LgiGUIManager.GetElement<LgiGUICustomContainer>("TitleBar").setEnabled(false);
        }

        public override void ExitState() 
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
            LgiGUIManager.GetElement<iGUIContainer>("WelcomeScreen").setEnabled(false);
            this.mainMenuFsm.StartTitleBar();
        }

        /// <summary>
        /// Either button stores an icon name and sets ChoseAvatar, which makes Start skip this
        /// screen from then on, and then moves to news panel setup. The return value is false for
        /// any other element.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool iSetAction = false;
            if (caller.name.Contains("btn_FemKnight"))
            {
                BaPersistentFsm.TrackGameEvent("SelectedFemaleIcon", null);
                BaDataPlayer.Start("Guest");
                BaDataPlayer.IconName = "femaleKnight";
                BaDataPlayer.ChoseAvatar = true;
                BaDataPlayer.Stop();
                this.mainMenuFsm.SwapState(this.mainMenuFsm.newsPanelState);
                iSetAction = true;
            }

            if (caller.name.Contains("btn_MaleKnight"))
            {
                BaPersistentFsm.TrackGameEvent("SelectedMaleIcon", null);
                BaDataPlayer.Start("Guest");
                BaDataPlayer.IconName = "knight";
                BaDataPlayer.ChoseAvatar = true;
                BaDataPlayer.Stop();
                this.mainMenuFsm.SwapState(this.mainMenuFsm.newsPanelState);
                iSetAction = true;
            }

            return iSetAction;
        }
    }
    #endregion
 

}
