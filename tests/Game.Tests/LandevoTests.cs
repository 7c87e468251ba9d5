// The Landevo Games-Platform API (session, store tree, tracking) against the stand-in server, and the
// catalogues read through LgLandevoJSONObjectTraverser and LandevoResources.Item.
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using EvbeNia;
using EvbeNia.ExternalIntegration;
using EvbeNia.ExternalIntegration.LandevoResources;
using Xunit;

public class LandevoTests : GameTest
{
    [Fact]
    public void SessionStoreTreeAndTrackingGoThroughTheServer()
    {
        // Boot returns at once after its first call, so calling it again here only makes the
        // test's need for the booted game explicit.
        GameHarness.Boot();
        // The boot's catalogue objects opened the one session the game shares.
        Assert.True(LgLANDEVO.InSession());
        // Single throws unless the server recorded exactly one create-session request, which shows
        // that the boot's objects shared one session.
        JsonNode session = JsonNode.Parse(GameHarness.Server.Sessions.Single());
        Assert.Equal(9, (int)session["AppId"]);
        Assert.Equal(9, (int)session["PublisherId"]);
        Assert.Equal("2012.05.11", (string)session["AppVersion"]);

        LgLANDEVO landevo = new LgLANDEVO(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId);
        landevo.Request_GetStoreTree(RootCategoryType.IAP);
        // Await keeps running frames until the request completes, so that the game can take in the
        // server's reply.
        Assert.True(Await(() => landevo.isDone));
        Assert.False(landevo.hasError);
        Item[] offers = landevo.GetItems("CoinStore");
        // The names must come back in the store tree's order, not just as a set.
        Assert.Equal(new[] { "Pouch of Coins", "Stone Pile", "Handful of Diamonds" }, offers.Select(o => o.Name));
        Assert.Equal("diamonds_5", offers[2].GetAttributeValueSafe("GoogleId"));
        Assert.Contains(offers[1].Attributes, a => a.Name == "Currency" && a.Value == "Stone");

        landevo.Request_TrackItemView(new long[] { offers[0].ItemID });
        Assert.True(Await(() => landevo.isDone));
        Assert.False(landevo.hasError);
        // The server records each PUT as the path, a space, then the JSON body; Last is the
        // tracking call just made.
        string put = GameHarness.Server.Puts.Last();
        Assert.StartsWith("Publisher/App/Tracking/Item/View/Put ", put);
        // The body is everything after the first space; its first ItemViews entry must carry
        // offers[0].ItemID, which is 9101 here.
        Assert.Equal(9101, (long)JsonNode.Parse(put.Substring(put.IndexOf(' ') + 1))["ItemViews"][0]["ItemId"]);

        // A create-session call answered with an error leaves the next one free to ask again.
        FieldInfo sessionId = typeof(LgLANDEVO).GetField("sessionId", BindingFlags.NonPublic | BindingFlags.Static);
        // The shared static session id and the API URL are saved so that finally can put both
        // back.
        object opened = sessionId.GetValue(null);
        string api = Environment.GetEnvironmentVariable("EVBENIA_LANDEVO_API_URL");
        // Zeroing the static id lets the calls below ask the server for a session again.
        sessionId.SetValue(null, 0);
        try
        {
            Environment.SetEnvironmentVariable("EVBENIA_LANDEVO_API_URL", api + "Missing/");
            LgLANDEVO refused = new LgLANDEVO(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId);
            refused.Request_CreateSession();
            Assert.True(Await(() => refused.isDone));
            Assert.True(refused.hasError);
            Environment.SetEnvironmentVariable("EVBENIA_LANDEVO_API_URL", api);
            // With the URL restored, a second create-session call must not return -1, and a
            // session must open afterwards.
            Assert.NotEqual(-1, new LgLANDEVO(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId).Request_CreateSession());
            Assert.True(Await(() => LgLANDEVO.InSession()));
        }
        finally
        {
            // This runs even when an assert fails, so later tests still see the boot's session and
            // URL.
            Environment.SetEnvironmentVariable("EVBENIA_LANDEVO_API_URL", api);
            sessionId.SetValue(null, opened);
        }
    }

    [Fact]
    public void ServerErrorIsReportedWithItsMessage()
    {
        GameHarness.Boot();
        LgLANDEVO landevo = new LgLANDEVO(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId);
        // 4242 is a category the server lacks: the error body ends up in RawResponse, and the
        // status text starts with 404.
        landevo.Request_GetCategoryTree(4242);
        Assert.True(Await(() => landevo.isDone));
        Assert.True(landevo.hasError);
        Assert.Equal("No category 4242", landevo.RawResponse);
        Assert.StartsWith("404", landevo.DebugStatusMessage);
    }

