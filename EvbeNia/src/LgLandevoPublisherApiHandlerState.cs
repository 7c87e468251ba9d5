/*
 * Base for the offer-wall handler states. Each API member is virtual, and the default body only
 * calls DebugAssert with a message naming the member and the current state, so a state overrides
 * just the calls it supports and a call reaching an unsupported state shows up in the assertion.
 */
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Each state implements the offer-wall API itself, so calls behave according to whichever state is
/// current.
/// </summary>
public abstract class LgLandevoPublisherApiHandlerState : LgFsmState, ILgLandevoPublisherApi
{
	public LgLandevoPublisherApiHandlerState(LgFsm parent)
		: base(parent)
	{
	}
	
	public virtual bool IsBusy()
	{
		LgBaseClass.DebugAssert(false, "IsBusy : Subclass must implement this in state: " + parentFsm.GetCurrentStateName());
		// An IsBusy that is not overridden answers false, and an IsAvailable that is not
		// overridden answers true.
		return false;
	}
	
	public virtual bool IsAvailable()
	{
		LgBaseClass.DebugAssert(false, "IsAvailable : Subclass must implement this." + parentFsm.GetCurrentStateName());
		return true;
	}
	
	public virtual void Init(LgLandevoPublisherManagerParams initParams)
	{
		// Without an override, the params are dropped and nothing is stored.
		LgBaseClass.DebugAssert(false, "Init : Subclass must implement this." + parentFsm.GetCurrentStateName());
	}
	
	public virtual void BalanceQuery()
	{
		LgBaseClass.DebugAssert(false, "BalanceQuery : Subclass must implement this." + parentFsm.GetCurrentStateName());
	}
	
	public virtual void ShowOfferWall()
	{
		LgBaseClass.DebugAssert(false, "ShowOfferWall : Subclass must implement this." + parentFsm.GetCurrentStateName());
	}
	
	public virtual void ShowFeaturedOffer()
	{
		LgBaseClass.DebugAssert(false, "ShowFeaturedOffer : Subclass must implement this." + parentFsm.GetCurrentStateName());
	}
	
	public virtual void SolicitAppUpdate()
	{
		LgBaseClass.DebugAssert(false, "SolicitAppUpdate : Subclass must implement this." + parentFsm.GetCurrentStateName());
	}
}
