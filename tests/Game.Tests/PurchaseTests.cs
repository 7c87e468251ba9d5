// In-app purchase: the coin store's purchase through LgPurchaseManager, LgPurchasingAndroidFsm and the
// billing stand-in, answered to BaPersistentFsm's idle state, which credits the offer's BaDataIAB record.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvbeNia;
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
    /// <summary>
    /// Hears the purchase's outcome beside BaPersistentFsm's idle state.
    /// </summary>
    class Listener : LgObject, ILgPurchaseListener
    {
        public string succeeded, failed;

        public Listener() : base("PurchaseTestListener") { }
        public void PurchaseSuccess(string productId) { succeeded = productId; }
        public void PurchaseFailed(string productId) { failed = productId; }
    }

    [Fact]
    public void PurchaseThroughTheBillingStandInEndsUnpaid()
    {
        GameHarness.Boot();
        int[] before = Purse();
        Listener listener = Buy("Pouch of Coins", "coins_1000", "Gold", "1000");

        Assert.Equal("coins_1000", listener.failed);
        Assert.Null(listener.succeeded);
        Assert.Equal(before, Purse());
        // A purchase still saved here after 60 s would count as paid (PurchaseResponseState): the answer clears it.
        Assert.Equal("", PlayerPrefs.GetString("ProductToPurchase", ""));
        Assert.True(GameHarness.RunUntil(() => { Thread.Sleep(2); return GameHarness.Server.Events.Any(
            e => e.Contains("\"PurchaseCurrencyFailed\"") && e.Contains("Pouch of Coins")); }, 2500));
    }

    [Theory]
    [InlineData("Pouch of Coins", "coins_1000", "Gold", 1000, 0, 0)]
    [InlineData("Stone Pile", "stone_10", "Stone", 0, 10, 0)]
    [InlineData("Handful of Diamonds", "diamonds_5", "Diamond", 0, 0, 5)]
    public void PurchaseTheTestLetsSucceedCreditsTheOffersCurrency(string offer, string googleId, string currency, int gold, int stone, int diamonds)
    {
        GameHarness.Boot();
        int[] before = Purse();
        int iapCount = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("IAPCount", 0);
        BaStaticArgs.FirstPurchaseAfterIAP = false;
        IABAndroid.succeedNextPurchaseForTest = true;
        Listener listener = Buy(offer, googleId, currency, (gold + stone + diamonds).ToString());

        Assert.Equal(googleId, listener.succeeded);
        Assert.Equal(new[] { before[0] + gold, before[1] + stone, before[2] + diamonds }, Purse());
        Assert.Equal(iapCount + 1, BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("IAPCount", 0));
        Assert.True(BaStaticArgs.FirstPurchaseAfterIAP);
    }

    /// <summary>
    /// Saves the offer's attributes in its BaDataIAB record and readies billing as the store's coin tab does, buys as
    /// its buy button does, and returns the listener once billing has answered; billing is then put back as the store
    /// leaves it.
    /// </summary>
    static Listener Buy(string offer, string googleId, string currency, string quantity)
    {
        Dictionary<string, string> product = new Dictionary<string, string>
        {
            { "GoogleId", googleId }, { "Currency", currency }, { "Quantity", quantity },
        };
        LgParamsArray attributes = new LgParamsArray();
        foreach (KeyValuePair<string, string> attribute in product)
        {
            attributes.SetParam(attribute.Key, attribute.Value);
        }
        BaDataIAB.Start(offer);
        BaDataIAB.Attributes = attributes.Serialize();
        BaDataIAB.Stop();
        product.Add("Name", offer);

        Listener listener = new Listener();
        LgPurchaseManager.onlyInstance.AddListener(listener);
        LgPurchaseManager.GetApi().Init(new LgPurchaseManagerParams { skusToInitWith = new[] { googleId } });
        // Billing answers on the next frame, as the plugin does.
        GameHarness.Frames(1);
        Assert.IsType<LgPurchasingAndroidFsm.ReadyState>(LgPurchaseManager.GetApi());
        LgPurchaseManager.GetApi().Purchase(product);
        Assert.True(GameHarness.RunUntil(() => listener.failed != null || listener.succeeded != null, 10));
        LgPurchaseManager.onlyInstance.RemoveListener(listener);
        LgPurchaseManager.GetApi().UnInit();
        GameHarness.Frames(1);
        return listener;
    }

    static int[] Purse()
    {
        BaDataPlayer.Start("Guest");
        int[] purse = { BaDataPlayer.Gold, BaDataPlayer.Stone, BaDataPlayer.Diamonds };
        BaDataPlayer.Stop();
        return purse;
    }
}