    [Fact]
    public void GameParametersComeFromTheBuildVersionsItem()
    {
        GameHarness.Boot();
        // "ver1.0/ver1.0/<name>": the ver0.1 item holds other values (PlayerLevelXpReqBase 800, prize 100^200^...).
        Assert.Equal(700f, BaLandevoGameParameters.Get<float>("PlayerLevelXpReqBase"));
        Assert.Equal(0.1f, BaLandevoGameParameters.Get<float>("GoldPerStageRate"));
        Assert.Equal(5, BaLandevoGameParameters.Get<int>("LoyaltyPrizeCount"));
        // GetArray splits the single stored value into typed elements, in order.
        Assert.Equal(new[] { 30, 60, 90, 150, 240 }, BaLandevoGameParameters.GetArray<int>("LoyaltyPrizeAmmount"));
        Assert.Equal("coins_loyalty_05", BaLandevoGameParameters.GetArray<string>("LoyaltyPrizeImage")[4]);
    }

    [Fact]
    public void TraverserDropsTypesAndNullsAndFollowsRelativeAndAbsolutePaths()
    {
        // No Boot here, because the traverser works only on the JSON string it is given.
        LgLandevoJSONObjectTraverser tree = new LgLandevoJSONObjectTraverser("{\"__type\":\"StoreDC\",\"DisplayName\":\"Root\",\"Note\":null," +
            "\"ChildCategories\":[{\"DisplayName\":\"Arrows\",\"Items\":[{\"__type\":\"ItemDC\",\"Id\":7,\"DisplayName\":\"Gold-Coins!\"," +
            "\"Attributes\":[{\"Name\":\"Quantity\",\"Value\":\"12\"},{\"Name\":\"Rate\",\"Value\":2.5}]}]}]}");
        // PrintTree leaves out "__type" keys and keys whose value is null.
        Assert.DoesNotContain("__type", tree.PrintTree());
        Assert.DoesNotContain("Note", tree.PrintTree());

        // Relative: categories, items and attributes are found by the names they hold, non-word characters aside.
        Assert.Equal("12", tree.GetStringAtRelativePath("Arrows/Gold Coins/Quantity"));
        // The lowercase "arrows" still matches "Arrows"; Rate is a JSON number here, while
        // Quantity above is a string.
        Assert.Equal(2.5, tree.GetDoubleAtRelativePath("arrows/GoldCoins/Rate"));
        Assert.Equal(7, tree.GetItem("Arrows/Gold Coins").ItemID);
        Assert.False(tree.TraverseError);
        // Absolute: each segment is a key or an index.
        Assert.Equal("Gold-Coins!", tree.GetObjectAtAbsolutePath("ChildCategories/0/Items/0/DisplayName").str);

        // "Bolts" is not a child of Arrows, so the lookup gives null and sets TraverseError, which
        // the earlier lookups left false.
        Assert.Null(tree.GetObjectAtRelativePath("Arrows/Bolts/Quantity"));
        Assert.True(tree.TraverseError);
        Assert.StartsWith("Couldn't finish traverse, lost at: ", tree.TraverseErrorMessage);
    }

    [Fact]
    public void PlayerInASegmentWithNoItemOfItsOwnGetsTheVersionsParameters()
    {
        GameHarness.Boot();
        // The segment the constructor reads from PlayerPrefs' "BaUserSegment"; ver1.0 has no "segVIP" item.
        FieldInfo segment = typeof(BaLandevoGameParameters).GetField("userSegment", BindingFlags.NonPublic | BindingFlags.Instance);
        // The private field is set on the single instance through reflection, so Get reads as a
        // segVIP player.
        segment.SetValue(BaLandevoGameParameters.OnlyInstance, "segVIP");
        try
        {
            Assert.Equal(700f, BaLandevoGameParameters.Get<float>("PlayerLevelXpReqBase"));
            Assert.Equal(5, BaLandevoGameParameters.Get<int>("LoyaltyPrizeCount"));
        }
        finally
        {
            // The reset keeps later tests from reading parameters as segVIP.
            segment.SetValue(BaLandevoGameParameters.OnlyInstance, string.Empty);
        }
    }

    [Fact]
    public void CatalogueItemGivesItsAttributesAndCurrencyCosts()
    {
        GameHarness.Boot();
        // Boulders costs two currencies, Gold then Stone; a currency it does not list, like
        // Diamond, gives a cost of 0.
        Item boulders = BaLandevoConsumables.GetConsumable("Boulders");
        Assert.Equal(556, boulders.ItemID);
        Assert.Equal(new[] { "Gold", "Stone" }, boulders.Currencies.Select(c => c.AlternateID));
        Assert.Equal(250, boulders.GetCurrencyCost("Gold"));
        Assert.Equal(1, boulders.GetCurrencyCost("Stone"));
        Assert.Equal(0, boulders.GetCurrencyCost("Diamond"));

        int quantity = 0;
        // The attribute's stored value is converted into the int that is passed by ref.
        Assert.True(boulders.TryGetValueOfAttribute("Quantity", ref quantity));
        Assert.Equal(5, quantity);
        // A missing attribute leaves default(T), not the caller's value.
        string minVersion = "1.1.1";
        Assert.False(boulders.TryGetValueOfAttribute("MinVersion", ref minVersion));
        Assert.Null(minVersion);
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the server time to answer; false after about five seconds.
    /// </summary>
    static bool Await(Func<bool> condition)
    {
        // Each check first sleeps 2 ms, so 2500 tries give the server about five seconds; the
        // result is RunUntil's last check.
        return GameHarness.RunUntil(() => { Thread.Sleep(2); return condition(); }, 2500);
    }
}
