/*
 * Runs Facebook login, posting and the profile lookup on Android as a state machine, and the
 * current state is the API object returned to callers. The constructor builds seven state objects,
 * creates a persistent FacebookManager object, starts in WaitForInitState and subscribes handlers
 * to the manager's static events. A caller's request goes to the current state, which starts a
 * native binding call and moves to a busy state. The matching handler then reports the result
 * through LgSocialNetworking.onlyInstance and returns to ReadyState. The shared nextState field
 * lets a post that first needs a login resume once the login and the profile request succeed.
 */
#define ENABLE_ASSERTS

using System;
using UnityEngine;
using System.Collections;
using EvbeNia;

public class LgSocialNetworkingAndroidFsm : LgSocialNetworkingApiHandlerFsm {

        /// <summary>
        /// Each state is built once in the constructor and reused, so identity checks such as
        /// CurrentState != postState work, and fields like timeOut carry over between visits unless
        /// a state resets them.
        /// </summary>
        WaitForInitState waitForInitState;
        ApiUnavailableState apiUnavailableState;
        ReadyState readyState;
        LoginState loginState;
        PostState postState;
        GraphRequestState graphRequestState;
        ExtendAccessTokenState extendAccessTokenState;

        /// <summary>
        /// State to enter after a login and its profile request succeed; null means ReadyState.
        /// ReadyState's post methods set it when no session is valid. Login failure, graph failure,
        /// or entering the state it points at clears it.
        /// </summary>
        EvbeNia.FsmManagement.LgFsmState nextState;

        public LgSocialNetworkingAndroidFsm ( ) {

                // = START STATE MACNHINE STATES =================================================================
                apiUnavailableState = new ApiUnavailableState(this);
                readyState = new ReadyState(this);
                waitForInitState = new WaitForInitState(this);
                loginState = new LoginState(this);
                postState = new PostState(this);
                graphRequestState = new GraphRequestState(this);
                extendAccessTokenState = new ExtendAccessTokenState( this );

                // = SET UP FACEBOOK MANAGER =================================================================
                GameObject gameObject = GameObject.Find( "FacebookManager" );

                // Shouldn't be one already there!
                LgBaseClass.DebugAssert ( gameObject == null, "There should not be one of these in the scene already!" );

                // The manager is only created when none is found, so a build that skips the assert
                // still avoids a second one; DontDestroyOnLoad keeps it alive across scene loads.
                if ( gameObject == null ) {
                        gameObject = new GameObject( "FacebookManager" );
                        gameObject.AddComponent( "FacebookManager" );

                        // Don't destroy by default
                        UnityEngine.Object.DontDestroyOnLoad( gameObject );
                }

                // Until Init is called on this state, GetApi hands callers WaitForInitState.
                SwapState (waitForInitState);

                // = ADD LISTENERS TO FACEBOOK EVENTS ===================================================================
                FacebookManager.loginSucceededEvent					+= facebookLogin;
                FacebookManager.loginFailedEvent					+= facebookLoginFailed;
                FacebookManager.loggedOutEvent						+= facebookDidLogoutEvent;
                FacebookManager.accessTokenExtendedEvent			+= facebookDidExtendTokenEvent;
                FacebookManager.failedToExtendTokenEvent			+= facebookExtendTokenEventFailed;
                FacebookManager.sessionInvalidatedEvent				+= facebookSessionInvalidatedEvent;
                FacebookManager.dialogCompletedEvent				+= facebokDialogCompleted;
                FacebookManager.dialogCompletedWithUrlEvent			+= facebookDialogCompletedWithUrl;
                FacebookManager.dialogDidNotCompleteEvent			+= facebookDialogDidntComplete;
                FacebookManager.dialogFailedEvent					+= facebookDialogFailed;
                FacebookManager.customRequestReceivedEvent			+= facebookReceivedCustomRequest;
                FacebookManager.customRequestFailedEvent			+= facebookCustomRequestFailed;
        }

        #region Facebook Event Response Behaviour

