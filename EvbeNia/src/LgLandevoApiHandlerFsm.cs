using System;
using System.Collections;
using EvbeNia;
using EvbeNia.FsmManagement;

public abstract class LgLandevoApiHandlerFsm : LgPersistentFsm
{
	public LgLandevoApiHandlerFsm()
		: base("LgLandevoApiHandlerFsm")
	{
	}
	
	/// <summary>
	/// Subclasses must override this, because the base version asserts and returns null.
	/// </summary>
	public virtual ILgLandevoPublisherApi GetApi()
	{
		LgBaseClass.DebugAssert(false, "This must be implemented by the base class");
		return null;
	}
	
	/// <summary>
	/// Turns the plugin's redeem list, one Hashtable {"currencyName", "amount"} per adjustment,
	/// into currency name and total amount.
	/// </summary>
	protected LgParamsArray ProcessBalances(ArrayList balances)
	{
		LgParamsArray currencies = new LgParamsArray();
		foreach (Hashtable balance in balances)
		{
			string currencyName = balance["currencyName"].ToString();
			currencies.SetParamInt(currencyName, currencies.GetParamInt(currencyName, 0) + Convert.ToInt32(balance["amount"]));
		}
		return currencies;
	}
}
