/*
 * Keeps the local runtime save and a StackMob user record in step through a state machine. Each
 * nested state uses the shared smRequest: it issues one request in EnterState and polls isDone in
 * DoUpdate before choosing the next state. Start enters StackMobStartState, which picks a login
 * path from the saved Facebook id. A successful login leads to fetching the remote record,
 * creating it or uploading the local runtime, and the machine finishes by swapping to null. Every
 * failure sets errorMessage and passes through DisplayOfflinePopupState, which reports it to the
 * parent loader.
 */
using System.Collections.Generic;

public class BaAccountManagementFsm : EvbeNia.FsmManagement.LgFsm {
	
	/// <summary>
	/// Lets the constructor assert that no other instance is live; Destroy clears it so a later
	/// instance can be built.
	/// </summary>
	private static BaAccountManagementFsm onlyInstance = null;
    // States
    private StackMobStartState                  stackMobStartState;
    private UploadLocalRuntimeState             uploadLocalRuntimeState;
    private GetRemoteAccountState               getRemoteAccountState;
    private CreateRemoteAccountState            createRemoteAccountState;
    private DisplayOfflinePopupState            displayOfflinePopupState;
    private LoginToStackmobWithPreviousFBTokenState loginToStackmobWithPreviousTokenState;
	private LoginToStackmobWithCurrentTokenState loginToStackmobWithCurrentTokenState;
	private GetFacebookUserInfoState			getFacebookUserInfoState;
    
    /// <summary>
    /// Loader that is told about failures; DisplayOfflinePopupState is the state that calls it.
    /// </summary>
    protected ILgBesiegedLoading Parent;
    /// <summary>
    /// Set by LoginToStackmobWithPreviousFBTokenState before uploading; UploadLocalRuntimeState
    /// clears it and, when it was set, wipes local data and restarts from StackMobStartState.
    /// </summary>
    protected bool resetLocalAfterUpload;

    // Data Management
    protected EvbeNia.ExternalIntegration.StackMobRequest smRequest;

    /// <summary>
    /// Every failing branch overwrites this just before swapping to DisplayOfflinePopupState; the
    /// constructor's text is the fallback.
    /// </summary>
    protected string errorMessage;

    /// <summary>
    /// Asserts that no other instance is live before registering itself, then builds every state
    /// with this machine as parent; each state casts the parent back to reach these private fields.
    /// </summary>
    public BaAccountManagementFsm(string name, ILgBesiegedLoading parentFsm)
        : base(name) {
        EvbeNia.LgBaseClass.DebugAssert(onlyInstance == null, "Can't create multiple BaAccountManagementFsm");
        onlyInstance = this;

		Parent 						= parentFsm;
        stackMobStartState          = new StackMobStartState(this);
        uploadLocalRuntimeState     = new UploadLocalRuntimeState(this);
        getRemoteAccountState       = new GetRemoteAccountState(this);
        createRemoteAccountState    = new CreateRemoteAccountState(this);
        displayOfflinePopupState    = new DisplayOfflinePopupState(this);
        loginToStackmobWithCurrentTokenState = new LoginToStackmobWithCurrentTokenState(this);
        loginToStackmobWithPreviousTokenState = new LoginToStackmobWithPreviousFBTokenState(this);
        getFacebookUserInfoState = new GetFacebookUserInfoState(this);

        // Starts false so the first upload of a fresh machine ends the sync instead of wiping
        // local data.
        resetLocalAfterUpload = false;

        // This one request object serves every state in turn, so each state's DoUpdate reads the
        // result of the call its own EnterState started.
        smRequest = new EvbeNia.ExternalIntegration.StackMobRequest("YOUR_STACKMOB_ACCOUNT", "YOUR_STACKMOB_APP");
        smRequest.SetKeys("YOUR_STACKMOB_PRIVATE_KEY", "YOUR_STACKMOB_PUBLIC_KEY");
        errorMessage = "Failed inside BaAccountManagementFsm";
    }
	
