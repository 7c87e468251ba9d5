// Stands in for the Google Play billing plugin (native Android). Billing is not rebuilt: billing is reported
// supported after init, and every purchase comes back cancelled, unpaid, on the next frame.
public static class IABAndroid
{
	/// <summary>
	/// For tests only: when a test sets it, the next purchase comes back succeeded; that purchase clears it.
	/// </summary>
	public static bool succeedNextPurchaseForTest;

	public static void init(string publicKey)
	{
		IABAndroidManager.BillingSupported();
	}

	public static void purchaseProduct(string productId)
	{
		IABAndroidManager.PurchaseAnswered(productId, succeedNextPurchaseForTest);
		succeedNextPurchaseForTest = false;
	}
}
