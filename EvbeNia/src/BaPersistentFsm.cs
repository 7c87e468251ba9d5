/*
 * Sets up and runs the game's long-lived state machine, which loads shared assets and stays in an
 * idle state for the rest of the session. Start loads two additive scenes and then steps through
 * InitializeLandevoState, InitDataStructuresState, FinalLoadingState and IdleState; each state's
 * EnterState swaps to the next. The states share the single onlyInstance, its Landevo data objects
 * and the EventTrackingParams counters, which TrackGameEvent adds to every analytics event and
 * SaveBesiegedInfo persists. IdleState handles purchase and social callbacks through
 * APIListenerState, reloads after a long pause, and schedules local notifications when the app is
 * paused or quit.
 */
using System.Collections.Generic;

using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.CinematicSystems;
using EvbeNia.HelperStates;
using EvbeNia.DataManagement;
using EvbeNia.ExternalIntegration;
using EvbeNia.UI;

public class BaPersistentFsm : LgPersistentFsm, ILgLandevoPublisherListener
{
    #region Variables
    /// <summary>
    /// Key under which the serialized EventTrackingParams are stored in the "Guest" player record;
    /// written by SaveBesiegedInfo and read back in InitDataStructuresState.
    /// </summary>
    private const string EVENT_PARAMS_SAVENAME = "BaEventParams";

    /// <summary>
    /// Only the last entry is used, as the build version passed to every Landevo data object; with
    /// the single entry shown, that is "1.0".
    /// </summary>
    public static string[] GAME_VERSION_ARRAY = new string[]
    {
        "1.0",
    };

    /// <summary>
    /// Singleton set by the constructor; the static TrackGameEvent and SaveBesiegedInfo, and the
    /// purchase callbacks, dereference it, so they need the FSM to exist first.
    /// </summary>
    public static BaPersistentFsm onlyInstance = null;

    /// <summary>
    /// 14400 seconds is 4 hours; IdleState reloads the loading screen when a resume comes later
    /// than this after the last pause.
    /// </summary>
    protected const double REQUIRED_SECONDS_TO_RELOAD = 14400.0d;

    private InitializeLandevoState initializeLandevoState;
    private IdleState idleState;
    private InitDataStructuresState initDataStructureState;
    private FinalLoadingState finalLoadingState;

    /// <summary>
    /// Becomes true only in IdleState.DoUpdate, so IsInitialized reports false for the whole
    /// loading chain.
    /// </summary>
    private bool isInitialized;

    private BaPopupDialogueFsm popupFsm;

    private BaLandevoGameParameters GPs;
    private BaLandevoConsumables Consumables;
    private BaLandevoUpgrades Upgrades;
    private BaLandevoQuests Quests;
    private BaLandevoPowerups Powerups;
    private BaLandevoImageStore ImageStore;
    private BaLandevoStageInfo StageInfo;
    /// <summary>
    /// The Landevo-prefixed data objects all get the same app id, publisher id and build version;
    /// InitializeLandevoState loads their local trees.
    /// </summary>
    private BaLandevoCollectables Collectables;

    /// <summary>
    /// Distinct from the capitalised Collectables field above; this one is created when
    /// InitializeLandevoState exits.
    /// </summary>
    private BaCollectables collectables;

    /// <summary>
    /// Counters such as IAPCount, PlayCount, GoldEarned and BuildingTotal that TrackGameEvent
    /// attaches to events; null until InitDataStructuresState creates and fills it.
    /// </summary>
    public LgParamsArray EventTrackingParams;

    protected string landevoBuildVersion;

    /// <summary>
    /// Epoch seconds of the last pause; IdleState sets it on entry as well, so a resume before any
    /// pause is measured from entering idle.
    /// </summary>
    protected double secondsFromEpochWhenPaused;
    #endregion

