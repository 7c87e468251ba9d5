/*
 * Drives Android in-app purchasing through one of three billing portals chosen by
 * LgCore.EngineParams.BillingPortal: Amazon, Google or Fortumo. The constructor creates a
 * persistent listener GameObject with that portal's manager component, subscribes this FSM's
 * handlers to the manager's static events, and starts in WaitForInitState. The nested states
 * double as the purchase API that GetApi returns, so Init, Purchase, IsAvailable and IsBusy answer
 * according to the current state. Portal callbacks move the machine to ReadyState or
 * ApiUnavailableState, Purchase moves it on to PurchaseResponseState, and purchase callbacks or a
 * timeout bring it back to ReadyState. The product being bought is held in the static
 * PurchaseResponseState.product and also saved in PlayerPrefs under PRODUCT_TO_PURCHASE_SAVE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvbeNia;

public class LgPurchasingAndroidFsm : LgPurchasingApiHandlerFsm
{
    #region Constructor
    public LgPurchasingAndroidFsm()
    {
        // All four states must exist before SwapState or any event handler runs, because the
        // handlers swap to these fields directly.
        waitForInitState = new WaitForInitState(this);    
        apiUnavailableState = new ApiUnavailableState(this);
        readyState = new ReadyState(this);
        purchaseResponseState = new PurchaseResponseState(this);

        GameObject apiEventListener = null;
        string listenerName = string.Empty;
        // The listener name is both the GameObject's name and the component type added to it, so
        // it must match the portal's manager class exactly.
        if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Amazon)
        {
            listenerName = "AmazonIAPManager";
        }
        else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Google)
        {
            listenerName = "IABAndroidManager";
        }
        else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Fortumo)
        {
            listenerName = "FortumoManager";
        }
        
        // If the portal matches none of the three cases, listenerName stays empty and only this
        // assert reports it; no listener or event hooks are set up.
        LgCore.DebugAssert(listenerName != string.Empty, "Did not correctly set up Billing Manager, check to make sure billing portal is set correctly in engine params.");
        // Finding an existing listener skips creation below, so at most one is created here per
        // name.
        apiEventListener = GameObject.Find(listenerName);
        LgBaseClass.DebugAssert(apiEventListener == null, "There should not be one of these in the scene already!");

        if(apiEventListener == null)
        {
            apiEventListener = new GameObject(listenerName);
            // Unity's string overload of AddComponent resolves the type by name, which is why
            // listenerName doubles as a class name.
            apiEventListener.AddComponent(listenerName);
            // The listener survives scene loads so portal callbacks keep arriving after the scene
            // changes.
            GameObject.DontDestroyOnLoad(apiEventListener);
        }
        
        LgBaseClass.DebugAssert(apiEventListener != null, "Did not create the API event listener.");
        
        // The machine enters WaitForInitState before the hooks are attached, so any early callback
        // finds a defined current state.
        SwapState(waitForInitState);
        
        if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Amazon)
            InitHookAmazon();
        
        if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Google)
            InitHookGoogle();
        
        if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Fortumo)
            InitHookFortumo();
    }

    // Hook up handlers for all of the Amazon delegate cases.
    private void InitHookAmazon()
    {
        // Each += adds this instance's handler to a static event, so the handlers run for every
        // event the Amazon manager raises from here on.
        AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEventAmazon;
        AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEventAmazon;
        AmazonIAPManager.purchaseFailedEvent += purchaseFailedEventAmazon;
        AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEventAmazon;
        AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEventAmazon;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEventAmazon;
        AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEventAmazon;
        AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEventAmazon;
    }

    // Hook up handlers for all of the Google delegate cases.
    private void InitHookGoogle()
    {
        IABAndroidManager.billingSupportedEvent += billingSupportedEventGoogle;
        IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEventGoogle;
        IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEventGoogle;
        IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEventGoogle;
        IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEventGoogle;
        IABAndroidManager.purchaseFailedEvent += purchaseFailedEventGoogle;
        IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEventGoogle;
        IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEventGoogle;
    }

    /// <summary>
    /// Fortumo reports initialization through initializedEvent and purchases through four result
    /// events.
    /// </summary>
    private void InitHookFortumo()
    {
        FortumoManager.purchaseCancelledEvent += purchaseCancelledEventFortumo;
        FortumoManager.purchaseFailedEvent += purchaseFailedEventFortumo;
        FortumoManager.purchasePendingEvent += purchasePendingEventFortumo;
        FortumoManager.purchaseSucceededEvent += purchaseSucceededEventFortumo;
        FortumoManager.initializedEvent += initializedEventFortumo;
    }
    #endregion Constructor

    #region Amazon Event Handlers
    /// <summary>
    /// A failed item data request leaves Amazon unusable, so the machine reports itself
    /// unavailable.
    /// </summary>
    private void itemDataRequestFailedEventAmazon()
    {
        LgBaseClass.DebugLog("itemDataRequestFailedEvent - CurrentState:" + CurrentState);
        SwapState(apiUnavailableState);
    }
    
    /// Receives point dollar cost for the various items that are used as in-app goods
    private void itemDataRequestFinishedEventAmazon(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {
        // unavailableSkus and availableItems are dereferenced for their counts, so both are
        // expected to be non-null.
        LgBaseClass.DebugLog("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count + " - CurrentState:" + CurrentState);
        // The available list is replaced wholesale rather than merged; this callback is what
        // completes Amazon initialization.
        AVAILABLE_ITEMS = availableItems;
        SwapState(readyState);
    }
    
    private void purchaseFailedEventAmazon()
    {
        LgBaseClass.DebugLog("purchaseFailedEvent - CurrentState:" + CurrentState);
        // Clearing the saved product stops PurchaseResponseState's timeout from reporting this
        // purchase as a success later.
        PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
        // Amazon's failure callback carries no sku, so the failed product is taken from the static
        // PurchaseResponseState.product set by ReadyState.Purchase.
        LgPurchaseManager.onlyInstance.FirePurchaseFailed(PurchaseResponseState.product);
        SwapState(readyState);
    }
    
    // This will be the main area where sucessful purchases are handled. You should check your local receipt saving mechanism to compare and see if the receipt sent back here was already delivered.
    private void purchaseSuccessfulEventAmazon(AmazonReceipt receipt)
    {
        LgBaseClass.DebugLog("purchaseSuccessfulEvent: " + receipt + " - CurrentState:" + CurrentState);
        // The receipt list is created lazily; Contains uses the list's default equality for
        // AmazonReceipt, so a receipt already stored is not added twice.
        if(AMAZON_RECEIPTS == null)
        {
            AMAZON_RECEIPTS = new List<AmazonReceipt>();
        }
        if(!AMAZON_RECEIPTS.Contains(receipt))
        {
            AMAZON_RECEIPTS.Add(receipt);
        }
        
        // The saved product is cleared before notifying, so a timeout tick cannot fire a second
        // success for the same purchase.
        PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
        LgPurchaseManager.onlyInstance.FirePurchaseSuccess(receipt.sku);
        SwapState(readyState);
    }
    
    private void purchaseUpdatesRequestFailedEventAmazon()
    {
        LgBaseClass.DebugLog("purchaseUpdatesRequestFailedEvent - CurrentState:" + CurrentState);
    }
    
    /// <summary>
    /// This callback only logs the revoked skus; the receipt list is then replaced by the receipts
    /// from the update, dropping any added by purchaseSuccessfulEventAmazon.
    /// </summary>
    private void purchaseUpdatesRequestSuccessfulEventAmazon(List<string> revokedSkus, List<AmazonReceipt> receipts)
    {
        LgBaseClass.DebugLog("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count + " - CurrentState:" + CurrentState);
        foreach(AmazonReceipt receipt in receipts)
        {
            UnityEngine.Debug.Log(receipt);
        }
        AMAZON_RECEIPTS = receipts;
    }
    
    // This delegate informs you as to when the SDK has been verified and is available and shows you if the beta tester is in test mode.
    void onSdkAvailableEventAmazon(bool isTestMode)
    {
        LgBaseClass.DebugLog("onSdkAvailableEvent. isTestMode: " + isTestMode + " - CurrentState:" + CurrentState);
    }
    
    // This method returns the customer ID of the current logged in user
    void onGetUserIdResponseEventAmazon(string userId)
    {
        LgBaseClass.DebugLog("onGetUserIdResponseEvent: " + userId + " - CurrentState:" + CurrentState);
        // The user id is only stored here; nothing else in this class reads it.
        CURRENT_AUTHENTICATED_USER = userId;
    }
    #endregion

    #region Google Event Handlers
    /// Called when the billing for this application has been verified as supported or not. Even if the result returns as being unavailable it's possible there was an issue connecting to the API, so it doesn't mean it's 100% unavailable.
    private void billingSupportedEventGoogle(bool isSupported)
    {
        LgBaseClass.DebugLog("billingSupportedEvent: " + isSupported);
        // This is Google's initialization result: supported leads to ReadyState, anything else to
        // ApiUnavailableState.
        if(isSupported) SwapState(readyState);
        else SwapState(apiUnavailableState);
    }
    
    // Monitor purchase signature verifications.
    private void purchaseSignatureVerifiedEventGoogle(string signedData, string signature)
    {
        LgBaseClass.DebugLog("purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
    }
    
    // This is the main area where all of the purchase calls are handled.
    private void purchaseSucceededEventGoogle(string productId)
    {
        LgBaseClass.DebugLog("purchaseSucceededEvent: " + productId);
        // Clearing the saved product first keeps PurchaseResponseState from reporting the same
        // product again on timeout.
        PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
        LgPurchaseManager.onlyInstance.FirePurchaseSuccess(productId);
        SwapState(readyState);
    }
    
    /// <summary>
    /// A cancel is reported to the purchase manager as a failure, just like
    /// purchaseFailedEventGoogle.
    /// </summary>
    private void purchaseCancelledEventGoogle(string productId)
    {
        LgBaseClass.DebugLog("purchaseCancelledEvent: " + productId);
        PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
        LgPurchaseManager.onlyInstance.FirePurchaseFailed(productId);
        SwapState(readyState);
    }
    
    /// <summary>
    /// A refund is only logged; state and saved product are left as they are.
    /// </summary>
    private void purchaseRefundedEventGoogle(string productId)
    {
        LgBaseClass.DebugLog("purchaseRefundedEvent: " + productId);
    }
    
    // This is the place where we handle purchase events that didn't work for some reason.
    private void purchaseFailedEventGoogle(string productId)
    {
        LgBaseClass.DebugLog("purchaseFailedEvent: " + productId);
        // Same sequence as a cancel: clear the saved product, report failure, return to
        // ReadyState.
        PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
        LgPurchaseManager.onlyInstance.FirePurchaseFailed(productId);
        SwapState(readyState);
    }
    // This gets fired once the IAP management window is closed and all previous transactions are replayed.
    private void transactionsRestoredEventGoogle()
    {
        LgBaseClass.DebugLog("transactionsRestoredEvent");
    }
    
    // This gets fired if something went wrong with the restoration of previous transactions
    private void transactionRestoreFailedEventGoogle(string error)
    {
        LgBaseClass.DebugLog("transactionRestoreFailedEvent: " + error);
    }
    #endregion

    #region Fortumo Event Handlers
    /// <summary>
    /// This is Fortumo's initialization result; success leads to ReadyState and failure to
    /// ApiUnavailableState.
    /// </summary>
    private void initializedEventFortumo(bool success)
    {
        LgBaseClass.DebugLog("initializedEvent: " + success);
        LgBaseClass.DebugAssert(CurrentState == waitForInitState, "initializedEvent handled in wrong state : " + CurrentState);

        if(success) SwapState(readyState);
        else SwapState(apiUnavailableState);
    }
    
    /// <summary>
    /// Unlike the Amazon and Google handlers, the Fortumo purchase handlers neither clear the saved
    /// product nor notify the purchase manager; they only return to ReadyState.
    /// </summary>
    private void purchaseSucceededEventFortumo(string productId)
    {
        LgBaseClass.DebugLog("purchaseSucceededEvent: " + productId);       
        SwapState(readyState); 
    }
    
    private void purchaseCancelledEventFortumo(string productId)
    {
        LgBaseClass.DebugLog("purchaseCancelledEvent: " + productId);
        SwapState(readyState);
    }
    
    /// <summary>
    /// A pending purchase is treated like any other result and leaves PurchaseResponseState at
    /// once.
    /// </summary>
    private void purchasePendingEventFortumo(string productId)
    {
        LgBaseClass.DebugLog("purchasePendingEvent: " + productId);
        SwapState(readyState);
    }
    
    // This is the place where we handle purchase events that didn't work for some reason.
    private void purchaseFailedEventFortumo(string productId)
    {
        LgBaseClass.DebugLog("purchaseFailedEvent: " + productId);
        SwapState(readyState);
    }
    #endregion

    /// <summary>
    /// Every state is cast to ILgPurchaseApi, so callers get whichever state is current and its
    /// IsAvailable, IsBusy and Purchase behaviour.
    /// </summary>
    public override ILgPurchaseApi GetApi()
    {
        LgBaseClass.DebugAssert(CurrentState != null, "Requested state should never be null.");
        return (ILgPurchaseApi)CurrentState;
    }

    public override void OnApplicationPaused()
    {
        base.OnApplicationPaused();
    }

    /// <summary>
    /// Shared base for the four states: it gives Init and UnInit to every state and keeps a typed
    /// reference to the owning FSM.
    /// </summary>
    public abstract class PurchasingAndroidState : LgPurchasingApiHandlerState
    {
        protected LgPurchasingAndroidFsm mainFsm = null;
        /// <summary>
        /// Accumulated time per state instance; only PurchaseResponseState resets and reads it.
        /// </summary>
        protected float timeOut = 0f;

        public PurchasingAndroidState(EvbeNia.FsmManagement.LgFsm parent) : base(parent)
        {
            mainFsm = (LgPurchasingAndroidFsm)parent;
        }
        
        /// <summary>
        /// Uninitialising from any state returns to WaitForInitState, so a later Init starts over.
        /// </summary>
        public override void UnInit()
        {
            LgBaseClass.DebugLog("UnInit called in LgPurchasingAndroidFsm.");
            SwapState(mainFsm.waitForInitState);
        }

        /// <summary>
        /// Init is available in every state and only starts the portal SDK; the result arrives
        /// later through the hooked events, not as a return value.
        /// </summary>
        public override void Init(LgPurchaseManagerParams initParams)
        {
            LgBaseClass.DebugLog("Init called in LgPurchaseManager");
            if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Amazon)
            {
                AmazonIAP.initiateItemDataRequest(initParams.skusToInitWith);
            }
            else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Google)
            {
                IABAndroid.init(initParams.googleAndroidPublicKey);
            }
            else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Fortumo)
            {
                FortumoBinding.init(initParams.serviceId, initParams.appSecret);
            }
        }
    }

    // Handles the case when something is purchased while it is waiting to initialize.
    public class WaitForInitState : PurchasingAndroidState
    {
        /// <summary>
        /// initCalled starts false and is never set in this class, so IsBusy here returns false.
        /// </summary>
        bool initCalled = false;
        public WaitForInitState(LgPurchasingAndroidFsm parent) : base(parent) { }
        /// <summary>
        /// Static, so the flag is shared across instances; once set, DoUpdate starts counting
        /// toward the response timeout.
        /// </summary>
        public static bool attemptedProductPurchase = false;
        private float purchaseResponseTimer = 0f;
        private float maxResponseWaitTime = 0f;
        
        public override bool IsAvailable() { return true; }
        public override bool IsBusy() { return initCalled; }

        /// <summary>
        /// When a purchase was attempted, elapsed time is accumulated; once it reaches
        /// maxResponseWaitTime (60), a product still saved in PlayerPrefs is reported as a success
        /// and the flag, timer and saved product are all reset.
        /// </summary>
        public override void DoUpdate()
        {
            if(attemptedProductPurchase)
            {
                purchaseResponseTimer += GetDeltaTime();
                if(purchaseResponseTimer >= maxResponseWaitTime)
                {
                    string productId = PlayerPrefs.GetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
                    if(productId != string.Empty)
                    {
                        // An empty saved id means some handler already reported the result, so
                        // nothing is fired.
                        LgPurchaseManager.onlyInstance.FirePurchaseSuccess(productId);
                    }
                    PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
                    attemptedProductPurchase = false;
                    purchaseResponseTimer = 0f;
                }
            }
        }

        /// <summary>
        /// Entering resets the timer and loads the wait limit from RESPONSE_TIMEOUT_DELAY.
        /// </summary>
        public override void EnterState()
        {
            base.EnterState();
            LgBaseClass.DebugLog("EnterState() : LgPurchasingAndroidFsm - WaitForInitState");
            purchaseResponseTimer = 0f;
            maxResponseWaitTime = RESPONSE_TIMEOUT_DELAY;
        }
    }
    
    // This state is entered when we cannot connect to or initialize the API.
    public class ApiUnavailableState : PurchasingAndroidState
    {
        public ApiUnavailableState(LgPurchasingAndroidFsm parent) : base(parent) { }
        /// <summary>
        /// Reports unavailable and idle; only Init or UnInit, which every state inherits, lead out
        /// of here.
        /// </summary>
        public override bool IsAvailable() { return false; }
        public override bool IsBusy() { return false; }

        public override void EnterState()
        {
            base.EnterState();
            LgBaseClass.DebugLog("EnterState() : LgPurchasingAndroidFsm - ApiUnavailableState");
        }
    }
    
    // The ready state handles the case when the API has been initialized on it's own, meaning the user has already connected to the API, but hasn't entered the purchase flow (purchaseResponseState).
    public class ReadyState : PurchasingAndroidState
    {
        public ReadyState(LgPurchasingAndroidFsm parent) : base(parent) { }
        public override bool IsAvailable() { return true; }
        public override bool IsBusy() { return false; }

        /// <summary>
        /// Expects product to contain the key for the active portal ("AmazonId", "GoogleId" or
        /// "FortumoId"); a missing key makes the dictionary lookup throw before any state change.
        /// </summary>
        public override void Purchase(Dictionary<string, string> product)
        {
            if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Amazon)
            {
                // The id is stored in the static field before the swap, because
                // PurchaseResponseState.EnterState reads it to start the portal purchase.
                PurchaseResponseState.product = product["AmazonId"];
                SwapState(mainFsm.purchaseResponseState);
            }
            else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Google)
            {
                PurchaseResponseState.product = product["GoogleId"];
                SwapState(mainFsm.purchaseResponseState);
            }
            else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Fortumo)
            {
                PurchaseResponseState.product = product["FortumoId"];
                SwapState(mainFsm.purchaseResponseState);
            }
            // Runs after the swap, so the id is saved to PlayerPrefs only after EnterState has
            // already sent the request; if no portal matched, the previous product value is saved.
            PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, PurchaseResponseState.product);
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
        }
        
        public override void EnterState()
        {
            base.EnterState();
            LgBaseClass.DebugLog("EnterState() : LgPurchasingAndroidFsm - ReadyState");
        }
    }
    
    // The initiated purchase request state consists of 1 API call, which is to initiatePurchaseRequest with a given product id (sku), which is something we set up in our developer portal with the various billing portals
    public class PurchaseResponseState : PurchasingAndroidState
    {
        /// <summary>
        /// Static so ReadyState can set it before the swap and purchaseFailedEventAmazon can read
        /// it after.
        /// </summary>
        public static string product;
        public PurchaseResponseState(LgPurchasingAndroidFsm parent) : base(parent) { }
        public override bool IsAvailable() { return true; }
        public override bool IsBusy() { return true; }
        /// <summary>
        /// Each tick adds delta time; at 60 a still-saved product is reported as a success and
        /// cleared, while an empty save reports failure for product, and then the machine returns
        /// to ReadyState.
        /// </summary>
        public override void DoUpdate()
        {
            base.DoUpdate();
            timeOut += GetDeltaTime();
            if(timeOut >= RESPONSE_TIMEOUT_DELAY)
            {
                // An empty saved product means no callback has cleared it... more precisely, the
                // save is empty only if no product was saved or a callback already cleared it;
                // either way failure is fired for the static product.
                if(PlayerPrefs.GetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty) != string.Empty)
                {
                    LgPurchaseManager.onlyInstance.FirePurchaseSuccess(PlayerPrefs.GetString(PRODUCT_TO_PURCHASE_SAVE));
                    PlayerPrefs.SetString(PRODUCT_TO_PURCHASE_SAVE, string.Empty);
                }
                else
                {
                    LgPurchaseManager.onlyInstance.FirePurchaseFailed(product);
                }
                SwapState(mainFsm.readyState);
            }
        }
        
        /// <summary>
        /// Entering sends the purchase request to the active portal and resets timeOut so the 60
        /// count starts from the request.
        /// </summary>
        public override void EnterState()
        {
            base.EnterState();
            LgBaseClass.DebugLog("EnterState() : LgPurchasingAndroidFsm - PurchaseResponseState");
            LgBaseClass.DebugLog("Purchase product is : " + product);
            if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Amazon)
            {
                AmazonIAP.initiatePurchaseRequest(product);
            }
            else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Google)
            {
                IABAndroid.purchaseProduct(product);
            }
            else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Fortumo)
            {
                FortumoBinding.purchaseProduct(product);
            }
            timeOut = 0f;
        }
    }
    
    // STATE
    private WaitForInitState waitForInitState = null;
    /// <summary>
    /// The states are created once in the constructor and reused for every swap.
    /// </summary>
    private ApiUnavailableState apiUnavailableState = null;
    private ReadyState readyState = null;
    private PurchaseResponseState purchaseResponseState = null;
    private EvbeNia.FsmManagement.LgFsmState nextState = null;

    /// <summary>
    /// Null until the first Amazon purchase success or purchase-updates response.
    /// </summary>
    private List<AmazonReceipt> AMAZON_RECEIPTS = null;
    /// <summary>
    /// Filled by Amazon's item data response; the other portals leave it empty.
    /// </summary>
    private List<AmazonItem> AVAILABLE_ITEMS = new List<AmazonItem>();
    /// <summary>
    /// Compared against accumulated GetDeltaTime values in WaitForInitState and
    /// PurchaseResponseState.
    /// </summary>
    private const float RESPONSE_TIMEOUT_DELAY = 60f;
    /// <summary>
    /// PlayerPrefs key for the product in flight; an empty string means no purchase is awaiting a
    /// result.
    /// </summary>
    private const string PRODUCT_TO_PURCHASE_SAVE = "ProductToPurchase";
    /// <summary>
    /// Set only by Amazon's user id callback.
    /// </summary>
    private string CURRENT_AUTHENTICATED_USER = string.Empty;
}
