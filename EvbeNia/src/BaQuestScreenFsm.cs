/*
 * Runs the quest screen as a state machine with three tabs: quests, friends and player stats. The
 * constructor builds one instance of each nested state, registers the FSM as a GUI listener and
 * starts the title bar FSM. Start marks the guest player as having visited quests and clears every
 * quest's displayed flag. It then hands control to QuestLoadState through an additive load state.
 * The states switch between each other through SwapState on the shared parent, and they share its
 * selectedIndex to keep the tab checkbox group in step. Data classes such as BaDataQuests,
 * BaDataPlayer and BaDataFriends are read by selecting a record with Start, reading or writing its
 * properties, and closing it with Stop, so every property access must sit inside such a bracket.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using EvbeNia;
using UnityEngine;
using iGUI;
using EvbeNia.FsmManagement;
using EvbeNia.HelperStates;
using EvbeNia.UI;
using EvbeNia.ExternalIntegration.LandevoResources;


public class BaQuestScreenFsm : LgFsm
{
    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed instance.
    /// </summary>
    public static BaQuestScreenFsm onlyInstance;

    /// <summary>
    /// Each state object is created once and reused on every SwapState, so any per-visit data such
    /// as request lists or parent list boxes has to be re-created in EnterState.
    /// </summary>
    private QuestLoadState questLoadState;
    private QuestIdleState questIdleState;
    private SocialLoadState socialLoadState;
    private SocialIdleState socialIdleState;
    private StatsState statsState;
    private DisplayOfflinePopupState displayOfflinePopupState;

    /// <summary>
    /// Index of the active tab in "chk_TabButtons": 0 is quests, 1 is social and 2 is stats. When
    /// the social option is refused, the tab handlers use it to put the checkbox back on the
    /// previous tab.
    /// </summary>
    private int selectedIndex = 0;

    /// <summary>
    /// The states are built before anything else so the fields are ready before Start swaps into
    /// one of them. Audio assets are loaded before music is resumed.
    /// </summary>
    public BaQuestScreenFsm() : base("BaQuestScreenFsm")
    {
        onlyInstance = this;
        
        questLoadState = new QuestLoadState(this);
        questIdleState = new QuestIdleState(this);
        socialLoadState = new SocialLoadState(this);
        socialIdleState = new SocialIdleState(this);
        statsState = new StatsState(this);
        displayOfflinePopupState = new DisplayOfflinePopupState(this);

        LgiGUIManager.Init();
        BaPersistentMenuAudioFsm.LoadAssets();
        BaPersistentMenuAudioFsm.MusicResume();
        LgiGUIManager.onlyInstance.AddListener(this);
        // Keeps the debug menu button disabled while this screen is active.
        LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled( false );

        // The title bar FSM is only held in a local and is started at once; this class keeps no
        // reference to it.
        BaTitleBarFsm tbfsm = new BaTitleBarFsm("BaTitleBarFsm");
        tbfsm.Start();
    }
	
	#region LGFSM overrides
	/// <summary>
	/// Listens to the FSM manager, writes a player flag and resets quest flags, then picks the
	/// right-hand button's label from the menu the player came from.
	/// </summary>
	public override void Start()
    {
        LgFsmManager.onlyInstance.AddListener(this);
        // The flag write has to sit between Start and Stop on the "Guest" record, as every
        // BaDataPlayer access does.
        BaDataPlayer.Start("Guest");
        BaDataPlayer.HasEverVisitedQuests = true;
        BaDataPlayer.Stop();
		// The quest load state is wrapped in an LgAdditiveLoadState together with two resource
		// names, so it is not entered directly here.
		SwapState(new LgAdditiveLoadState(this, questLoadState, new string[]{ "quest_icons_additive", "collectables_icons_additive" } ));

        // Every quest record is opened by index and its displayed flag cleared. QuestLoadState
        // sets the flag back to true only for quests it actually shows.
        for( int i = 0; i < BaDataQuests.GetObjectCount(); ++i )
        {
            BaDataQuests.Start( i );
            BaDataQuests.IsCurrentlyDisplayed = false;
            BaDataQuests.Stop();
        }
        
        // The label text set here is what HandleBottomButtons compares against, so "Store" and
        // "Menu" must match the strings tested there exactly.
        if(BaStaticArgs.EntryMenu == BaStaticArgs.MENU.StageSummary)
        {
            //  Menu button becomes "Store" button
           LgiGUICustomElement btnStore = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_right");
           btnStore.label.text = "Store";
           btnStore.enabled = true;
        }
        else
        {
            //  Menu button becomes "Menu" button
           LgiGUICustomElement btnMenu = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_right");
           btnMenu.label.text = "Menu";
           btnMenu.enabled = true;
        }
	}
	
    /// <summary>
    /// The base teardown runs first, and the GUI listener added in the constructor is removed
    /// afterwards.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        LgiGUIManager.onlyInstance.RemoveListener(this);
    }
	#endregion
    #region publics
    /// <summary>
    /// Forwards to BaExperience. The redeem handler calls it before reading BaExperience.levelUp,
    /// so that flag reflects this gain.
    /// </summary>
    public void SetXpGainedFromQuest(int xpGained)
    {
        BaExperience.HandleExperienceGain(xpGained);
    }

    /// <summary>
    /// Plain string equality, so the match is exact and case-sensitive: "store" does not match
    /// "Store".
    /// </summary>
    public static bool IsButtonName(iGUIElement button, string name)
    {
        return (button.label.text == name);
    }
    #endregion

    /// <summary>
    /// Creates the iGUI smart object for a quest if it doesn't exist and fills in its name, description, rewards and progress
    /// </summary>
    protected iGUIContainer CreateQuestSO(Item landevoQuest, iGUIListBox questParent, iGUIContainer guiElement)
    {
		// Needs BaDataQuests already started on the record that matches landevoQuest, because
		// every BaDataQuests read below uses that record. In the editor with cheats on, progress
		// is forced to 1.0, which shows 100% and keeps the redeem button enabled.
		if(LgDebugManager.IsCheatsEnabled() && LgCore.IsEditor())
		{
            BaDataQuests.Progress = 1.0;
		}
		
		LgBaseClass.DebugLog("Setting up quest : " + landevoQuest.Name, "BaQuestScreenFsm");
        iGUIContainer questSO = guiElement;

        // No element was passed in, so a new "Quest" smart object is added and named with the
        // cleaned quest name, the name later lookups search for.
        if (questSO == null)
        {
            questSO = LgiGUIManager.AddSmartObject("Quest", questParent) as iGUIContainer;
            questSO.name = BaDataQuests.CleanupQuestName(landevoQuest.Name);
        }
        float savedProgress = 0;
        // Progress is rounded to two decimals, scaled to a percentage and capped. Examples: 0.456
        // becomes 0.46 and then 46, while 1.3 becomes 130 and is clamped to 100.
        savedProgress = (float)(Math.Round(BaDataQuests.Progress, 2) * 100);
        savedProgress = Mathf.Min(savedProgress, 100.0f);

        // A daily quest shows the daily indicator and takes its description from DailyQuestArray,
        // falling back to the given message when the parameter is missing. It gets no setOrder
        // call.
        if (BaDataQuests.IsDailyQuest)
        {
            LgiGUIManager.GetElement<LgiGUICustomContainer>("si_daily", questSO).enabled = true;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("si_enabled", questSO).enabled = false;
            LgiGUIManager.GetElement<iGUILabel>("QuestDescription", questSO).label.text = BaDataQuests.DailyQuestArray.GetParam("Description", "Could not find 'Description' in the DailyQuestArray");
        }
        else
        {
            // Non-daily quests at 100% get order 1 and unfinished ones get order 2. The redeem
            // handler later sets redeemed entries to order 99.
            if (savedProgress >= 100)
            {
                questSO.setOrder(1);
            }
            else
            {
                questSO.setOrder(2);
            }
            LgiGUIManager.GetElement<LgiGUICustomContainer>("si_daily", questSO).enabled = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("si_enabled", questSO).enabled = true;
            LgiGUIManager.GetElement<iGUILabel>("QuestDescription", questSO).label.text = landevoQuest.Description;
        }

        LgiGUIManager.GetElement<iGUILabel>("QuestName", questSO).label.text = BaDataQuests.CleanupQuestName(landevoQuest.Name);

        LgiGUIManager.GetElement<iGUILabel>("lbl_XP", questSO).label.text = BaDataQuests.GetXpValue().ToString() + " XP";
        LgiGUIManager.GetElement<iGUILabel>("lbl_XP", questSO).enabled = true;
        // Currency labels are filled only for daily quests, and only for currencies with a
        // positive amount. A zero amount leaves that label untouched.
        if (BaDataQuests.IsDailyQuest)
        {
            if (landevoQuest.GetCurrencyCost("Diamonds") > 0.0d)
            {
                LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", questSO).label.text = landevoQuest.GetCurrencyCost("Diamonds").ToString();
                LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", questSO).enabled = true;
            }
            if (landevoQuest.GetCurrencyCost("Gold") > 0.0d)
            {
                LgiGUIManager.GetElement<iGUILabel>("lbl_Gold", questSO).label.text = landevoQuest.GetCurrencyCost("Gold").ToString();
                LgiGUIManager.GetElement<iGUILabel>("lbl_Gold", questSO).enabled = true;
            }
            if (landevoQuest.GetCurrencyCost("Stone") > 0.0d)
            {
                LgiGUIManager.GetElement<iGUILabel>("lbl_Stone", questSO).label.text = landevoQuest.GetCurrencyCost("Stone").ToString();
                LgiGUIManager.GetElement<iGUILabel>("lbl_Stone", questSO).enabled = true;
            }
        }

        // Falls back to the bronze daily icon when the quest has no "LocalImageName" attribute or
        // the attribute is "default".
        string imageName = string.Empty;
        if (!landevoQuest.TryGetValueOfAttribute<string>("LocalImageName", ref imageName) || imageName == "default")
        {
            imageName = "icon_quest_daily_bronze";
        }

        LgiGUIManager.GetElement<iGUIImage>("QuestImage", questSO).image = LgBaseClass.TryFindTexture(imageName);
        questSO.setEnabled(true);
        LgiGUIManager.GetElement<iGUIProgressBar>("pgb_ProgressBar", questSO).value = savedProgress;
        LgiGUICustomElement redeemButton = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_RedeemButton", questSO);
        
        // This tests the raw progress, not the rounded percentage. For example, 0.996 displays as
        // 100% but still disables the button, because 0.996 < 1.
        if (BaDataQuests.Progress < 1)
        {
            redeemButton.enabled = false;
        }
        // The record name stored here is what the redeem click handler passes to
        // BaDataQuests.Start to reopen this quest.
        redeemButton.userData = BaDataQuests.Name;
        LgiGUIManager.GetElement<iGUILabel>("lbl_ProgressText", questSO).label.text = savedProgress.ToString() + "%";
        return questSO;
    }
    
    /// <summary>
    /// Shared by every tab state. Any element whose name contains "btn_right" counts as handled,
    /// even when its label is neither "Store" nor "Menu", in which case no level is loaded.
    /// </summary>
    public static bool HandleBottomButtons( iGUIElement caller )
    {
        bool retval = false;
        if( caller.name.Contains( "btn_right" ) )
        {
            if( BaQuestScreenFsm.IsButtonName( caller, "Store" ) )
            {
                //  Load the storescreen so the player can buy more diamonds
                LgCore.LoadLevel( "StoreScreen" );
            }
            if( BaQuestScreenFsm.IsButtonName( caller, "Menu" ) )
            {
                //  Load up the title
               LgCore.LoadLevel( "TitleScreen" );
            }
            retval = true;
        }
        return retval;
    }


    /// <summary>
    /// Builds the quest list each time it is entered, then moves to QuestIdleState from DoUpdate.
    /// </summary>
    public class QuestLoadState : LgFsmState
    {
        protected BaQuestScreenFsm mainFsm;
        protected iGUIListBox questParent;
        /// <summary>
        /// Keyed by an integer ID. Both collections are re-created in EnterState, and DoUpdate
        /// waits until the dictionary is empty before leaving.
        /// </summary>
        private Dictionary<int, string> imageRequests;
        private List<int> requestRemovalList;

        public QuestLoadState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaQuestScreenFsm)parent;
        }

        /// <summary>
        /// Keys to drop are collected in requestRemovalList and removed here rather than inside a
        /// loop over imageRequests.Keys, since changing a Dictionary while enumerating it throws
        /// InvalidOperationException. Once no requests remain, it swaps to the idle state.
        /// </summary>
        public override void DoUpdate()
        {
			LgBaseClass.DebugLog("Image request in QuestLoadState, requests: " + imageRequests.Count);
            foreach (int id in imageRequests.Keys)
            {
            }
            foreach (int id in requestRemovalList)
            {
                LgBaseClass.DebugLog("Removing key: " + id);
                imageRequests.Remove(id);
            }
            requestRemovalList.Clear();

            if (imageRequests.Count == 0)
            {
                mainFsm.SwapState(mainFsm.questIdleState);
            }
        }

        /// <summary>
        /// Shows the loading indicator, which ExitState hides again. It shows only the quests panel
        /// and starts with empty request collections.
        /// </summary>
        public override void EnterState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress( true );
            
            LgiGUIManager.onlyInstance.AddListener(this);
            LgBaseClass.DebugLog("EnterState of QuestLoadState.");
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Quests").enabled = true;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Rewards").enabled = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Stats").enabled = false;
            imageRequests = new Dictionary<int, string>();
            requestRemovalList = new List<int>();
            questParent = LgiGUIManager.GetElement<iGUIListBox>("QuestView");
            questParent.enabled = true;

            // Requirements are updated before the daily quest's progress and before any
            // DisplayQuest check, so both see current data.
            BaDataQuests.UpdateQuestRequirements();

            // The daily quest's progress is refreshed only when DailyQuestArray names one, and
            // always inside its own Start/Stop bracket.
            if (BaDataQuests.DailyQuestArray.IsParam("DailyQuestName"))
            {
                BaDataQuests.Start(BaDataQuests.DailyQuestArray.GetParam("DailyQuestName", string.Empty));
                BaDataQuests.UpdateDailyQuestProgress();
                BaDataQuests.Stop();
            }
            iGUIContainer questSO = null;
			
            // A quest appears only when it exists both in the Landevo quest list and in BaDataQuests
            // under its item ID, and DisplayQuest() also allows it.
            foreach (var item in BaLandevoQuests.GetAllQuests())
            {
                if (BaDataQuests.ContainsObject(item.ItemID.ToString()))
                {
                    LgBaseClass.DebugLog("Found " + item.ItemID + " in BaDataQuests", "BaQuestScreenFsm");
                    BaDataQuests.Start(item.ItemID.ToString());
                    LgBaseClass.DebugLog("DisplayQuest() for " + BaDataQuests.DisplayName + " is " + BaDataQuests.DisplayQuest(), "BaQuestScreenFsm");
                    if (BaDataQuests.DisplayQuest())
                    {
                        LgBaseClass.DebugLog("looking up SO for quest: " + BaDataQuests.DisplayName, "BaQuestScreeenFsm");
                        // An existing element is looked up by the cleaned display name. An enabled
                        // match is discarded (questSO set to null), so CreateQuestSO adds a fresh
                        // smart object. Only a disabled match is passed in, refilled and
                        // re-enabled by CreateQuestSO.
                        questSO = LgiGUIManager.TryGetElement<iGUIContainer>(BaDataQuests.CleanupQuestName(BaDataQuests.DisplayName), questParent);
                        if(questSO != null && questSO.enabled)
                        {
                            questSO = null;
                        }
                        questSO = mainFsm.CreateQuestSO(item, questParent, questSO);
                        
                        BaDataQuests.IsCurrentlyDisplayed = true;
                    }
                    BaDataQuests.Stop();
                }
            }
            // Disabled entries are first copied to a separate list and then removed, so the items
            // collection is not changed while it is enumerated. Entries re-enabled by
            // CreateQuestSO above survive this pass.
            ArrayList list = new ArrayList();
            foreach (var elem in questParent.items)
            {
                if (elem.enabled == false)
                {
                    list.Add(elem);
                }
            }
            foreach (var elem in list)
            {
                questParent.removeElement((iGUIElement)elem);
            }
            LgBaseClass.DebugLog("LOADED: QuestState", "BaDataQuestScreenFsm");
        }
        
        /// <summary>
        /// Resets the shared tab index to the quest tab and selects that option, so the checkbox
        /// group shows quests when loading ends.
        /// </summary>
        public override void ExitState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress( false );
            mainFsm.selectedIndex = 0;
		
			iGUICheckboxGroup chkGroup = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons");
            chkGroup.selectOption(mainFsm.selectedIndex);
            
            LgiGUIManager.onlyInstance.RemoveListener(this);
            LgBaseClass.DebugLog("ExitState of QuestLoadState.");
        }
    }

    /// <summary>
    /// Waits for input on the quest tab: bottom buttons, stats, redeem, help and tab switches.
    /// </summary>
    public class QuestIdleState : LgFsmState
    {
        protected BaQuestScreenFsm mainFsm;
        protected iGUIListBox questParent;

        public QuestIdleState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaQuestScreenFsm)parent;
        }

        public override void EnterState()
        {
            LgiGUIManager.onlyInstance.AddListener(this);
            questParent = LgiGUIManager.GetElement<iGUIListBox>("QuestView");
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        /// <summary>
        /// The checks are separate ifs, not an else-if chain, so a name matching several substrings
        /// runs every matching branch. The result is true if any branch handled the click.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool handled = false;
            LgBaseClass.DebugLog("Caller : " + caller.name);
            if( BaQuestScreenFsm.HandleBottomButtons( caller ) )
            {
                handled = true;
            }

            if (caller.name.Contains("Stats"))
            {
                mainFsm.SwapState(mainFsm.statsState);
                handled = true;
            }
            if (caller.name.Contains("Redeem"))
            {
                // userData holds the BaDataQuests record name that CreateQuestSO stored on the
                // redeem button.
                BaDataQuests.Start(caller.userData.ToString());
                LgBaseClass.DebugLog("Redeeming: " + caller.userData.ToString());
                string questName = string.Empty;
                // Non-daily quests are looked up by a path made of the cleaned name, a slash and
                // the display name. Daily quests leave questName empty.
                if (!BaDataQuests.IsDailyQuest)
                {
                    questName = BaDataQuests.CleanupQuestName(BaDataQuests.DisplayName).Replace("\\s+", string.Empty) + "/" + BaDataQuests.DisplayName;
                }
                LgBaseClass.DebugLog("Looking for quest at " + questName, "BaQuestScreenFsm");
                Item quest = BaLandevoQuests.GetQuest(questName);
                int xpGained = BaDataQuests.GetXpValue();
                int dioGained = 0;
                int goldGained = 0;
                int stoneGained = 0;

                // Currency amounts are read only when the quest has a "Currency" attribute, and
                // otherwise stay zero. The double amounts are truncated by the int cast, so 2.9
                // becomes 2.
                if (HasCurrency(quest))
                {
                    dioGained = (int)quest.GetCurrencyCost("Diamonds");
                    goldGained = (int)quest.GetCurrencyCost("Gold");
                    stoneGained = (int)quest.GetCurrencyCost("Stone");
                }

                // Order matters here: the event is tracked, XP is applied before levelUp is read,
                // currencies are added and the quest is marked redeemed. Only then does the screen
                // go to the level-up scene or rebuild the quest list.
                Dictionary<string, object> gameEventData = new Dictionary<string, object>();
                gameEventData.Add("QuestRedeemed", BaDataQuests.DisplayName);
                BaPersistentFsm.TrackGameEvent("QuestRedeemed", gameEventData);
                mainFsm.SetXpGainedFromQuest(xpGained);
                BaStaticArgs.UpdateCurrencies(goldGained, stoneGained, dioGained);
                BaDataQuests.Redeemed = true;
                if (BaExperience.levelUp)
                {
                    LgCore.LoadLevel("LevelUpScreen");
                }
                else
                {
                    mainFsm.SwapState(mainFsm.questLoadState);
                }
                // The redeemed entry is disabled and pushed to order 99 while the record is still
                // open. Stop closes the record afterwards.
                iGUIContainer questSO = LgiGUIManager.TryGetElement<iGUIContainer>(BaDataQuests.CleanupQuestName(BaDataQuests.DisplayName), questParent);
                if (questSO != null)
                {
                    questSO.setEnabled(false);
                    questSO.setOrder(99);
                }
                BaDataQuests.Stop();
                // Refreshes the title bar after XP and currencies have changed.
                BaTitleBarFsm.UpdateTitleBarStats();
                handled = true;
            }

            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogQuestsQuestsTab:Title"),
                    BaGameStrings.GetString("HelpDialogQuestsQuestsTab:Body"),
                    BaGameStrings.GetString("GenericDialog:Acknowledge"));
                
                handled = true;
            }
            return handled;
        }

        /// <summary>
        /// Maps the tab checkbox to states. The social option only shows a notice and reselects the
        /// previous tab, so SocialLoadState is never entered from here. An index outside 0–2 does
        /// nothing but still counts as handled.
        /// </summary>
        public override bool iGUIValueChangeEvent(iGUIElement caller)
        {
            if (caller.name.Contains("TabButtons"))
            {
				iGUICheckboxGroup chkGroup = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons");
                switch (chkGroup.selectedIndex)
                {
                    case 0: // Quest tab.
                        mainFsm.SwapState(mainFsm.questLoadState);
                        mainFsm.selectedIndex = 0;
                        break;
                    case 1: // Social tab.
                        BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("QuestsDialogUpdate:Title"),
                                                        BaGameStrings.GetString("QuestsDialogUpdate:Body"),
                                                        BaGameStrings.GetString("GenericDialog:Acknowledge"));
                        chkGroup.selectOption(mainFsm.selectedIndex);
                        break;
                    case 2: // Stat tab.
                        mainFsm.SwapState(mainFsm.statsState);
                        mainFsm.selectedIndex = 2;
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A linear search over the quest's attributes for one named exactly "Currency".
        /// string.Compare is case-sensitive, and a result of 0 means equal.
        /// </summary>
        private bool HasCurrency(Item quest)
        {
            LgBaseClass.DebugLog("Looking for currency in " + quest.Name, "BaQuestScreenFsm");
            bool hasCurrency = false;
            foreach (var attribute in quest.Attributes)
            {
                if (string.Compare(attribute.Name, "Currency") == 0)
                {
                    hasCurrency = true;
                    break;
                }
            }
            return hasCurrency;
        }
    }

    /// <summary>
    /// Fills the friends list once the friend request has finished, or hands off to the offline
    /// popup when the game is not online.
    /// </summary>
    public class SocialLoadState : LgFsmState
    {
        protected BaQuestScreenFsm mainFsm;
        /// <summary>
        /// Set in EnterState so that PopulateSocialTab runs exactly once per visit, on the first
        /// update after friends have finished loading.
        /// </summary>
        bool loadFlag;
        iGUIListBox friendParent;
        private Dictionary<int, string> imageRequests;
        private List<int> requestRemovalList;

        public SocialLoadState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaQuestScreenFsm)parent;
        }

        /// <summary>
        /// Nothing happens until BaFriendsFsm reports its request finished. The first such tick
        /// populates the list. Later ticks drain requestRemovalList, as QuestLoadState does, and
        /// swap to the idle state once no requests remain.
        /// </summary>
        public override void DoUpdate()
        {
            if (BaFriendsFsm.FinishedFriendsRequest)
            {
                if (loadFlag)
                {
                    loadFlag = !loadFlag;
                    PopulateSocialTab();
                }
                else
                {
                    foreach (int id in imageRequests.Keys)
                    {
                    }
                    foreach (int id in requestRemovalList)
                    {
                        LgBaseClass.DebugLog("Removing key: " + id);
                        imageRequests.Remove(id);
                    }
                    requestRemovalList.Clear();

                    if (imageRequests.Count == 0)
                    {
                        mainFsm.SwapState(mainFsm.socialIdleState);
                    }
                }
            }
        }

        /// <summary>
        /// When offline, the state swaps to the popup state, but the listener registration and
        /// panel changes below still run in both cases.
        /// </summary>
        public override void EnterState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress( true );
            if (BaStaticArgs.Online)
            {
                friendParent = LgiGUIManager.GetElement<iGUIListBox>("SocialView");
                friendParent.enabled = true;
                loadFlag = true;
                imageRequests = new Dictionary<int, string>();
                requestRemovalList = new List<int>();

            }
            else
            {
                mainFsm.SwapState(mainFsm.displayOfflinePopupState);
            }

            LgiGUIManager.onlyInstance.AddListener(this);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Quests").enabled = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Rewards").enabled = true;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Stats").enabled = false;
            LgBaseClass.DebugLog("LOADED: SocialState");
        }

        /// <summary>
        /// friendParent is only assigned when online, so clearing it is guarded by the same Online
        /// check. On exit, the tab index is set to the stats tab and that option is selected.
        /// </summary>
        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);

            if (BaStaticArgs.Online)
            {
                friendParent.enabled = false;
                friendParent.removeAll();
            }

            mainFsm.selectedIndex = 2;
            LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").selectOption(mainFsm.selectedIndex);
            LgEtceteraWrapper.GetApi().ShowLoadingProgress( false );
        }

        /// <summary>
        /// Adds one "Friend" smart object per friend record, named after the record. The three
        /// buttons are renamed with the prefixes "1-Gift", "2-Challenge" and "3-Poke" followed by
        /// that name, which SocialIdleState strips to recover the friend.
        /// </summary>
        private void PopulateSocialTab()
        {
            {
                iGUIContainer SOContainer;

                for (int i = 0; i < BaDataFriends.GetObjectCount(); i++)
                {
                    BaDataFriends.Start(i);

                    SOContainer = LgiGUIManager.AddSmartObject("Friend", friendParent) as iGUIContainer;
                    SOContainer.name = BaDataFriends.Name;
                    LgBaseClass.DebugLog("Friend name - " + SOContainer.name);
                    LgBaseClass.DebugAssert(false, "this code is not correct - get image from LgAssetManager now");

                    LgiGUIManager.GetElement<iGUILabel>("Name", SOContainer).label.text = (BaDataFriends.FaceBookName + " - " + BaDataFriends.Level.ToString());
                    LgiGUIManager.GetElement<iGUILabel>("Rank", SOContainer).label.text = ("Some Rank");
                    LgiGUIManager.GetElement<iGUILabel>("Score", SOContainer).label.text = PrintNumber(BaDataFriends.Score);

                    LgiGUIManager.GetElement<LgiGUICustomElement>("ButtonOne", SOContainer).name = "1-Gift" + BaDataFriends.Name;
                    LgiGUIManager.GetElement<LgiGUICustomElement>("ButtonTwo", SOContainer).name = "2-Challenge" + BaDataFriends.Name;
                    LgiGUIManager.GetElement<LgiGUICustomElement>("ButtonThree", SOContainer).name = "3-Poke" + BaDataFriends.Name;
					
                    BaDataFriends.Stop();
                }
            }
        }

        /// <summary>
        /// Inserts a comma every three digits, counting from the right. For 1234567 the length is
        /// 7: i=4 gives "1234,567", then i=1 gives "1,234,567". The loop stops before i reaches 0,
        /// so no leading comma is added.
        /// </summary>
        private string PrintNumber(long number)
        {
            string result = number.ToString();
            for (int i = result.Length - 3; i > 0; i -= 3)
            {
                result = result.Insert(i, ",");
            }
            return result;
        }

        /// <summary>
        /// Widens to long and reuses the long overload.
        /// </summary>
        private string PrintNumber(int number)
        {
            return PrintNumber(Convert.ToInt64(number));
        }
    }

    public class SocialIdleState : LgFsmState
    {
        protected BaQuestScreenFsm mainFsm;
        
        public SocialIdleState(LgFsm parent) : base(parent) 
        {
            mainFsm = (BaQuestScreenFsm)parent;
        }

        public override void EnterState()
        {
            LgiGUIManager.onlyInstance.AddListener(this);
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        /// <summary>
        /// HandleBottomButtons is checked on its own. After that, only the first matching substring
        /// in the else-if chain runs.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool handled = false;
            
            if( BaQuestScreenFsm.HandleBottomButtons( caller ) )
            {
                handled = true;
            }
            if (caller.name.Contains("Gift"))
            {
                // Removing the prefix leaves the BaDataFriends name given to the button in
                // PopulateSocialTab. This changes the element's own name, not a copy of it.
                caller.name = caller.name.Replace("1-Gift", string.Empty);
                LgBaseClass.DebugLog("Giving a gift to " + caller.name);
                handled = true;
                
            }
            else if (caller.name.Contains("Challenge"))
            {
                caller.name = caller.name.Replace("2-Challenge", string.Empty);
                LgBaseClass.DebugLog("Issuing a challenge to " + caller.name);
                handled = true;
                
            }
            else if (caller.name.Contains("Poke"))
            {
                caller.name = caller.name.Replace("3-Poke", string.Empty);
                LgBaseClass.DebugLog("ButtonThree to " + caller.name);
                handled = true;
                
            }
            else if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogQuestsRewardsTab:Title"),
                    BaGameStrings.GetString("HelpDialogQuestsRewardsTab:Body"),
                    BaGameStrings.GetString("GenericDialog:Acknowledge"));
                handled = true;
                
            }
            return handled;
        }
    }

    /// <summary>
    /// Shows the offline notice and keeps polling until the player acknowledges it.
    /// </summary>
    public class DisplayOfflinePopupState : LgFsmState
    {
        protected BaQuestScreenFsm mainFsm;

        public DisplayOfflinePopupState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaQuestScreenFsm)parent;
        }

        /// <summary>
        /// Any result other than OK leaves the state waiting for the next update. On OK, the quest
        /// tab is marked and the quest list is reloaded.
        /// </summary>
        public override void DoUpdate()
        {
            BaPopupDialogueFsm.PopupReturnValue ret = BaPopupDialogueFsm.QueryPopup();
            if (ret != BaPopupDialogueFsm.PopupReturnValue.OK)
            {
                return;
            }
            else
            {
                List<bool> values;
                values = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").values;
                // The checkbox values are written directly so only the quest option is set. This
                // assumes the group has at least three options.
                values[0] = true;
                values[1] = false;
                values[2] = false;
                mainFsm.SwapState(mainFsm.questLoadState);
            }
        }

        public override void EnterState()
        {
            BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("QuestsDialogOffline:Title"),
                                            BaGameStrings.GetString("QuestsDialogOffline:Body"),
                                            BaGameStrings.GetString("GenericDialog:Acknowledge"));
        }
    }

    /// <summary>
    /// Fills the stats and loot lists on entry and clears both on exit, so every visit rebuilds
    /// them from current data.
    /// </summary>
    public class StatsState : LgFsmState
    {
        protected BaQuestScreenFsm mainFsm;
        iGUIListBox statsParent;
        iGUIListBox lootParent;

        public StatsState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaQuestScreenFsm)parent;
        }

        public override void DoUpdate()
        {
        }

        /// <summary>
        /// Shows the stats and loot panels and hides the other two. The list boxes are looked up
        /// before the Populate calls, which add rows to them.
        /// </summary>
        public override void EnterState()
        {
            LgiGUIManager.onlyInstance.AddListener(this);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Quests").enabled = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Rewards").enabled = false;
            LgiGUIManager.GetElement<iGUIContainer>("ctn_Stats").enabled = true;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Stats").enabled = true;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_loot").enabled = true;
            LgiGUIManager.GetElement<iGUILabel>("StatsLabel").label.text = BaGameStrings.GetString("StatsTabStatsLabel");
            LgiGUIManager.GetElement<iGUILabel>("lootLabel").label.text = BaGameStrings.GetString("StatsTabLootLabel");
            statsParent = LgiGUIManager.GetElement<iGUIListBox>("StatsView");
            lootParent = LgiGUIManager.GetElement<iGUIListBox>("lootView");
            PopulateStats();
            PopulateLoot();
            LgBaseClass.DebugLog("LOADED: StatsState");
        }

        /// <summary>
        /// removeAll empties both lists, so the next EnterState does not stack a second copy of the
        /// rows.
        /// </summary>
        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
            LgiGUIManager.GetElement<iGUIContainer>("ctn_Stats").enabled = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Stats").enabled = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_loot").enabled = false;
            statsParent.removeAll();
            lootParent.removeAll();
        }

        /// <summary>
        /// Opens the guest player and game info records together, adds nine rows at indices 0 to 8,
        /// closes both records, then refreshes the list layout.
        /// </summary>
        private void PopulateStats()
        {
            iGUIContainer statsContainer;

            iGUILabel statsLabel = null;
            iGUILabel valueLabel = null;

            BaDataPlayer.Start("Guest");
            BaDataGameInfo.Start("Guest");

            statsContainer = MakeStatsContainer(0);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsScore"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.Score.ToString());

            statsContainer = MakeStatsContainer(1);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsBestScore"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.AllTimeBestScore.ToString());

            statsContainer = MakeStatsContainer(2);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsAllTimeKillCount"));
            SetValueLabel(valueLabel, statsContainer, BaDataPlayer.KillCount.ToString());

            statsContainer = MakeStatsContainer(3);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsCurrentKillCount"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.EnemiesKilledThisGame.ToString());

            statsContainer = MakeStatsContainer(4);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsGoldCollected"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.GoldCollected.ToString());

            statsContainer = MakeStatsContainer(5);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsSkelliesKilled"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.SkeletonsKilled.ToString());

            statsContainer = MakeStatsContainer(6);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsMageSkelliesKilled"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.MageSkeletonsKilled.ToString());

            statsContainer = MakeStatsContainer(7);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsBossesKilled"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.BossesKilled.ToString());

            statsContainer = MakeStatsContainer(8);
            SetStatsLabel(statsLabel, statsContainer, BaGameStrings.GetString("StatsCastleHitsSuffered"));
            SetValueLabel(valueLabel, statsContainer, BaDataGameInfo.CastleHitsTakenEver.ToString());

            BaDataGameInfo.Stop();
            BaDataPlayer.Stop();
         
            statsParent.refreshRect();
        }

        /// <summary>
        /// Adds a container at the given list index with a horizontal dense layout and a fixed
        /// rectangle.
        /// </summary>
        private iGUIContainer MakeStatsContainer(int index)
        {
            Rect newRect = new Rect( 0.05f, 0.00f, 0.90f, 16f );
            
            iGUIContainer statsContainer = statsParent.addElement<iGUIContainer>( index );
            statsContainer.layout = iGUILayout.HorizontalDense;
            statsContainer.setPositionAndSize( newRect );
            return statsContainer;
        }

        /// <summary>
        /// The description label is created inside the container and right-aligned. The label
        /// passed in is only used as a local variable.
        /// </summary>
        private void SetStatsLabel(iGUILabel theLabel, iGUIContainer theCont, string text)
        {
            Rect newRect = new Rect( 0.00f, 0.00f, 0.6f, 22 );
            
            theLabel = theCont.addElement<iGUILabel>();
            theLabel.label.text = text;
            theLabel.setPositionAndSize( newRect );
            theLabel.style.alignment = TextAnchor.UpperRight;
        }

        /// <summary>
        /// The value label is created inside the container with its own rectangle and an amber text
        /// colour (red 1, green 0.75, blue 0.25).
        /// </summary>
        private void SetValueLabel(iGUILabel theLabel, iGUIContainer theCont, string text)
        {
            Rect newRect = new Rect( 0.02f, 0.00f, 0.77f, 22 );
            
            Color color = new Color(1.0f, 0.75f, 0.25f, 1.0f);
            theLabel = theCont.addElement<iGUILabel>();
            theLabel.label.text = text;
            theLabel.setPositionAndSize( newRect );
            theLabel.labelColor = color;
        }

        /// <summary>
        /// Opens each collectable's record by its item ID string to read the count. Only counts
        /// above zero get a row, placed at list index i, so skipped types leave gaps. For example,
        /// item ID 3 with count 5 uses texture "collectable_3" and the text "&lt;itemName&gt;: 5".
        /// </summary>
        private void PopulateLoot()
        {
            int itemCount = 0;
            for (int i = 0; i < BaCollectables.collectables.Length; i++)
            {
                Collectables itemType = BaCollectables.collectables[i];
                int itemID = (int)BaCollectables.collectables[i].itemID;
                BaDataCollectables.Start(itemID.ToString());
                itemCount = BaDataCollectables.Count;
                BaDataCollectables.Stop();

                if (itemCount > 0)
                {
                    iGUIContainer lootContainer = lootParent.addElement<iGUIContainer>( i );
                    lootContainer.setPositionAndSize( new Rect( 0.0f, 0.0f, 1.0f, 0.25f ) );

                    lootContainer.layout = iGUILayout.HorizontalDense;
                    iGUIImage lootImage = lootContainer.addElement<iGUIImage>();
                    lootImage.setPositionAndSize( new Rect( 0.0f, 0.0f, 48.0f, 48.0f ) );
                    lootImage.image = LgBaseClass.TryFindTexture("collectable_" + itemID);

                    iGUILabel lootText = lootContainer.addElement<iGUILabel>();
                    lootText.margin.left = 5;
                    lootText.label.text = itemType.itemName + ": " + itemCount;
                    lootText.setPositionAndSize( new Rect( 0.0f, 0.0f, 1.0f, 0.1f ) );
                }
            }
            lootParent.refreshRect();
        }

        /// <summary>
        /// Bottom buttons take priority; the help popup is only checked when they did not match.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool handled = false;
            if( BaQuestScreenFsm.HandleBottomButtons( caller ) )
            {
                handled = true;
            }
            else if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogQuestsStatsTab:Title"),
                                                BaGameStrings.GetString("HelpDialogQuestsStatsTab:Body"),
                                                BaGameStrings.GetString("GenericDialog:Acknowledge"));
                handled = true;
                
            }
            return handled;
        }

        /// <summary>
        /// Same tab mapping as QuestIdleState's handler: the social option shows a notice and
        /// reselects the previous tab from selectedIndex.
        /// </summary>
        public override bool iGUIValueChangeEvent(iGUIElement caller)
        {
            if (caller.name.Contains("TabButtons"))
            {
				iGUICheckboxGroup chkGroup = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons");
                switch (chkGroup.selectedIndex)
                {
                    case 0: // Quest tab.
                        mainFsm.SwapState(mainFsm.questLoadState);
                        mainFsm.selectedIndex = 0;
                        break;
                    case 1: // Social tab.
                        BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("QuestsDialogUpdate:Title"),
                                                        BaGameStrings.GetString("QuestsDialogUpdate:Body"),
                                                        BaGameStrings.GetString("GenericDialog:Acknowledge"));
                        chkGroup.selectOption(mainFsm.selectedIndex);
                        break;
                    case 2: // Stat tab.
                        mainFsm.SwapState(mainFsm.statsState);
                        mainFsm.selectedIndex = 2;
                        break;
                }
                return true;
            }
            return false;
        }
    }
}