    #region Constructor
    public BaPersistentFsm()
        : base("BaPersistentFsm")
    {
        // Only one instance may exist because the static helpers route through onlyInstance.
        LgBaseClass.DebugAssert(onlyInstance == null, "Can't create multiple BaPersistentFsm");
        BaPersistentFsm.onlyInstance = this;

        this.isInitialized = false;

        // The states are built up front and reused; each holds a reference back to this FSM.
        this.initializeLandevoState = new InitializeLandevoState(this);

        this.initDataStructureState = new InitDataStructuresState(this);
        this.finalLoadingState = new FinalLoadingState(this);
        this.idleState = new IdleState(this);

        this.landevoBuildVersion = GAME_VERSION_ARRAY[GAME_VERSION_ARRAY.Length - 1];

        this.popupFsm = new BaPopupDialogueFsm("PopupFsm");

        this.GPs = new BaLandevoGameParameters(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.Consumables = new BaLandevoConsumables(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.Upgrades = new BaLandevoUpgrades(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.Quests = new BaLandevoQuests(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.Powerups = new BaLandevoPowerups(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.ImageStore = new BaLandevoImageStore(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.StageInfo = new BaLandevoStageInfo(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);
        this.Collectables = new BaLandevoCollectables(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId, landevoBuildVersion);

        this.secondsFromEpochWhenPaused = 0.0d;
    }
    #endregion

    #region LgPersistentFsm fuctions
    public override bool IsInitialized()
    {
        return this.isInitialized;
    }
    #endregion

    #region LgFsm functions
    public override void Start()
    {
        LgMixpanel.Init(LgCore.EngineParams.MixPanelAppId);
        base.Start();

        // The two additive scenes are loaded before initializeLandevoState runs; FinalLoadingState
        // later keeps objects from them across level loads.
        this.SwapState(new LgAdditiveLoadState(this, this.initializeLandevoState, new string[] { "player_icons_additive", "persistent_assets_additive" }));
    }
    #endregion

    #region Callback functions
    /// <summary>
    /// Balance result from the publisher listener. Each currency is read by its lowercase key and,
    /// only when that yields 0, by its capitalised key, so "gold"=0 with "Gold"=50 gives 50. An
    /// event is tracked only if some amount is non-zero; the amounts are then added through
    /// UpdateCurrencies and everything is saved.
    /// </summary>
    public void CurrentBalance(LgParamsArray balance)
    {
        LgBaseClass.DebugLog("CurrentBalance callback", "LgLandevoManager");

        int goldBalance = balance.GetParamInt("gold", 0);
        if (goldBalance == 0)
        {
            goldBalance = balance.GetParamInt("Gold", 0);
        }

        int diamondBalance = balance.GetParamInt("diamonds", 0);
        if (diamondBalance == 0)
        {
            diamondBalance = balance.GetParamInt("Diamonds", 0);
        }

        int stoneBalance = balance.GetParamInt("stone", 0);
        if (stoneBalance == 0)
        {
            stoneBalance = balance.GetParamInt("Stone", 0);
        }

        if ((stoneBalance != 0) || (diamondBalance != 0) || (goldBalance != 0))
        {
            Dictionary<string, object> dataParams = new Dictionary<string, object>();
            dataParams.Add("SceneLoaded", Application.loadedLevelName);
            dataParams.Add("Gold", goldBalance);
            dataParams.Add("Diamond", diamondBalance);
            dataParams.Add("Stone", stoneBalance);
            TrackGameEvent("OfferWallRedeemed", dataParams);
        }

        LgBaseClass.DebugLog("Gold balance : " + goldBalance + " Stone balance : " + stoneBalance + " Diamond balance : " + diamondBalance);

        // Argument order is gold, stone, diamonds, which the purchase handler below also follows.
        BaStaticArgs.UpdateCurrencies(goldBalance, stoneBalance, diamondBalance);

        SaveBesiegedInfo();
    }

    /// <summary>
    /// Forwards a saved-data version change to each data class so each migrates its own records.
    /// </summary>
    public override void UpdateVarsCallback(string fromVersion, string toVersion)
    {
        BaDataCollectables.Update(fromVersion, toVersion);
        BaDataConsumables.Update(fromVersion, toVersion);
        BaDataFriends.Update(fromVersion, toVersion);
        BaDataGameInfo.Update(fromVersion, toVersion);
        BaDataIAB.Update(fromVersion, toVersion);
        BaDataLoyalty.Update(fromVersion, toVersion);
        BaDataPlayer.Update(fromVersion, toVersion);
        BaDataPowerups.Update(fromVersion, toVersion);
        BaDataQuests.Update(fromVersion, toVersion);
        BaDataUpgrade.Update(fromVersion, toVersion);
    }
    #endregion

    #region Functions
    /// <summary>
    /// The tracking counters are written into the "Guest" player record first, then the whole
    /// runtime tree is saved; the tree is logged before and after for comparison.
    /// </summary>
    public static void SaveBesiegedInfo()
    {
        BaDataPlayer.Start("Guest");
        BaDataPlayer.SetString(BaPersistentFsm.EVENT_PARAMS_SAVENAME, onlyInstance.EventTrackingParams.Serialize());
        BaDataPlayer.Stop();

        LgBaseClass.DebugLog("Runtime tree before save:\n" + LgRuntimeVars.SerializeRuntime(), "BaPersistentFsm");
        LgRuntimeVars.SaveRuntimeTree();
        LgBaseClass.DebugLog("Runtime tree after save:\n" + LgRuntimeVars.SerializeRuntime(), "BaPersistentFsm");
    }

    /// <summary>
    /// Buckets a gold amount for analytics: below 100 is tier1, below 500 tier2, up to tier6 below
    /// 9000. From 9000 the integer gold/10000 is clamped to at least 1 and added to 6, so 9500
    /// gives tier7 and 25000 gives 6+2, tier8.
    /// </summary>
    private string getTieredGold(int gold)
    {
        string tieredGold = "tierMax";

        if (gold < 100)
        {
            tieredGold = "tier1";
        }
        else if (gold < 500)
        {
            tieredGold = "tier2";
        }
        else if (gold < 1000)
        {
            tieredGold = "tier3";
        }
        else if (gold < 3000)
        {
            tieredGold = "tier4";
        }
        else if (gold < 6000)
        {
            tieredGold = "tier5";
        }
        else if (gold < 9000)
        {
            tieredGold = "tier6";
        }
        else
        {
            int tier = 6 + Mathf.Clamp(Mathf.FloorToInt(gold / 10000), 1, 10000);
            tieredGold = "tier" + tier;
        }

        return tieredGold;
    }

    /// <summary>
    /// Counts 0 to 9 map to tier0 to tier9; from 10 the count is divided by 10, so 25 gives tier2
    /// and 10 gives tier1.
    /// </summary>
    private string getPlayCountTiered(int playCount)
    {
        string tieredPlayCount = "tierMax";

        if (playCount < 10)
        {
            tieredPlayCount = "tier" + playCount;
        }
        else
        {
            tieredPlayCount = "tier" + (playCount / 10);
        }

        return tieredPlayCount;
    }

    /// <summary>
    /// Sends an analytics event with a fixed set of player properties plus the caller's entries.
    /// Player values are read inside a Start/Stop bracket on the "Guest" record, and counters come
    /// from EventTrackingParams, so both the instance and those params must already exist.
    /// </summary>
    public static void TrackGameEvent(string eventType, Dictionary<string, object> data)
    {
        BaDataPlayer.Start("Guest");
        int gold = BaDataPlayer.Gold;
        int level = BaDataPlayer.Level;
        int stone = BaDataPlayer.Stone;
        int diamonds = BaDataPlayer.Diamonds;
        BaDataPlayer.Stop();

        Dictionary<string, object> dataParams = new Dictionary<string, object>();
        dataParams.Add("BaTieredGold", onlyInstance.getTieredGold(gold));
        dataParams.Add("BaLevel", level);
        dataParams.Add("BaStone", stone);
        dataParams.Add("BaDiamonds", diamonds);
        dataParams.Add("BaIAPCount", onlyInstance.EventTrackingParams.GetParamInt("IAPCount", 0));
        dataParams.Add("BaPlayCount", onlyInstance.EventTrackingParams.GetParamInt("PlayCount", 0));
        dataParams.Add("BaTieredPlayCount", onlyInstance.getPlayCountTiered(onlyInstance.EventTrackingParams.GetParamInt("PlayCount", 0)));
        dataParams.Add("BaGoldEarned", onlyInstance.getTieredGold(onlyInstance.EventTrackingParams.GetParamInt("GoldEarned", 0)));
        dataParams.Add("BaStoneEarned", onlyInstance.EventTrackingParams.GetParamInt("StoneEarned", 0));
        dataParams.Add("BaDiamondsEarned", onlyInstance.EventTrackingParams.GetParamInt("DiamondsEarned", 0));
        dataParams.Add("BaBuildingsConstructed", onlyInstance.EventTrackingParams.GetParamInt("BuildingTotal", 0));

        // Caller keys are added with Dictionary.Add, so a key equal to one of the Ba-prefixed keys
        // above throws; a null data skips merging and logging.
        if (data != null)
        {
            string logString = "(";
            foreach (KeyValuePair<string, object> item in data)
            {
                dataParams.Add(item.Key, item.Value);
                logString += item.Key + "=" + item.Value.ToString() + ",";
            }
            
            logString += ")";
            LgBaseClass.DebugLog("Tracking event: " + eventType + logString);
        }

        LgMixpanel.TrackEventWithProperties(eventType, dataParams);
    }
    #endregion

    #region override void OnApplicationResumed();
    /// <summary>
    /// Nothing is done at this level; the resume handling shown in this file is in IdleState.
    /// </summary>
    public override void OnApplicationResumed()
    {
    }
    #endregion
    #region Common Sub-States
    // This state exists because I don't want the other states
    //  deriving ILgPurchaseListener and ILgFacebookListener
    public abstract class APIListenerState : LgFsmState, ILgPurchaseListener, ILgFacebookListener
    {
        /// <summary>
        /// Default callbacks assert, so a state that registers as a listener must override any
        /// callback it can receive; IdleState overrides all four.
        /// </summary>
        private static Dictionary<string, int> ap;

        public APIListenerState(LgFsm parent)
            : base(parent)
        { }

        public virtual void PostSuccess()
        {
            LgBaseClass.DebugAssert(false, "Received PostSuccess() callback in a state that can't handle.");
        }

        public virtual void PostFailed()
        {
            LgBaseClass.DebugAssert(false, "Received PostFailed() callback in a state that can't handle.");
        }

        public virtual void LoginSuccess()
        {
            LgBaseClass.DebugAssert(false, "Received LoginSuccess() callback in a state that can't handle.");
        }

        public virtual void LoginFailed()
        {
            LgBaseClass.DebugAssert(false, "Received LoginFailed() callback in a state that can't handle.");
        }

        /// <summary>
        /// Linear search over every IAB record: each record's Attributes string is deserialized and
        /// every parameter value is compared with the product id. The first match returns that
        /// params array and the record's Name through stringName; with no match the result is null
        /// and stringName is empty.
        /// </summary>
        private LgParamsArray FindIAB(string name, out string stringName)
        {
            LgParamsArray iab = null;
            stringName = string.Empty;

            int objectCount = BaDataIAB.GetObjectCount();
            for (int i = 0; i < objectCount; i++)
            {
                BaDataIAB.Start(i);
                string attributes = BaDataIAB.Attributes;
                string indexName = BaDataIAB.Name;
                BaDataIAB.Stop();

                LgParamsArray possibleParamsArray = new LgParamsArray();
                possibleParamsArray.Deserialize(attributes);

                int paramsArrayCount = possibleParamsArray.GetCount();
                for (int j = 0; j < paramsArrayCount; j++)
                {
                    string paramsArrayValue = possibleParamsArray.GetParam(possibleParamsArray.GetParamName(j), string.Empty);

                    LgBaseClass.DebugLog("Comparing strings paramsArrayValue : " + paramsArrayValue + " productId : " + name);
                    if (paramsArrayValue == name)
                    {
                        iab = possibleParamsArray;
                        stringName = indexName;
                        // This break only leaves the inner loop; the check below stops the outer
                        // loop once a match is found.
                        break;
                    }
                }

                if (iab != null)
                {
                    break;
                }
            }

            return iab;
        }

        /// <summary>
        /// Tracks the failure with the matched IAB name as Type, which is empty if the product is
        /// unknown, then shows an alert only when the native dialog API is available and not busy.
        /// </summary>
        public void PurchaseFailed(string product)
        {
            LgBaseClass.DebugLog("PurchaseFailed called in PurchaseListenerState with product id : " + product);

            string outStr = string.Empty;
            LgParamsArray iab = FindIAB(product, out outStr);

            Dictionary<string, object> dataParams = new Dictionary<string, object>();
            dataParams.Add("Type", outStr);
            BaPersistentFsm.TrackGameEvent("PurchaseCurrencyFailed", dataParams);

            if (LgEtceteraWrapper.GetApi().IsAvailable() && (!LgEtceteraWrapper.GetApi().IsBusy()))
            {
                LgEtceteraWrapper.GetApi().ShowAlertWithTitleMessageAndButton("Error", "There was a problem communicating with the server. Please try again later.", "OK");
            }
        }

        /// <summary>
        /// Grants the purchased amount using the IAB record's Currency and Quantity attributes.
        /// Example: Currency "Diamond", Quantity 50 calls UpdateCurrencies(0, 0, 50). Any other
        /// currency name grants nothing, though the purchase is still counted and tracked.
        /// </summary>
        public void PurchaseSuccess(string product)
        {
            LgBaseClass.DebugLog("PurchaseSuccess called in PurchaseListenerState with product id : " + product);
            string outStr = string.Empty;
            LgParamsArray iab = FindIAB(product, out outStr);
            LgBaseClass.DebugAssert(iab != null, "Not sure how we lost this purchasable..");

            string currencyName = iab.GetParam("Currency", string.Empty);
            int currencyAmount = iab.GetParamInt("Quantity", 0);

            switch (currencyName)
            {
                case "Gold":
                    BaStaticArgs.UpdateCurrencies(currencyAmount, 0, 0);
                    break;
                case "Diamond":
                    BaStaticArgs.UpdateCurrencies(0, 0, currencyAmount);
                    break;
                case "Stone":
                    BaStaticArgs.UpdateCurrencies(0, currencyAmount, 0);
                    break;
            }

            // IAPCount is incremented in memory before tracking, so the success event already
            // reports the new count; it is written to storage when SaveBesiegedInfo next runs.
            int iapCount = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("IAPCount", 0);
            iapCount++;
            BaPersistentFsm.onlyInstance.EventTrackingParams.SetParamInt("IAPCount", iapCount);

            Dictionary<string, object> dataParams = new Dictionary<string, object>();
            dataParams.Add("Type", outStr);
            BaPersistentFsm.TrackGameEvent("PurchaseCurrencySuccess", dataParams);

            if (LgEtceteraWrapper.GetApi().IsAvailable())
            {
                LgEtceteraWrapper.GetApi().ShowAlertWithTitleMessageAndButton("Purchase Complete", "Your purchase of " + currencyAmount + " " + currencyName + " was successful. Thank you!", "OK");
            }

            BaStaticArgs.FirstPurchaseAfterIAP = true;
        }

        /// <summary>
        /// Registration with both managers lasts from EnterState to ExitState, so callbacks reach
        /// only the state that is currently active.
        /// </summary>
        public override void EnterState()
        {
            base.EnterState();
            LgSocialNetworking.onlyInstance.AddListener(this);
            LgPurchaseManager.onlyInstance.AddListener(this);
        }

        public override void ExitState()
        {
            base.ExitState();
            LgSocialNetworking.onlyInstance.RemoveListener(this);
            LgPurchaseManager.onlyInstance.RemoveListener(this);
        }
    }
    #endregion

    #region Initialize Landevo States
    /// <summary>
    /// First state after the additive load: configures the publisher manager and loads the cached
    /// data trees, then moves on at once without waiting for updates.
    /// </summary>
    public class InitializeLandevoState : LgFsmState
    {
        protected BaPersistentFsm mainFsm = null;

        public InitializeLandevoState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaPersistentFsm)parent;
        }

        public override void DoUpdate()
        {
        }

        public override void EnterState()
        {
            LgLandevoPublisherManagerParams _iParams = new LgLandevoPublisherManagerParams();
            _iParams.AppId = LgCore.EngineParams.LandevoPublisherAppId;
            _iParams.PublisherId = LgCore.EngineParams.LandevoPublisherId;
            _iParams.AppName = LgCore.EngineParams.LandevoPublisherDisplayName;
            _iParams.AppPackageName = LgCore.EngineParams.LandevoPublisherPackageName;

            LgLandevoPublisherManager.GetApi().Init(_iParams);
            // The main FSM, as ILgLandevoPublisherListener, is registered here rather than a
            // state, so its listener methods such as CurrentBalance stay reachable across state
            // changes.
            LgLandevoPublisherManager.onlyInstance.AddListener(this.mainFsm);

            // these just load the local copies
            this.mainFsm.GPs.LoadLocalTree();
            this.mainFsm.Consumables.LoadLocalTree();
            this.mainFsm.Collectables.LoadLocalTree();
            this.mainFsm.Upgrades.LoadLocalTree();
            this.mainFsm.Quests.LoadLocalTree();
            this.mainFsm.Powerups.LoadLocalTree();
            this.mainFsm.ImageStore.LoadLocalTree();
            this.mainFsm.StageInfo.LoadLocalTree();

            // Swapping here runs ExitState, which creates the BaCollectables instance before
            // InitDataStructuresState enters.
            this.mainFsm.SwapState(this.mainFsm.initDataStructureState);
        }

        public override void ExitState()
        {
            this.mainFsm.collectables = new BaCollectables();
        }
    }
    #endregion

    #region InitDataStructures State
    /// <summary>
    /// Initializes every data class, creates resource entries for four of them, then restores the
    /// saved tracking counters before moving to final loading.
    /// </summary>
    public class InitDataStructuresState : LgFsmState
    {
        protected BaPersistentFsm mainFsm = null;

        public InitDataStructuresState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaPersistentFsm)parent;
        }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("EnterState of BaPersistentFsm InitDataStructuresState", "BaPersistentFsm");
            // Initialize all variables that are dependent upon the Engine being fully inited (all flat files loaded)
            BaDataCollectables.Initialize();
            BaDataConsumables.Initialize();
            BaDataFriends.Initialize();
            BaDataGameInfo.Initialize();
            BaDataIAB.Initialize();
            BaDataLoyalty.Initialize();
            BaDataPlayer.Initialize();
            BaDataUpgrade.Initialize();
            BaDataQuests.Initialize();
            
            // Resource entries are created only after every Initialize call above has run.
            BaDataCollectables.CreateResourceEntries();
            BaDataConsumables.CreateResourceEntries();
            BaDataFriends.CreateResourceEntries();
            BaDataUpgrade.CreateResourceEntries();
            LgBaseClass.DebugLog("EnterState (done) of BaPersistentFsm InitDataStructuresState", "BaPersistentFsm");

            // A fresh params array is always created, so the counters start empty when nothing was
            // saved and are filled from the stored string otherwise.
            mainFsm.EventTrackingParams = new LgParamsArray();
            BaDataPlayer.Start("Guest");
            string trackingParams = BaDataPlayer.GetString(EVENT_PARAMS_SAVENAME, string.Empty);
            BaDataPlayer.Stop();
            if ((trackingParams != null) && (trackingParams.Length > 0))
            {
                mainFsm.EventTrackingParams.Deserialize(trackingParams);
            }

            this.mainFsm.SwapState(this.mainFsm.finalLoadingState);
        }
    }
    #endregion

    #region FinalLoading State
    /// <summary>
    /// Applies saved settings and sets up audio, UI sound and the review prompt, then reports that
    /// loading finished and moves to idle.
    /// </summary>
    public class FinalLoadingState : LgFsmState
    {
        protected BaPersistentFsm mainFsm = null;

        public FinalLoadingState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaPersistentFsm)parent;
        }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("BaPersistentFsm is in FinalLoadingState", "BaPersistentFsm");

