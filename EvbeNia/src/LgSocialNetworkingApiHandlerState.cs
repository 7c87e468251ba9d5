using System.Collections.Generic;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Base for platform states. Each virtual default asserts and returns a placeholder, so a state
/// must override whatever it supports.
/// </summary>
public abstract class LgSocialNetworkingApiHandlerState : LgFsmState, ILgFacebookApi
{
	//Create a Dictionary to store the friends (as hasmaps)
	protected Dictionary<string, object> FRIENDS = new Dictionary<string, object>();
	
	public LgSocialNetworkingApiHandlerState(LgFsm parent) : base(parent)
	{
	}
	
    /// <summary>
    /// These are static, so every state instance shares them and they persist across state changes.
    /// FRIENDS is per instance, so each state keeps its own list. All three stay empty strings
    /// until their setter runs.
    /// </summary>
    protected static string FACEBOOK_ACCESS_TOKEN = string.Empty;
    protected static string USER_ID = string.Empty;
    protected static string USER_NAME = string.Empty;


    //Getter and setter methods
    /// <summary>
    /// Sets the access token.
    /// </summary>
    /// <param name='token'>
    /// Token.
    /// </param>
    public static void SetAccessToken(string token)
    {
        // Only the token's value is kept out of the log; id and name are printed.
        LgBaseClass.DebugLog("Setting FACEBOOK_ACCESS_TOKEN");
        FACEBOOK_ACCESS_TOKEN = token;
    }

    /// <summary>
    /// Sets the user identifier.
    /// </summary>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    public static void SetUserId(string id)
    {
        LgBaseClass.DebugLog("Setting USER_ID : " + id);
        USER_ID = id;
    }
    
    ///<summary>
    /// Sets the user name
    /// </summary>
    /// <param name='name'>
    /// Name.
    /// </param>
    public static void SetUserName(string name)
    {
        LgBaseClass.DebugLog("Setting USER_NAME : " + name);
        USER_NAME = name;
    }

	public virtual bool IsBusy()
	{
		DebugAssert(false, "IsBusy : Subclass must implement this.");		
		// After the assert, an unimplemented state reports not busy.
		return false;
	}
	
    /// <summary>
    /// Determines whether this instance is available
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is available; otherwise, <c>false</c>.
    /// </returns>    
    public virtual bool IsAvailable()
	{
		DebugAssert(false, "IsAvailable : Subclass must implement this.");		
		// After the assert, an unimplemented state reports available, so callers may go on to call
		// its other methods.
		return true;		
	}
	
    /// <summary>
    /// Gets the static access token.
    /// </summary>
    /// <returns>
    /// The static access token.
    /// </returns>    
    public virtual string GetStaticAccessToken()
    {
        return FACEBOOK_ACCESS_TOKEN;
    }
    
    /// <summary>
    /// Inits the FB API
    /// </summary>
    /// <param name='appId'>
    /// App identifier.
    /// </param>
    public virtual void Init(string appId)
    {
		// The base treats any Init call as a repeat; a state that accepts Init must override this.
		DebugAssert(false, "Init : Already initialized!");
    }
    
    /// <summary>
    /// Login
    /// </summary>
    public virtual void Login()
    {
		DebugAssert(false, "Login : Subclass must implement this.");
    }
    
    /// <summary>
    /// Login with specific permission
    /// </summary>
    /// <param name='permissions'>
    /// Permissions.
    /// </param>
    public virtual void Login(string[] permissions)
    {
		DebugAssert(false, "Login(permissions) : Subclass must implement this.");
    }	
    
    /// <summary>
    /// Posts the message with the default parameters
    /// </summary>
    public virtual void ShowPostMessageDialogue()
    {
		DebugAssert(false, "ShowPostMessageDialogue : Subclass must implement this.");
    }
    
    /// <summary>
    /// Posts the message with custom parameters
    /// </summary>
    /// <param name='link'>Link to send, ie the game url/app store link </param>
    /// <param name='linkName'> Link Name, ie the game name </param>
    /// <param name='linkToImage'> Link to image to include in the post </param>
    /// <param name='caption'> Message to show to the user on the post </param>
    public virtual void ShowPostMessageDialogueWithOptions(string link, string linkName, string linkToImage, string caption)
    {
		DebugAssert(false, "ShowPostMessageDialogue(string, string, string, string) : Subclass must implement this.");
    }
    
    /// <summary>
    /// Gets the user identifier.
    /// </summary>
    /// <returns>
    /// The user identifier.
    /// </returns>
    public virtual string GetUserId()
    {
        return USER_ID;
    }
    
    /// <summary>
    /// Gets the user_name.
    /// </summary>
    /// <returns>
    /// The user_name.
    /// </returns>
    public virtual string GetUserName()
    {
        return USER_NAME;
    }
    
    /// <summary>
    ///  Gets the friends
    /// </summary>
    /// <returns>
    /// The Dictionary<string, object>
    /// </returns>
    public virtual Dictionary<string, object> GetFriends()
    {
        // Returns the live dictionary rather than a copy, so changes made by the caller alter this
        // state's friends.
        return FRIENDS;
    }
}
