/*
 * Base for the persistent state machines that drive a purchasing backend. Subclasses must override
 * GetApi.
 */
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;



public abstract class LgPurchasingApiHandlerFsm : LgPersistentFsm
{
	/// <summary>
	/// These are the product-dictionary keys that Purchase looks up. The editor ready state reads
	/// AMAZON_KEYWORD.
	/// </summary>
	protected const string			AMAZON_KEYWORD					= "AmazonId";
	protected const string			GOOGLE_KEYWORD					= "GoogleId";
	protected const string			FORTUMO_KEYWORD					= "FortumoId";
	
	public	LgPurchasingApiHandlerFsm()
		: base( "LgPurchasingApiHandlerFsm" )
	{
	}
	
	
	public	virtual ILgPurchaseApi	GetApi()
	{
		// The default only asserts and returns null.
		LgBaseClass.DebugAssert( false, "This must be implemented by the base class" );
		return null;
	}
}