        /// <summary>
        /// Callback for the "me" graph request. A non-null Hashtable goes to the success path. A
        /// null object, or an object of another type (the cast throws InvalidCastException), goes
        /// to the failure path with stringVal as the error text.
        /// </summary>
        void facebookGraphEvent ( string stringVal, object objVal  ) {

                // Check we are expecting this
                if( CurrentState != graphRequestState ) {
                        // The mismatch is only asserted; the result is handled whatever the
                        // current state is.
                        LgBaseClass.DebugAssert( false, "facebookGraphEvent : CurrentState should not be handling this - " + CurrentState );
                }

                // Object may or may not be null, so check against that
                if( objVal != null ) {

                        // Recieved a hashtable with data, otherwise function will have returned
                        // An invalid cast exception suggest we requested the wrong Facebook permission
                        try {

                                facebookGraphDidSucceed( ( Hashtable ) objVal );

                        }
                        catch ( InvalidCastException ) {

                                facebookGraphDidFail( stringVal );
                        }

                } else {

                                // Object null, fail request
                                facebookGraphDidFail( stringVal );

                } // Post check on null object
        }

        /// <summary>
        /// Stores the profile id and name as strings and reports login success, then resumes the
        /// pending nextState if there is one, or otherwise goes to ReadyState.
        /// </summary>
        void facebookGraphDidSucceed( Hashtable hashtable ) {

                // The id and name can also be found in the FacebookWrapper
                // and we just use it here to simplify
                LgSocialNetworkingApiHandlerState.SetUserId( hashtable[ "id" ].ToString() );
                LgSocialNetworkingApiHandlerState.SetUserName( hashtable[ "name" ].ToString() );

                // Pass success event upwards via delegate chain
                LgSocialNetworking.onlyInstance.FireLoginSuccess();

                // Example: ShowPostMessageDialogue with no valid session sets nextState to
                // postState, then LoginState, facebookLogin and GraphRequestState lead here, and
                // SwapState(postState) opens the dialog; PostState.EnterState then clears
                // nextState.
                if( nextState != null ) {
                        SwapState( nextState );
                } else {
                        SwapState( readyState );
                }

        }

        /// <summary>
        /// A failed profile request still reports login success, but with an empty user id and the
        /// name "Guest". Clearing nextState drops any post that was waiting, so the machine always
        /// lands in ReadyState.
        /// </summary>
        void facebookGraphDidFail( string error ) {

                LgBaseClass.DebugLog( "facebookGraphDidFail : error : " + error );

                LgSocialNetworkingApiHandlerState.SetUserId( string.Empty  );
                LgSocialNetworkingApiHandlerState.SetUserName( "Guest"  );

                // Pass success event upwards via delegate chain
                LgSocialNetworking.onlyInstance.FireLoginSuccess();

                nextState = null;

                SwapState ( readyState );

        }

        /// <summary>
        /// Login success is not fired here. The token is stored, then entering GraphRequestState
        /// fetches the profile, and the graph result handlers fire the event.
        /// </summary>
        void facebookLogin() {
                LgBaseClass.DebugLog( "Successfully logged in to Facebook" );

                LgSocialNetworkingApiHandlerState.SetAccessToken( AndroidFacebookBinding.getAccessToken() );

                SwapState( graphRequestState );
        }

        /// <summary>
        /// Clearing nextState drops a post that was waiting on this login, so a later login does
        /// not jump straight into PostState.
        /// </summary>
        void facebookLoginFailed( string error ) {

                LgBaseClass.DebugLog( "Facebook login failed: " + error );

                // Pass event upwards via delegate chain
                LgSocialNetworking.onlyInstance.FireLoginFailed();

                nextState = null;

                SwapState ( readyState );

        }

        /// <summary>
        /// Only logged; the current state does not change.
        /// </summary>
        void facebookDidLogoutEvent() {
                LgBaseClass.DebugLog( "facebookDidLogoutEvent" );
        }

