// Stands in for the Amazon Appstore billing plugin (native Android). Billing is not rebuilt: the item data request
// finishes (no items available) and every purchase fails, unpaid, on the next frame.
public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus)
	{
		AmazonIAPManager.ItemDataAnswered(skus);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		AmazonIAPManager.PurchaseFailed();
	}
}
