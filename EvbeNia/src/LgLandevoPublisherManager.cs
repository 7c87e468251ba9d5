using EvbeNia;

/// <summary>
/// Offer-wall manager: builds the handler FSM for the platform, whose current state is the API,
/// and passes the redeemed currency balances on to its ILgLandevoPublisherListener listeners.
/// </summary>
public class LgLandevoPublisherManager : LgManager
{
	private LgLandevoApiHandlerFsm systemSpecificFsm;
	private static LgLandevoPublisherManager _onlyInstance = null;
	
	public LgLandevoPublisherManager() : base("LgLandevoPublisherManager")
	{
		DebugAssert(_onlyInstance == null, "Multiple LgLandevoPublisherManager instances not supported!");
		_onlyInstance = this;
		
		systemSpecificFsm = new LgLandevoPublisherAndroidFsm();
		systemSpecificFsm.Start();
	}
	
	public static LgLandevoPublisherManager onlyInstance
	{
		get
		{
			DebugAssert(_onlyInstance != null, "Referenced LgLandevoPublisherManager before initializing.");
			return _onlyInstance;
		}
	}
	
	public static ILgLandevoPublisherApi GetApi()
	{
		return onlyInstance.systemSpecificFsm.GetApi();
	}
	
	public void FireCurrentBalance(LgParamsArray currencies)
	{
		object[] listeners = eventListeners.GetElementArray();
		foreach (ILgLandevoPublisherListener listener in listeners)
		{
			listener.CurrentBalance(currencies);
		}
	}
}