        /// <summary>
        /// After a successful token extension the machine moves to whatever state nextState holds.
        /// </summary>
        void facebookDidExtendTokenEvent( DateTime newExpiry ) {
                LgBaseClass.DebugLog( "facebookDidExtendTokenEvent: " + newExpiry );

                SwapState( nextState );
        }

        /// <summary>
        /// A failed extension moves to ApiUnavailableState, whose IsAvailable reports false.
        /// </summary>
        void facebookExtendTokenEventFailed() {
                LgBaseClass.DebugLog( "facebookExtendTokenEventFailed" );

                SwapState( apiUnavailableState );
        }

        /// <summary>
        /// Only logged; the current state does not change.
        /// </summary>
        void facebookSessionInvalidatedEvent() {
                LgBaseClass.DebugLog( "facebookSessionInvalidatedEvent" );
        }

        /// <summary>
        /// A completed dialog, with or without a url, counts as post success and returns to
        /// ReadyState.
        /// </summary>
        void facebokDialogCompleted() {

                LgBaseClass.DebugLog( "facebokDialogCompleted" );

                if( CurrentState != postState ) {
                        LgBaseClass.DebugAssert( false, "facebokDialogCompleted : CurrentState should not be handling this - " + CurrentState );
                }

                LgSocialNetworking.onlyInstance.FirePostSuccess();

                SwapState( readyState );
        }

        /// <summary>
        /// Same result as facebokDialogCompleted; the url is only logged.
        /// </summary>
        void facebookDialogCompletedWithUrl( string url ) {

                LgBaseClass.DebugLog( "facebookDialogCompletedWithUrl: " + url );

                if( CurrentState != postState ) {
                        LgBaseClass.DebugAssert( false, "facebokDialogCompleted : CurrentState should not be handling this - " + CurrentState );
                }

                        LgSocialNetworking.onlyInstance.FirePostSuccess();

                        SwapState( readyState );
        }

        /// <summary>
        /// A dialog that did not complete counts as post failure, just like facebookDialogFailed,
        /// and both return to ReadyState.
        /// </summary>
        void facebookDialogDidntComplete() {
                LgBaseClass.DebugLog( "facebookDialogDidntComplete" );

                if( CurrentState != postState ) {
                        LgBaseClass.DebugAssert( false, "facebokDialogCompleted : CurrentState should not be handling this - " + CurrentState );
                }

                LgSocialNetworking.onlyInstance.FirePostFailed();

                SwapState( readyState );
        }

        void facebookDialogFailed( string error ) {
                LgBaseClass.DebugLog( "facebookDialogFailed: " + error );

                if( CurrentState != postState ) {
                        LgBaseClass.DebugAssert( false, "facebokDialogCompleted : CurrentState should not be handling this - " + CurrentState );
                }

                LgSocialNetworking.onlyInstance.FirePostFailed();

                SwapState( readyState );
        }

        /// <summary>
        /// Custom request results are only logged; no state reacts to them.
        /// </summary>
        void facebookReceivedCustomRequest( object obj ) {
                LgBaseClass.DebugLog( "facebookReceivedCustomRequest" );
        }

        void facebookCustomRequestFailed( string error ) {
                LgBaseClass.DebugLog( "facebookCustomRequestFailed failed: " + error );
        }

        #endregion Facebook Event Response Behaviour

        /// <summary>
        /// Callers get the current state object itself, so a request such as Login or Init is
        /// answered by whichever state is current. The cast requires that state to implement
        /// ILgFacebookApi.
        /// </summary>
        public override ILgFacebookApi GetApi() {
                LgBaseClass.DebugAssert( CurrentState != null, "Requested state should never be null." );
                return ( ILgFacebookApi ) CurrentState;
        }

        /// <summary>
        /// Adds nothing of its own; pausing is left to the base handler.
        /// </summary>
        public override void OnApplicationPaused() {
                base.OnApplicationPaused();
        }

        #region Facebook States

