using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;

/// <summary>
/// Scene machine of "InitialLoadingScreen", shown at boot and again after a long pause. It syncs
/// the saved data through BaAccountManagementFsm and fetches the friends, then opens the title
/// screen online. When the sync fails, the load-error popup offers a retry or an offline start.
/// </summary>
public class BaInitialLoadingScreenFsm : LgFsm, ILgBesiegedLoading
{
    private AccountSyncState accountSyncState;
    private FriendsRequestState friendsRequestState;
    private LoadErrorState loadErrorState;

    private BaAccountManagementFsm accountFsm;
    private BaFriendsFsm friendsFsm;

    public BaInitialLoadingScreenFsm()
        : base("BaInitialLoadingScreenFsm")
    {
        this.accountSyncState = new AccountSyncState(this);
        this.friendsRequestState = new FriendsRequestState(this);
        this.loadErrorState = new LoadErrorState(this);

        this.friendsFsm = new BaFriendsFsm("BaFriendsFsm");

        // The load-error popup is built under this scene's root.
        LgiGUIManager.Init();
    }

    public override void Start()
    {
        base.Start();
        this.SwapState(this.accountSyncState);
    }

    /// <summary>
    /// BaAccountManagementFsm calls this from its offline state and then ends its flow.
    /// </summary>
    public void FailedToSuccesfullyLoad(string infoText)
    {
        LgBaseClass.DebugLog("Loading failed: " + infoText, "BaInitialLoadingScreenFsm");
        this.SwapState(this.loadErrorState);
    }

    private void LoadTitleScreen(bool online)
    {
        BaStaticArgs.Online = online;
        LgCore.LoadLevel("TitleScreen");
        this.SwapState(null);
    }

    /// <summary>
    /// A new account machine is made on each entry and destroyed on exit, because only one may
    /// exist and a retry must start its flow afresh.
    /// </summary>
    public class AccountSyncState : LgFsmState
    {
        protected BaInitialLoadingScreenFsm mainFsm;

        public AccountSyncState(LgFsm parent) : base(parent) { this.mainFsm = (BaInitialLoadingScreenFsm)parent; }

        /// <summary>
        /// The account flow ends in its null state both ways, but a failure first calls
        /// FailedToSuccesfullyLoad, which leaves this state; so the null state here means success.
        /// </summary>
        public override void DoUpdate()
        {
            if (this.mainFsm.accountFsm.IsNullState())
            {
                this.mainFsm.SwapState(this.mainFsm.friendsRequestState);
            }
        }

        public override void EnterState()
        {
            this.mainFsm.accountFsm = new BaAccountManagementFsm("BaAccountManagementFsm", this.mainFsm);
            this.mainFsm.accountFsm.Start();
        }

        public override void ExitState()
        {
            this.mainFsm.accountFsm.Destroy();
        }
    }

    public class FriendsRequestState : LgFsmState
    {
        protected BaInitialLoadingScreenFsm mainFsm;

        public FriendsRequestState(LgFsm parent) : base(parent) { this.mainFsm = (BaInitialLoadingScreenFsm)parent; }

        public override void DoUpdate()
        {
            if (BaFriendsFsm.FinishedFriendsRequest)
            {
                this.mainFsm.LoadTitleScreen(true);
            }
        }

        public override void EnterState()
        {
            this.mainFsm.friendsFsm.Start();
        }
    }

    public class LoadErrorState : LgFsmState
    {
        protected BaInitialLoadingScreenFsm mainFsm;

        public LoadErrorState(LgFsm parent) : base(parent) { this.mainFsm = (BaInitialLoadingScreenFsm)parent; }

        /// <summary>
        /// Retry runs the whole account flow again; continue starts the game offline.
        /// </summary>
        public override void DoUpdate()
        {
            BaPopupDialogueFsm.PopupReturnValue rtn = BaPopupDialogueFsm.QueryPopup();
            if (rtn == BaPopupDialogueFsm.PopupReturnValue.OkHit)
            {
                this.mainFsm.SwapState(this.mainFsm.accountSyncState);
            }

            if (rtn == BaPopupDialogueFsm.PopupReturnValue.CancelHit)
            {
                this.mainFsm.LoadTitleScreen(false);
            }
        }

        public override void EnterState()
        {
            BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("LoadErrorDialog:Title"),
                BaGameStrings.GetString("LoadErrorDialog:Body"),
                BaGameStrings.GetString("LoadErrorDialog:AcceptButtonTxt"),
                BaGameStrings.GetString("LoadErrorDialog:DeclineButtonTxt"));
        }
    }
}
