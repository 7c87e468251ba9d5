/*
 * Defines the base state that each purchasing machine state derives from, making every state
 * usable as the ILgPurchaseApi. Each default method only raises a debug assertion naming the
 * current state, then returns a placeholder. Concrete states override just what they support.
 */
using System.Collections.Generic;
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;



public	abstract class LgPurchasingApiHandlerState : LgFsmState, ILgPurchaseApi
{
	public	LgPurchasingApiHandlerState( LgFsm parent )
		: base( parent )
	{
	}
	
	/// <summary>
	/// For example, calling Purchase while the editor machine waits for Init ends up here and only
	/// asserts.
	/// </summary>
	public	virtual bool	IsBusy()
	{
		LgBaseClass.DebugAssert( false, "IsBusy : Subclass must implement this in state: " + parentFsm.GetCurrentStateName() );
		return false;
	}
	
	
	public	virtual bool	IsAvailable()
	{
		LgBaseClass.DebugAssert( false, "IsAvailable : Subclass must implement this." + parentFsm.GetCurrentStateName() );
		return true;
	}
	
	
	public	virtual void	Init( LgPurchaseManagerParams initParams )
	{
		LgBaseClass.DebugAssert( false, "Init : Subclass must implement this." + parentFsm.GetCurrentStateName() );
	}
	
	
	public	virtual void	Purchase( Dictionary<string, string> product )
	{
		LgBaseClass.DebugAssert( false, "Purchase : Subclass must implement this." + parentFsm.GetCurrentStateName() );
	}
	
	
	public	virtual void	UnInit()
	{
		LgBaseClass.DebugAssert( false, "UnInit : Subclass must implement this." + parentFsm.GetCurrentStateName() );
	}
}
