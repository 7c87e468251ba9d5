/*
 * Simulates purchasing without a real store. The machine starts in WaitForInitState, and Init
 * moves it to ReadyState. Purchase records the product and moves to PurchaseResponseState, which
 * counts time, reports success through the purchase manager and returns to ReadyState. UnInit from
 * any state goes back to WaitForInitState. GetApi returns whichever state is current, so the
 * behaviour a caller sees depends on when it is fetched.
 */
using System.Collections.Generic;
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;



public class LgPurchasingEditorFsm : LgPurchasingApiHandlerFsm
{
	private		const bool						PURCHASE_SUCCESS						= true;
	private		const bool						INIT_SUCCESS							= true;
	
	
	
	private		LgPurchasingEditorFsm.WaitForInitState				waitForInitState;
	private		LgPurchasingEditorFsm.ApiUnavailableState			apiUnavailableState;
	private		LgPurchasingEditorFsm.ReadyState					readyState;
	private		LgPurchasingEditorFsm.PurchaseResponseState			purchaseResponseState;
	
	
	
	private		LgFsmState										nextState;
	
	
	
	public	LgPurchasingEditorFsm()
	{
		waitForInitState					= new LgPurchasingEditorFsm.WaitForInitState		( this );
		apiUnavailableState					= new LgPurchasingEditorFsm.ApiUnavailableState		( this );
		readyState							= new LgPurchasingEditorFsm.ReadyState				( this );
		purchaseResponseState				= new LgPurchasingEditorFsm.PurchaseResponseState	( this );
		
		// Swapping here puts the machine in its starting state.
		SwapState( waitForInitState );
	}
	
	
	public	override	ILgPurchaseApi	GetApi()
	{
		LgBaseClass.DebugAssert( CurrentState != null, "Requested state should never be null." );
		// All states derive from LgPurchasingApiHandlerState, so the cast holds. Fetch the API
		// again after a state change to get the current state.
		return	(ILgPurchaseApi)CurrentState;
	}
	
	
	public override void OnApplicationPaused()
	{
		base.OnApplicationPaused();
	}
	
	public	abstract class PurchasingEditorState : LgPurchasingApiHandlerState
	{
		protected	LgPurchasingEditorFsm		mainFsm;
		protected	float						timerDelta;
		
		public		PurchasingEditorState( LgFsm parent )
			: base( parent )
		{
			mainFsm = (LgPurchasingEditorFsm)parent;
		}
		
		/// <summary>
		/// Every editor state inherits this, so UnInit resets from any point.
		/// </summary>
		public	override void	UnInit()
		{
			LgBaseClass.DebugLog( "UnInit called in LgPurchasingEditorFsm." );
			SwapState( mainFsm.waitForInitState );
		}
	}
	
	
	
	
	/***************************** WaitForInit State ********************************/
	
	public	class	WaitForInitState : PurchasingEditorState
	{
		bool	initCalled	= false;
		
		public	WaitForInitState( LgPurchasingEditorFsm parent )
			: base( parent )
		{
		}
		
		public	override bool	IsAvailable()
		{
			return true;
		}
		
		public	override bool	IsBusy()
		{
			return initCalled;
		}
		
		public	override void	EnterState()
		{
			base.EnterState();
			LgBaseClass.DebugLog( "EnterState() : LgPurchasingEditorFsm - WaitForInitState" );
		}
		
		/// <summary>
		/// The params are ignored. The simulated store needs no keys or SKUs.
		/// </summary>
		public	override void	Init( LgPurchaseManagerParams initParams )
		{
			SwapState( mainFsm.readyState );
		}
	}
	
	
	
	
	/***************************** Api Unavailable State ********************************/
	
	public class	ApiUnavailableState	: PurchasingEditorState
	{
		public	ApiUnavailableState( LgPurchasingEditorFsm parent )
			: base( parent )
		{
		}
		
		public	override bool	IsAvailable()
		{
			return false;
		}
		
		public	override bool	IsBusy()
		{
			return false;
		}
		
		public	override void	EnterState()
		{
			base.EnterState();
			LgBaseClass.DebugLog("EnterState() : LgPurchasingEditorFsm - ApiUnavailableState");
		}
	}
	
	
	
	
	/***************************** Ready State ********************************/
	
	public	class	ReadyState	: PurchasingEditorState
	{
		public	ReadyState( LgPurchasingEditorFsm parent )
			: base( parent )
		{
		}
		
		public	override bool	IsAvailable()
		{
			return true;
		}
		
		public	override bool	IsBusy()
		{
			return false;
		}
		
		/// <summary>
		/// The product name must be stored under AMAZON_KEYWORD. If it is missing, the indexer
		/// throws KeyNotFoundException and no swap happens. The name is put in a static field
		/// because the response state reads it when it fires the result.
		/// </summary>
		public	override void	Purchase( Dictionary<string, string> product )
		{
			// NOW WE SIMULATE THE API HANDLING!
			PurchaseResponseState.product = product[AMAZON_KEYWORD];
			
			SwapState( mainFsm.purchaseResponseState );
		}
		
		public	override void	DoUpdate()
		{
			base.DoUpdate();
		}
		
		public	override void	EnterState()
		{
			base.EnterState();
			LgBaseClass.DebugLog( "EnterState() : LgPurchasingEditorFsm - ReadyState" );
		}
	}
	
    public	class	PurchaseResponseState	: PurchasingEditorState
    {
    	public	float				timeOut;
    	/// <summary>
    	/// Static, so it is shared by all instances and a later Purchase overwrites it.
    	/// </summary>
    	public static	string		product;
    	
    	public	PurchaseResponseState( LgPurchasingEditorFsm parent )
    		: base( parent )
    	{
    	}
    	
    	public	override bool	IsAvailable()
    	{
    		return true;
    	}
    	
    	public	override bool	IsBusy()
    	{
    		return true;
    	}
    	
    	/// <summary>
    	/// The timer accumulates GetDeltaTime values until they reach 4.0. For example, steps of
    	/// 0.5 fire success on the eighth update and then return to ReadyState.
    	/// </summary>
    	public	override void	DoUpdate()
    	{
    		base.DoUpdate();
    		timeOut += GetDeltaTime();
    		
    		if( timeOut >= 4.0f )
    		{
    			LgPurchaseManager.onlyInstance.FirePurchaseSuccess( product );
	   			SwapState( mainFsm.readyState );
    		}
    	}
    	
    	public	override void	EnterState()
    	{
    		base.EnterState();
    		LgBaseClass.DebugLog( "EnterState() : LgPurchasingEditorFsm - PurchaseResponseState" );
    		
    		// The reset makes each purchase wait the full interval again.
    		timeOut = 0;
    	}
    }
}