            // These objects come from the scenes loaded additively in Start and are kept alive
            // across later level loads.
            UnityEngine.Object.DontDestroyOnLoad(LgBaseClass.FindGameObject("moPlayerIcons"));
            UnityEngine.Object.DontDestroyOnLoad(LgBaseClass.FindGameObject("PersistentAssets"));

            BaDataPlayer.Start("Guest");
            // Mute flags are applied before the background music FSM starts.
            LgAudioManager.MuteMusic(BaDataPlayer.MusicMuted);
            LgAudioManager.MuteSfx(BaDataPlayer.SoundFXMuted);
            BaDataPlayer.Stop();

            LgFsm bgMusicFsm = new BaPersistentMenuAudioFsm();
            bgMusicFsm.Start();

            LgiGUIManager.SetButtonClickSound("ButtonClick");

            LgEtceteraManagerParams _iETCparams = new LgEtceteraManagerParams();
            _iETCparams.ReviewPrompt_Package = "com.examplestudio.Besieged";
            _iETCparams.ReviewPrompt_HoursBetweenPrompts = 1;
            _iETCparams.ReviewPrompt_HoursUntilFirstPrompt = 1;
            _iETCparams.ReviewPrompt_LaunchCount = 1;
            _iETCparams.ReviewPrompt_RatingPromptText = "Give us a 5 star rating if you're having a great time!";
            _iETCparams.ReviewPrompt_RatingPromptTitle = "Support us by rating our app!";
            // The review prompt package depends on the distribution portal; any other portal keeps
            // the default set above.
            if (LgCore.EngineParams.DistributionPortal == EvbeNiaParams.DistributionPortals.Google)
            {
                _iETCparams.ReviewPrompt_Package = "com.examplestudio.Besieged";
            }
            else if (LgCore.EngineParams.DistributionPortal == EvbeNiaParams.DistributionPortals.Amazon)
            {
                _iETCparams.ReviewPrompt_Package = "com.examplestudio.BesiegedAmazon";
            }
            LgEtceteraWrapper.GetApi().Init(_iETCparams);