        /// <summary>
        /// Shared base for the seven states. It keeps a typed reference to the owning machine, so
        /// states can reach sibling state instances and nextState, and a timeOut counter in seconds
        /// that the busy states add to in DoUpdate.
        /// </summary>
        public abstract class FacebookAndroidState : LgSocialNetworkingApiHandlerState {

                protected LgSocialNetworkingAndroidFsm mainFsm;
                protected float timeOut = 0;

                public FacebookAndroidState( EvbeNia.FsmManagement.LgFsm parent ) : base( parent ) {

                        // The cast holds because every state constructor in this class takes an
                        // LgSocialNetworkingAndroidFsm.
                        mainFsm = ( LgSocialNetworkingAndroidFsm ) parent;

                }

        }

        public class WaitForInitState : FacebookAndroidState {

                /// <summary>
                /// Makes sure the native init runs at most once. Once it is set, IsBusy reports
                /// true.
                /// </summary>
                bool initCalled = false;

                public WaitForInitState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {

                }

                public override bool IsAvailable() {
                        return true;
                }

                public override bool IsBusy() {
                        return initCalled;
                }


                /// <summary>
                /// Calls the native init and moves straight to ReadyState without waiting for any
                /// event; a second call does nothing.
                /// </summary>
                public override void Init( string appId ) {

                        if ( !initCalled ) {

                                initCalled = true;

                                AndroidFacebookBinding.init( appId );

                                SwapState ( mainFsm.readyState );

                        }

                }

                public override void EnterState() {
                        base.EnterState();
                        LgBaseClass.DebugLog( "EnterState() : LgSocialNetworkingAndroidFsm - WaitForInitState" );
                }

        }

        public class ApiUnavailableState : FacebookAndroidState {

                public ApiUnavailableState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {

                }

                /// <summary>
                /// The dead-end state when a timeout or a failed token extension has occurred: it
                /// reports unavailable and not busy.
                /// </summary>
                public override bool IsAvailable() {
                        return false;
                }

                public override bool IsBusy() {
                        return false;
                }

                public override void EnterState() {
                        base.EnterState();
                        LgBaseClass.DebugLog( "EnterState() : LgSocialNetworkingAndroidFsm - ApiUnavailableState" );

                }

        }

        /// <summary>
        /// The idle state, and the only state in this class that starts a login or a post.
        /// </summary>
        public class ReadyState : FacebookAndroidState {

                public ReadyState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {

                }

                public override bool IsAvailable() {
                        return true;
                }

                public override bool IsBusy() {
                        return false;
                }

                public override void Login() {
                        SwapState ( mainFsm.loginState );
                }

                /// <summary>
                /// The permissions go into a static field, because LoginState reads them when it is
                /// entered.
                /// </summary>
                public override void Login( string[] permissions ) {

                        LgSocialNetworkingAndroidFsm.LoginState.permissions = permissions;
                        SwapState ( mainFsm.loginState );

                }

                public override void ShowPostMessageDialogue() {

                        // Clearing all four strings makes PostState.EnterState pick the plain
                        // dialog rather than the one with options.
                        LgSocialNetworkingAndroidFsm.PostState.link = string.Empty;
                        LgSocialNetworkingAndroidFsm.PostState.linkName = string.Empty;
                        LgSocialNetworkingAndroidFsm.PostState.linkToImage = string.Empty;
                        LgSocialNetworkingAndroidFsm.PostState.caption = string.Empty;

                        // With no valid session, setting nextState to postState makes the post run
                        // after the login and the profile request. Otherwise the dialog opens at
                        // once.
                        if ( !AndroidFacebookBinding.isSessionValid() ) {
                                mainFsm.nextState = mainFsm.postState;
                                SwapState ( mainFsm.loginState );
                        } else {
                                SwapState ( mainFsm.postState );
                        }

                }

