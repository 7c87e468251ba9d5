/*
 * Drives an Android offer-wall plugin through a small state machine. The constructor builds three
 * states and makes sure a persistent LandevoAndroidManager object exists. It then subscribes to
 * that manager's static redeem and user-action events and starts in WaitForInitState. Init in that
 * state stores the app ID, initializes the LandevoAndroid plugin and swaps to ReadyState, which
 * forwards offer-wall calls to the plugin; BalanceQuery calls redeemCurrency in every state.
 * ProcessBalances turns redeem events into currency values that go to
 * LgLandevoPublisherManager.onlyInstance, and every resume calls redeemCurrency again.
 */
using UnityEngine;
using System.Collections;

using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.LGJSON;
using EvbeNia.Networking;

/// <summary>
/// Android offer-wall handler: waits for Init, then moves to the ready state and forwards calls to
/// the LandevoAndroid plugin.
/// </summary>
public class LgLandevoPublisherAndroidFsm : LgLandevoApiHandlerFsm
{
    protected const string APP_WAS_RUN_ENDPOINT = "https://beta.api.landevo.com/PublicServices/MobileTrackingApiRestV1.svc/AppWasRun/Put";
    public abstract class LandevoAndroidState : LgLandevoPublisherApiHandlerState
    {
        /// <summary>
        /// The owning state machine, through which a state reaches its sibling states and appId.
        /// </summary>
        protected LgLandevoPublisherAndroidFsm mainFsm;

        public LandevoAndroidState(LgFsm parent) : base(parent)
        {
            // Set by an "as" cast, so it is null if the parent is some other LgFsm type.
            mainFsm = parent as LgLandevoPublisherAndroidFsm;
        }

        public override void ExitState()
        {
            base.ExitState();
        }

        public override void BalanceQuery()
        {
            LgBaseClass.DebugLog("BalanceQuery called.");
            LandevoAndroid.redeemCurrency();
        }
    }

    public class WaitForInitState : LandevoAndroidState
    {
        bool initCalled = false;

        public WaitForInitState(LgLandevoPublisherAndroidFsm parent) : base(parent)
        {
        }

        public override bool IsAvailable()
        {
            return true;
        }

        public override bool IsBusy()
        {
            // Reports busy once Init has been called; Init swaps straight to ReadyState within the
            // same call.
            return initCalled;
        }

        public override void Init(LgLandevoPublisherManagerParams initParams)
        {
            LgBaseClass.DebugLog("Called Init()", "LandevoPublisherManager");
            initCalled = true;

            // Stored on the state machine before the plugin is initialized.
            mainFsm.appId = initParams.AppId;

            LandevoAndroid.init(initParams.AppId, initParams.PublisherId, initParams.AppName, initParams.AppPackageName, false);
           
            SwapState(mainFsm.readyState);
        }

        public override void EnterState()
        {
            base.EnterState();
        }
    }

    public class ApiUnavailableState : LandevoAndroidState
    {
        public ApiUnavailableState(LgLandevoPublisherAndroidFsm parent) : base(parent)
        {
        }

        public override bool IsAvailable()
        {
            // Reports the API as unavailable and not busy; beyond the shared BalanceQuery, it
            // overrides no calls of its own.
            return false;
        }

        public override bool IsBusy()
        {
            return false;
        }
    }

    public class ReadyState : LandevoAndroidState
    {
        public ReadyState(LgLandevoPublisherAndroidFsm parent) : base(parent)
        {
        }

        public override bool IsAvailable()
        {
            return true;
        }

        public override bool IsBusy()
        {
            return false;
        }

        public override void ShowOfferWall()
        {
            LandevoAndroid.showOfferWall();
        }
        public override void ShowFeaturedOffer()
        {
            LandevoAndroid.showFeaturedApp();
        }
        public override void SolicitAppUpdate()
        {
            LandevoAndroid.upgradeMyApp("Game points", 100);
        }
    }
    private WaitForInitState waitForInitState;
    private ApiUnavailableState apiUnavailableState;
    private ReadyState readyState;

    protected int appId = 0;

    public LgLandevoPublisherAndroidFsm()
    {
        apiUnavailableState = new ApiUnavailableState(this);
        readyState = new ReadyState(this);
        waitForInitState = new WaitForInitState(this);

        GameObject tempGameObj = GameObject.Find("LandevoAndroidManager");
        // Asserts that no such object exists yet; if one does, it is reused as found and no
        // component is added.
        LgBaseClass.DebugAssert(tempGameObj == null, "There should not be one of these in the scene already!");
        if (tempGameObj == null)
        {
            tempGameObj = new GameObject("LandevoAndroidManager");
            tempGameObj.AddComponent<LandevoAndroidManager>();
            // Kept across scene loads, so the manager outlives the scene that created this state
            // machine.
            GameObject.DontDestroyOnLoad(tempGameObj);
        }

        // The events are static, so these subscriptions do not depend on which GameObject holds
        // the component.
        LandevoAndroidManager.onRedeemEvent += onRedeemEvent;
        LandevoAndroidManager.userPerformedActionEvent += userPerformedActionEvent;

        // The states are built first because SwapState needs the target instance.
        SwapState(waitForInitState);
    }

    public override ILgLandevoPublisherApi GetApi()
    {
        LgBaseClass.DebugAssert(CurrentState != null, "Requested state should never be null.");
        // Null when the current state does not implement the API interface.
        return CurrentState as ILgLandevoPublisherApi;
    }

    public virtual void onRedeemEvent(System.Collections.ArrayList list)
    {
        LgBaseClass.DebugLog("onRedeemEvent");
        // Converts the raw plugin list into currency values before passing them on; the manager
        // singleton must already exist.
        var currencyValues = ProcessBalances(list);
        LgBaseClass.DebugLog("Got currencies from landevo", "LgLandevoPublisherManager");
        LgLandevoPublisherManager.onlyInstance.FireCurrentBalance(currencyValues);
    }

    /*
     * Method:      userPerformedActionEvent() 
     * Description: This callback method is called when a user performs an action via various LandevoApi UI flows. The 
     *              callback method is passed a boolean that indicates if the user completed the action successfully.
     */
    public virtual void userPerformedActionEvent(bool didPerformAction)
    {
        LgBaseClass.DebugLog("userPerformedActionEvent: " + didPerformAction);
    }


    public override void OnApplicationPaused()
    {
        base.OnApplicationPaused();
    }

    public override void OnApplicationResumed()
    {
        base.OnApplicationResumed();

        // Runs on every resume whatever the current state, including before Init.
        LandevoAndroid.redeemCurrency();
    }
}