	/// <summary>
	/// Clearing onlyInstance before base teardown lets the constructor's assertion pass for the
	/// next machine.
	/// </summary>
	public override void Destroy()
	{
		onlyInstance = null;
		base.Destroy();
	}
	
    /// <summary>
    /// Base Start runs first, then StackMobStartState is entered, and its EnterState immediately
    /// swaps again to a login state.
    /// </summary>
    public override void Start() {
       base.Start();
       SwapState(stackMobStartState);
    }

	/// <summary>
	/// After base Stop the current state is cleared by swapping to null, the same way the states
	/// end a finished sync.
	/// </summary>
	public override void Stop(){
		base.Stop();
		SwapState(null);
	}
	


    /// <summary>
    /// Logs on entry and otherwise does nothing; its DoUpdate never swaps, so the machine stays
    /// here once entered.
    /// </summary>
    private class GetFacebookUserInfoState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaAccountManagementFsm mainFsm;
        public GetFacebookUserInfoState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }
        public override void DoUpdate()
        {
           
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In GetFacebookUserInfoState");
        }

        public override void ExitState()
        {
        }
    }

    private class StackMobStartState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaAccountManagementFsm mainFsm;
        public StackMobStartState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }
        public override void DoUpdate()
        {
           
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In StartState");
            // Both "Guest" and an empty id take the current-token path, which logs in with the
            // app's static access token; any other saved id tries the stored token. For example,
            // after the previous-token path clears the id on a 4xx, the machine returns here and
            // takes the current-token branch.
            if (BaStaticArgs.FBIdRead() == "Guest" || BaStaticArgs.FBIdRead() == string.Empty)
            {
                mainFsm.SwapState(mainFsm.loginToStackmobWithCurrentTokenState);
            }

            else
            {
                mainFsm.SwapState(mainFsm.loginToStackmobWithPreviousTokenState);
            }
        }

        public override void ExitState()
        {
        }
    }

    /// <summary>
    /// Logs in with the token saved earlier; the result leads to the offline popup, to discarding
    /// the saved login, or to uploading local data and then starting over.
    /// </summary>
    public class LoginToStackmobWithPreviousFBTokenState : EvbeNia.FsmManagement.LgFsmState {
        protected BaAccountManagementFsm mainFsm;
		public LoginToStackmobWithPreviousFBTokenState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }

        public override void DoUpdate()
        {
            if (mainFsm.smRequest.isDone)
            {
                // StatusCode is a string, so its first character classifies it: "503" goes to the
                // offline popup and "401" to the next branch.
                if (mainFsm.smRequest.StatusCode.StartsWith("5"))
                {
                    mainFsm.errorMessage = "Got a 500 response from Stackmob in LoginToStackmobWithPreviousFBTokenState";
                    mainFsm.SwapState(mainFsm.displayOfflinePopupState);
                }
                else if (mainFsm.smRequest.StatusCode.StartsWith("4"))
                {
                    // On a 4xx the runtime tree and the saved login are discarded; with the id now
                    // empty, StackMobStartState takes the current-token path.
                    EvbeNia.DataManagement.LgRuntimeVars.ResetRuntimeTree();
                    BaStaticArgs.FBAccessTokenSave(string.Empty);
                    BaStaticArgs.FBIdSave(string.Empty);

                    mainFsm.SwapState(mainFsm.stackMobStartState);
                }
               else
                {
                    // Any other code counts as success: the local runtime is uploaded to this
                    // account, and the flag makes the upload state wipe local data and restart
                    // afterwards.
                    mainFsm.resetLocalAfterUpload = true;
                    mainFsm.SwapState(mainFsm.uploadLocalRuntimeState);
                }
            }
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In LoginToStackmobWithPreviousFBTokenState");
            // The request is issued on entry so that DoUpdate only polls for its completion.
            mainFsm.smRequest.LoginWithFacebook("user", BaStaticArgs.FBAccessTokenRead());
        }

        public override void ExitState()
        {
        }
    }

	/// <summary>
	/// Logs in with the app's static access token, then creates or fetches the remote record
	/// depending on the status code.
	/// </summary>
	public class LoginToStackmobWithCurrentTokenState : EvbeNia.FsmManagement.LgFsmState {
        protected BaAccountManagementFsm mainFsm;
		public LoginToStackmobWithCurrentTokenState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }

        public override void DoUpdate()
        {
            if (mainFsm.smRequest.isDone)
            {
                if (mainFsm.smRequest.StatusCode.StartsWith("5"))
                {
                    mainFsm.errorMessage = "Got a 500 response in LoginToStackmobWithCurrentTokenState";
                    mainFsm.SwapState(mainFsm.displayOfflinePopupState);
                }

                else if (mainFsm.smRequest.StatusCode.StartsWith("4"))
                {
                    // A 4xx leads to creating the remote account; a 2xx or any other non-5xx code
                    // leads to fetching it.
                    mainFsm.SwapState(mainFsm.createRemoteAccountState);
                }
                
                else
                {
                    mainFsm.SwapState(mainFsm.getRemoteAccountState);
                }
            }
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In LoginToStackmobWithCurrentTokenState");
            mainFsm.smRequest.LoginWithFacebook("user", LgSocialNetworking.GetApi().GetStaticAccessToken());
            // "Guest" and the static token are saved right after the request is sent, so a later
            // StackMobStartState sees "Guest" and takes this same path again.
            BaStaticArgs.FBIdSave("Guest");
            BaStaticArgs.FBAccessTokenSave(LgSocialNetworking.GetApi().GetStaticAccessToken());
        }

        public override void ExitState()
        {
        }
    }

    /// <summary>
    /// Pushes the local runtime string to the user record named by the saved id, then ends the
    /// machine or, when resetLocalAfterUpload is set, wipes local data and restarts.
    /// </summary>
    public class UploadLocalRuntimeState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaAccountManagementFsm mainFsm;
        protected Dictionary<string, object> updateinfo;
        public UploadLocalRuntimeState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }
        public override void DoUpdate()
        {
            if (mainFsm.smRequest.isDone)
            {
                // Error codes count as failures only when a saved id exists; with an empty id the
                // result falls through to the reset or finish logic below.
                if (BaStaticArgs.FBIdRead() != string.Empty)
                {
                    if (mainFsm.smRequest.StatusCode.StartsWith("4") ||
                        mainFsm.smRequest.StatusCode.StartsWith("5"))
                    {
                        mainFsm.errorMessage = "Got a 400/500 response from Stackmob in UploadLocalRuntimeState";
                        mainFsm.SwapState(mainFsm.displayOfflinePopupState);
                        return;
                    }
                }

                if(mainFsm.resetLocalAfterUpload)
                {
                    // The flag is cleared before the restart so that the next upload in the
                    // restarted machine finishes normally instead of resetting again.
                    mainFsm.resetLocalAfterUpload = false;
                    EvbeNia.DataManagement.LgRuntimeVars.ResetRuntimeTree();
                    BaStaticArgs.FBAccessTokenSave(string.Empty);
                    BaStaticArgs.FBIdSave(string.Empty);
                    mainFsm.SwapState(mainFsm.stackMobStartState);
                    return;
                }
				
				// Swapping to null ends the sync after a successful upload.
				mainFsm.SwapState(null);
            }
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In UploadLocalRuntimeState");
            // A one-entry payload whose "runtime" field holds the runtime as stored in player
            // prefs.
            updateinfo = new Dictionary<string, object>(1);
            updateinfo.Add("runtime", EvbeNia.DataManagement.LgRuntimeVars.ReadStringFromPlayerPrefs());
            mainFsm.smRequest.UpdateUser("user", BaStaticArgs.FBIdRead(), updateinfo);
        }

        public override void ExitState()
        {
        }
    }

    /// <summary>
    /// Creates the remote user "Guest" with the static token and then uploads the local runtime
    /// into it; any 4xx or 5xx goes to the offline popup.
    /// </summary>
    public class CreateRemoteAccountState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaAccountManagementFsm mainFsm;
        public CreateRemoteAccountState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }
        public override void DoUpdate()
        {
            if (mainFsm.smRequest.isDone)
            {
                if (mainFsm.smRequest.StatusCode.StartsWith("4") ||
                   mainFsm.smRequest.StatusCode.StartsWith("5"))
                {
                    mainFsm.errorMessage = "Got a 400/500 response from stackmob in CreateRemoteAccountState";
                    mainFsm.SwapState(mainFsm.displayOfflinePopupState);
                }
                else
                {
                    mainFsm.SwapState(mainFsm.uploadLocalRuntimeState);
                }
            }
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In CreateRemoteAccountState");
            mainFsm.smRequest.CreateUserWithFacebook("user", "Guest", LgSocialNetworking.GetApi().GetStaticAccessToken());
        }

        public override void ExitState()
        {
        }
    }

    /// <summary>
    /// Fetches the "Guest" user and keeps whichever runtime has the later modification time.
    /// </summary>
    public class GetRemoteAccountState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaAccountManagementFsm mainFsm;
        public GetRemoteAccountState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }
        public override void DoUpdate()
        {
            if (mainFsm.smRequest.isDone)
            {
                if (mainFsm.smRequest.StatusCode.StartsWith("4")  ||
                    mainFsm.smRequest.StatusCode.StartsWith("5"))
                {
                    mainFsm.errorMessage = "Got a 400/500 response from stackmob in GetRemoteAccountState";
                    mainFsm.SwapState(mainFsm.displayOfflinePopupState);
                }
                else
                {
                    Dictionary<string, object> dictResponse = mainFsm.smRequest.DictResponse;

                    EvbeNia.LgBaseClass.DebugAssert(dictResponse.ContainsKey(".lastmoddate"), "Could not find lastmoddate in the response from Stackmob!");
                    // Converted to double to compare with the local time. For example, local 1500
                    // against remote 1200 uploads the local runtime; local 1000 against remote
                    // 1200 with a ".runtime" key loads the remote one.
                    double remoteLastModificationData = System.Convert.ToDouble(dictResponse[".lastmoddate"]);
                    
                    // Our runtime is newer (or the same modification date) or Stackmob has none, so upload ours
                    if (EvbeNia.DataManagement.LgRuntimeVars.GetLastModifcationTime() >= remoteLastModificationData ||
                        !dictResponse.ContainsKey(".runtime"))
                    {
                        mainFsm.SwapState(mainFsm.uploadLocalRuntimeState);
                    }
                    else
                    {
                        // Every response key and value is logged before loading, as a trace of
                        // what the server returned.
                        foreach (string key in dictResponse.Keys)
                        {
                            EvbeNia.LgBaseClass.DebugLog(key + " - " + dictResponse[key].ToString());
                        }
                        EvbeNia.LgBaseClass.DebugAssert(dictResponse.ContainsKey(".runtime"), "Could not find runtime in the response from Stackmob!");

                        // Replaces the local runtime tree with the remote string and ends the
                        // machine; nothing is uploaded on this path.
                        EvbeNia.DataManagement.LgRuntimeVars.LoadRuntimeTree(dictResponse[".runtime"].ToString());
                        mainFsm.SwapState(null);
                    }

                }
            }
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In GetRemoteAccountState");
            // The request is issued on entry; DoUpdate waits for isDone before reading
            // DictResponse.
            mainFsm.smRequest.GetUser("user", "Guest", 0);
        }

        public override void ExitState()
        {
        }
    }

    /// <summary>
    /// End point for every failure: reports errorMessage to the parent loader and ends the machine
    /// within the same EnterState.
    /// </summary>
    public class DisplayOfflinePopupState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaAccountManagementFsm mainFsm;
        public DisplayOfflinePopupState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaAccountManagementFsm)parent; }
        public override void DoUpdate()
        {
            
        }

        public override void EnterState()
        {
            mainFsm.Parent.FailedToSuccesfullyLoad(mainFsm.errorMessage);
            // Ends the machine right after the report, so no retry starts from here.
            mainFsm.SwapState(null);
        }

        public override void ExitState()
        {
        }
    }
}
