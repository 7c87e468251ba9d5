// Stands in for the Landevo publisher SDK (an offer network, native Android). Not rebuilt: init completes, the offer
// wall, featured app and upgrade prompt open nothing, and a balance query answers zero through LandevoAndroidManager.
public static class LandevoAndroid
{
	public static void init(int appId, string publisherId, string appName, string packageName, bool debug)
	{
	}

	public static void redeemCurrency()
	{
		LandevoAndroidManager.Redeemed();
	}

	public static void showOfferWall()
	{
	}

	public static void showFeaturedApp()
	{
	}

	public static void upgradeMyApp(string currencyName, int amount)
	{
	}
}