            // Null data means only the standard player properties are sent.
            TrackGameEvent("FinishedLoadingGame", null);

            this.mainFsm.SwapState(this.mainFsm.idleState);
        }
    }
    #endregion

    #region Idle State
    /// <summary>
    /// Long-running state for the rest of the session; it handles purchase and social callbacks
    /// through its base class, app pause, resume and quit, and local notifications.
    /// </summary>
    public class IdleState : APIListenerState
    {
        protected BaPersistentFsm mainFsm = null;

        protected bool facebookCallSent = false;

        public IdleState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaPersistentFsm)parent;
        }

        /// <summary>
        /// The social callbacks are overridden only to log, which avoids the base class assertions
        /// while this state is listening.
        /// </summary>
        public override void PostFailed()
        {
            LgBaseClass.DebugLog("Received callback PostFailed() in BaPersistantFsm - IdleState");
        }

        public override void PostSuccess()
        {
            LgBaseClass.DebugLog("Received callback PostSuccess() in BaPersistantFsm - IdleState");
        }

        public override void LoginFailed()
        {
            LgBaseClass.DebugLog("Received callback LoginFailed() in BaPersistantFsm - IdleState");
        }

        public override void LoginSuccess()
        {
            LgBaseClass.DebugLog("Received callback LoginSuccess() in BaPersistantFsm - IdleState");
        }

        public override void DoUpdate()
        {
            // isInitialized is set once more than one second has passed since the last state
            // change, which gives the loading chain's work a moment to settle.
            if (this.GetDeltaTimeSinceLastState() > 1.0f)
            {
                this.mainFsm.isInitialized = true;
            }
        }

        /// <summary>
        /// A stored version that differs from the current build date triggers an upgrade event with
        /// both values and then stores the new date; a missing key defaults to the current date and
        /// counts as no change.
        /// </summary>
        public override void EnterState()
        {
            // deal with version change
            string lastVersion = PlayerPrefs.GetString("InstalledVersion", LgCore.EngineParams.buildDate);
            if (LgCore.EngineParams.buildDate != lastVersion)
            {
                Dictionary<string, object> dataParams = new Dictionary<string, object>();
                dataParams.Add("LastVersion", lastVersion);
                dataParams.Add("NewVersion", LgCore.EngineParams.buildDate);
                BaPersistentFsm.TrackGameEvent("LgUpgradeEvent", dataParams);
                PlayerPrefs.SetString("InstalledVersion", LgCore.EngineParams.buildDate);
            }

            this.facebookCallSent = false;

            LgSocialNetworking.GetApi().Init(LgCore.EngineParams.FacebookAppId);

            LgBaseClass.DebugLog("BaPersistentFsm is in IdleState", "BaPersistentFsm");

            this.mainFsm.popupFsm.Start();

            // Starts the pause timer from entering idle so the resume check has a baseline even if
            // no pause has happened yet.
            this.mainFsm.secondsFromEpochWhenPaused = LgBaseClass.GetSecondsFromEpoch();

            LgEtceteraWrapper.GetApi().ClearLocalNotifications();
            LgLandevoPublisherManager.GetApi().BalanceQuery();

            // The base call, which registers the purchase and social listeners, runs last, after
            // the rest of the setup above.
            base.EnterState();
        }

        public override void ExitState()
        {
            base.ExitState();
        }

        /// <summary>
        /// Example: a resume 5 hours after the pause is 18000 seconds, more than 14400, so the
        /// loading screen level is reloaded and the method returns without clearing notifications;
        /// a shorter gap checks loyalty and clears pending notifications.
        /// </summary>
        public override void OnApplicationResumed()
        {
            double currentSecondsFromEpoch = LgBaseClass.GetSecondsFromEpoch();
            if ((currentSecondsFromEpoch - mainFsm.secondsFromEpochWhenPaused) > REQUIRED_SECONDS_TO_RELOAD)
            {
                LgCore.LoadLevel("InitialLoadingScreen");
                return;
            }
            else
            {
                BaLoyaltyScreenFsm.CheckLoyalty();
            }

            LgEtceteraWrapper.GetApi().ClearLocalNotifications();
        }

        /// <summary>
        /// Records the pause time for the resume check, then schedules the reminders; the tutorial
        /// reminder is scheduled only while BaStaticArgs.FireTutorialNotification is set.
        /// </summary>
        public override void OnApplicationPaused()
        {
            this.mainFsm.secondsFromEpochWhenPaused = LgBaseClass.GetSecondsFromEpoch();
            SetDayAndWeekLocalNotifications();
            SetUpgradeLocalNotifications();
            if (BaStaticArgs.FireTutorialNotification)
            {
                SetTutorialLocalNotification();
            }
        }

        /// <summary>
        /// Schedules the same notifications as a pause but does not record a timestamp.
        /// </summary>
        public override void OnApplicationQuit()
        {
            SetDayAndWeekLocalNotifications();
            SetUpgradeLocalNotifications();
            if (BaStaticArgs.FireTutorialNotification)
            {
                SetTutorialLocalNotification();
            }
        }

        /// <summary>
        /// Both reminders are scheduled on each call, and each checks the dialog API separately, so
        /// a busy API can skip one and not the other.
        /// </summary>
        private void SetDayAndWeekLocalNotifications()
        {
            // Day
            long milliseconds = 151200000; // 42 hours
            if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
            {
                LgEtceteraWrapper.GetApi().SetLocalNotification("Come back and earn your prize for the day!", "Besieged", milliseconds);
            }

            // Week
            milliseconds = 604800000; // 7 days
            if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
            {
                LgEtceteraWrapper.GetApi().SetLocalNotification("Don't forget about your castle! The hordes await the chance to storm it!", "Besieged", milliseconds);
            }
        }

        /// <summary>
        /// Scheduled only when the caller finds the tutorial flag set.
        /// </summary>
        private void SetTutorialLocalNotification()
        {
            long milliseconds = 14400000; // 4 hours
            if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
            {
                LgEtceteraWrapper.GetApi().SetLocalNotification("Hey, come back now and finish the tutorial to earn a free diamond!", "Besieged", milliseconds);
            }
        }

        /// <summary>
        /// Schedules one notification for each upgrade record whose BuildPhase is BUILDING. The
        /// delay is TimeToBuild from the upgrade definition, found by DisplayName, minus
        /// TimeElapsed, times 1000; for example 600 and 150 give 450000.
        /// </summary>
        private void SetUpgradeLocalNotifications()
        {
            LandevoResources.Item upgrade = null;
            long minutes = 0;
            for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++)
            {
                BaDataUpgrade.Start(i);
                if (BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILDING) // active(build in progress)
                {
                    upgrade = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);
                    minutes = (upgrade.GetAttributeValue<long>("TimeToBuild") - (long)BaDataUpgrade.TimeElapsed) * 1000;
                    if (LgEtceteraWrapper.GetApi().IsAvailable() && !LgEtceteraWrapper.GetApi().IsBusy())
                    {
                        LgEtceteraWrapper.GetApi().SetLocalNotification(BaDataUpgrade.DisplayName + " has finished building!", "Besieged", minutes);
                    }
                }
                // Stop closes the record opened by Start(i) on every iteration, whether or not a
                // notification was scheduled.
                BaDataUpgrade.Stop();
            }
        }
    }
    #endregion
}
