/*
 * In-app purchase contract that takes a product as a string dictionary and has UnInit for
 * teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ILgPurchaseApi
{
	bool IsBusy();
	bool IsAvailable();
	void Init(LgPurchaseManagerParams initParams);
	void UnInit();
	void Purchase(Dictionary<string, string> product);
}