                public override void ShowPostMessageDialogueWithOptions( string link, string linkName, string linkToImage, string caption ) {

                        // Set facebook story stuffs
                        LgSocialNetworkingAndroidFsm.PostState.link = link;
                        // Example: a caller passing only a non-empty caption and three empty
                        // strings still gets the options dialog, since PostState tests whether any
                        // of the four is non-empty.
                        LgSocialNetworkingAndroidFsm.PostState.linkName = linkName;
                        LgSocialNetworkingAndroidFsm.PostState.linkToImage = linkToImage;
                        LgSocialNetworkingAndroidFsm.PostState.caption = caption;

                        if ( !AndroidFacebookBinding.isSessionValid() ) {
                                mainFsm.nextState = mainFsm.postState;
                                SwapState ( mainFsm.loginState );
                        } else {
                                SwapState ( mainFsm.postState );
                        }

                }

                /// <summary>
                /// Returns the shared constant from the base state, not the token stored by
                /// facebookLogin.
                /// </summary>
                public override string GetStaticAccessToken() {

                        LgBaseClass.DebugLog( "Returning FACEBOOK_ACCESS_TOKEN", "LgSocialNetworkingAndroidFsm" );

                        return LgSocialNetworkingApiHandlerState.FACEBOOK_ACCESS_TOKEN;
                }

                /// <summary>
                /// Adds nothing beyond the base update; ReadyState has no timeout.
                /// </summary>
                public override void DoUpdate() {

                        base.DoUpdate();

                }

                public override void EnterState() {
                        base.EnterState();

                        LgBaseClass.DebugLog( "EnterState() : LgSocialNetworkingAndroidFsm - ReadyState" );
                }

        }

        public class LoginState : FacebookAndroidState {

                /// <summary>
                /// Static, so it is shared by all LoginState instances. ReadyState.Login(string[])
                /// sets it, EnterState reads it and ExitState clears it.
                /// </summary>
                public static string[] permissions;

                public LoginState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {
                }

                public override bool IsAvailable() {
                        return true;
                }

                public override bool IsBusy() {
                        return true;
                }

                /// <summary>
                /// timeOut adds each frame's seconds. At 60 frames per second each frame adds about
                /// 0.0167, so after roughly 6000 frames with no login event the state moves to
                /// ApiUnavailableState.
                /// </summary>
                public override void DoUpdate() {
                        base.DoUpdate();

                        timeOut += Time.deltaTime;

                        if ( timeOut >= 100.0f ) {

                                SwapState ( mainFsm.apiUnavailableState );

                        }

                }

                public override void EnterState() {
                        base.EnterState();

                        LgBaseClass.DebugLog( "EnterState() : LgSocialNetworkingAndroidFsm - LoginState" );

                        // Reset on each entry because the same state instance is reused for every
                        // login.
                        timeOut = 0;

                        // Clears nextState only if it points at this state, so a pending postState
                        // is kept for after the login.
                        if( mainFsm.nextState == mainFsm.loginState ) {
                                mainFsm.nextState = null;
                        }

                        // Null permissions mean the plain native login is used.
                        if( permissions != null ) {

                                AndroidFacebookBinding.loginWithRequestedPermissions( permissions );

                        } else {

                                AndroidFacebookBinding.login();

                        }

                }

                public override void ExitState() {
                        base.ExitState();

                        // Cleared on exit so a later Login() with no arguments does not reuse old
                        // permissions.
                        permissions = null;

                }

        }

        public class PostState : FacebookAndroidState {

                public PostState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {
                }

                /// <summary>
                /// Static fields written by ReadyState's post methods and read here in EnterState.
                /// Empty strings in all four select the plain dialog.
                /// </summary>
                public static string link					= string.Empty;
                public static string linkName				= string.Empty;
                public static string linkToImage			= string.Empty;
                public static string caption				= string.Empty;

                public override bool IsAvailable() {
                        return true;
                }

                public override bool IsBusy() {
                        return true;
                }

