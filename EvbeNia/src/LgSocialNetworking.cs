/*
 * Keeps a single LgSocialNetworking instance that creates and starts an
 * LgSocialNetworkingAndroidFsm, exposes that FSM's ILgFacebookApi through the static GetApi, and
 * relays login and post outcomes to every registered listener. An instance must be constructed
 * before onlyInstance or GetApi is used.
 */
using EvbeNia;
using EvbeNia.FsmManagement;

public class LgSocialNetworking : LgManager
{
	private LgSocialNetworkingApiHandlerFsm systemSpecificFsm;
	private static LgSocialNetworking _onlyInstance;
	
	public LgSocialNetworking() : base("LgSocialNetworking")
	{
		// The check has to run before the assignment below, since afterwards _onlyInstance would
		// always be non-null.
		DebugAssert(_onlyInstance==null, "Multiple LgSocialNetworking instances not supported!");
		
		_onlyInstance = this;
		systemSpecificFsm = new LgSocialNetworkingAndroidFsm();
		systemSpecificFsm.Start();
	}

	public static LgSocialNetworking onlyInstance
	{
		get
		{
			DebugAssert(_onlyInstance != null, "Referenced LgSocialNetworking before initializing.");
			
			return _onlyInstance;
		}			
	
		private set
		{
			_onlyInstance = value;
		}		
	}
	
	/// <summary>
	/// Gets the API.
	/// </summary>
	/// <returns>
	/// The API.
	/// </returns>
	public static ILgFacebookApi GetApi()
	{
		return onlyInstance.systemSpecificFsm.GetApi();
	}

    public void FireLoginSuccess()
    {
        // Listeners are copied into an array first; the foreach casts each element to
        // ILgFacebookListener, so a listener of any other type throws InvalidCastException.
        object[] list = eventListeners.GetElementArray();
        foreach(ILgFacebookListener listener in list)
        {
            listener.LoginSuccess();
        }
    }

    public void FireLoginFailed()
    {
        object[] list = eventListeners.GetElementArray();
        foreach(ILgFacebookListener listener in list)
        {
            listener.LoginFailed();
        }
    }

    public void FirePostSuccess()
    {
        object[] list = eventListeners.GetElementArray();
        foreach(ILgFacebookListener listener in list)
        {
            listener.PostSuccess();
        }
    }

    public void FirePostFailed()
    {
        object[] list = eventListeners.GetElementArray();
        foreach(ILgFacebookListener listener in list)
        {
            listener.PostFailed();
        }
    }
}
