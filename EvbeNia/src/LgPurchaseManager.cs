/*
 * Keeps one purchase manager per program that starts a purchasing state machine and relays
 * purchase results to registered listeners. The static GetApi hands callers the machine's current
 * purchasing API, so the manager must be constructed first.
 */
using EvbeNia;



public	class LgPurchaseManager : LgManager
{
	private		LgPurchasingApiHandlerFsm			systemSpecificFsm;
	
	
	
	public	LgPurchaseManager()
		: base( "LgPurchaseManager" )
	{
		// A second construction only trips the debug assertion and then replaces the stored
		// instance.
		LgBaseClass.DebugAssert( _onlyInstance == null, "Multiple LgPurchaseManager instances not supported!" );
		_onlyInstance		= this;
		
		systemSpecificFsm	= new LgPurchasingAndroidFsm();
		LgBaseClass.DebugAssert( systemSpecificFsm != null, "Couldn't implement an api handling FSM for this platform!" );
		
		// The machine is started here, so GetApi works as soon as construction ends.
		systemSpecificFsm.Start();
	}
	
	
	
	private static LgPurchaseManager	_onlyInstance									= null;
	public	static LgPurchaseManager	onlyInstance
	{
		get
		{
			LgBaseClass.DebugAssert( _onlyInstance != null, "Referenced LgPurchaseManager before initializing." );
			return _onlyInstance;
		}
		private set
		{
			_onlyInstance = value;
		}
	}
	
	
	public	static ILgPurchaseApi	GetApi()
	{
		// Goes through onlyInstance, which asserts when no manager has been constructed yet.
		return	onlyInstance.systemSpecificFsm.GetApi();
	}
	
	public		void				FirePurchaseSuccess( string product )
	{
		object[] listeners = eventListeners.GetElementArray();
		
		// The foreach casts each element, so a listener that isn't an ILgPurchaseListener throws
		// InvalidCastException.
		foreach( ILgPurchaseListener listener in listeners )
		{
			listener.PurchaseSuccess( product );
		}
	}
	
	public		void				FirePurchaseFailed( string product )
	{
		object[] listeners = eventListeners.GetElementArray();
		
		foreach( ILgPurchaseListener listener in listeners )
		{
			listener.PurchaseFailed( product );
		}
	}
}
