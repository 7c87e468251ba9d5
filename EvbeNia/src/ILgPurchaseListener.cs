/*
 * Reports purchase success or failure, naming the product by its id.
 */
using UnityEngine;

public interface ILgPurchaseListener
{
	void PurchaseSuccess(string productId);
	void PurchaseFailed(string productId);
}
