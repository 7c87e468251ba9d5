using EvbeNia;
using EvbeNia.FsmManagement;

public abstract class LgSocialNetworkingApiHandlerFsm : LgPersistentFsm
{
	public LgSocialNetworkingApiHandlerFsm() : base("LgSocialNetworkingApiHandlerFsm")
	{
	}
	
	//We need to be able to get an api object to make api calls
	public virtual ILgFacebookApi GetApi()
	{
		DebugAssert(false, "This must be implemented by the base class");
		return null;
	}
}