                /// <summary>
                /// Same 100-second limit as LoginState. Without a dialog event, the machine moves
                /// to ApiUnavailableState.
                /// </summary>
                public override void DoUpdate() {
                        base.DoUpdate();

                        timeOut += Time.deltaTime;

                        if ( timeOut >= 100.0f ) {

                                SwapState ( mainFsm.apiUnavailableState );

                        }


                }

                public override void EnterState() {
                        base.EnterState();

                        LgBaseClass.DebugLog( "EnterState() : LgSocialNetworkingAndroidFsm - PostState" );

                        // Reset on each entry because the same state instance is reused for every
                        // post.
                        timeOut = 0;

                        // Clears the pending post now that it is running, so a later profile
                        // request success goes to ReadyState.
                        if( mainFsm.nextState == mainFsm.postState ) {
                                mainFsm.nextState = null;
                        }

                        // Ok so rather than duplicate all the requests for the version with options at this layer 
                        // of Logic, we check if the string we set on the last state are set to something, and use
                        // that as the cue to display the the one with more options
                        if ( link != string.Empty || linkName != string.Empty || linkToImage != string.Empty || caption != string.Empty ) {

                                // Example: with only caption set, this call still runs, with empty
                                // strings for link, linkName and linkToImage.
                                AndroidFacebookBinding.showPostMessageDialogWithOptions( link, linkName, linkToImage, caption );

                        } else {

                                AndroidFacebookBinding.showPostMessageDialog();

                        }
                }

        }

        public class GraphRequestState : FacebookAndroidState {

                public GraphRequestState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {
                }

                public override bool IsAvailable() {
                        return true;
                }

                public override bool IsBusy() {
                        return true;
                }

                /// <summary>
                /// Same 100-second limit. Without an answer to the profile request, the machine
                /// moves to ApiUnavailableState.
                /// </summary>
                public override void DoUpdate() {
                        base.DoUpdate();

                        timeOut += Time.deltaTime;

                        if ( timeOut >= 100.0f ) {

                                SwapState ( mainFsm.apiUnavailableState );

                        }

                }

                /// <summary>
                /// Resets the timeout, then asks for the "me" profile. The answer comes back
                /// through the machine's facebookGraphEvent, which picks the next state.
                /// </summary>
                public override void EnterState() {
                        base.EnterState();

                        LgBaseClass.DebugLog( "EnterState() : LgSocialNetworkingAndroidFsm - GraphRequestState" );

                        timeOut = 0;

                        // Leaves any other pending state, such as postState, in place for
                        // facebookGraphDidSucceed to resume.
                        if( mainFsm.nextState == mainFsm.graphRequestState ) {
                                mainFsm.nextState = null;
                        }

                        // Perform Facebook graph request for start up
                        Facebook.instance.graphRequest( "me", mainFsm.facebookGraphEvent );

                }

        }

        public class ExtendAccessTokenState : FacebookAndroidState {

                public ExtendAccessTokenState( LgSocialNetworkingAndroidFsm parent ) : base( parent ) {
                }

                public override bool IsAvailable() {
                        return true;
                }

                public override bool IsBusy() {
                        return true;
                }

                /// <summary>
                /// Same 100-second limit, measured against this instance's timeOut.
                /// </summary>
                public override void DoUpdate() {
                        base.DoUpdate();

                        timeOut += Time.deltaTime;

                        if ( timeOut >= 100.0f ) {

                                SwapState ( mainFsm.apiUnavailableState );

                        }

                }

                /// <summary>
                /// Starts the native token extension. The result arrives through
                /// facebookDidExtendTokenEvent, which moves to nextState, or through
                /// facebookExtendTokenEventFailed, which moves to ApiUnavailableState.
                /// </summary>
                public override void EnterState() {
                        base.EnterState();
                        LgBaseClass.DebugLog( "EnterStat() : LgSocialNetworkingAndroidFsm - ExtendAccessTokenState" );

                        if( mainFsm.nextState == mainFsm.extendAccessTokenState ) {
                                mainFsm.nextState = null;
                        }

                        AndroidFacebookBinding.extendAccessToken();
                }

        }

        #endregion Facebook States
}
