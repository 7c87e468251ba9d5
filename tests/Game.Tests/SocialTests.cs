// Facebook (LgSocialNetworking), the Landevo offer wall's balance (LgLandevoPublisherManager) and the
// Etcetera native dialogs (LgEtceteraWrapper), through their Android FSMs and the plugin stand-ins.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvbeNia;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// Notes each callback the three managers give their listeners.
    /// </summary>
    class Listener : LgObject, ILgFacebookListener, ILgLandevoPublisherListener, ILgEtceteraListener
    {
        public List<string> heard = new List<string>();
        public LgParamsArray balance;

        public Listener() : base("SocialTestListener") { }
        public void PostSuccess() { heard.Add("PostSuccess"); }
        public void PostFailed() { heard.Add("PostFailed"); }
        public void LoginSuccess() { heard.Add("LoginSuccess"); }
        public void LoginFailed() { heard.Add("LoginFailed"); }
        public void CurrentBalance(LgParamsArray currencies) { balance = currencies; }
        public void ReturnedFromWeb() { heard.Add("ReturnedFromWeb"); }
        public void RatingComplete() { heard.Add("RatingComplete"); }
        public void MailComposerComplete() { heard.Add("MailComposerComplete"); }
        public void SMSComposerComplete() { heard.Add("SMSComposerComplete"); }
    }

    [Fact]
    public void FacebookIsReadyAfterBootAndItsFailedLoginReachesTheListeners()
    {
        GameHarness.Boot();
        // BaPersistentFsm's idle state called Init.
        Assert.IsType<LgSocialNetworkingAndroidFsm.ReadyState>(LgSocialNetworking.GetApi());
        Listener listener = new Listener();
        LgSocialNetworking.onlyInstance.AddListener(listener);

        // One frame after Login the API reports busy; the listener is then waited on for a limited
        // number of runs.
        LgSocialNetworking.GetApi().Login(new[] { "publish_stream" });
        GameHarness.Frames(1);
        Assert.True(LgSocialNetworking.GetApi().IsBusy());
        Assert.True(GameHarness.RunUntil(() => listener.heard.Count > 0, 10));
        // Posting without a session logs in first, which fails the same way.
        LgSocialNetworking.GetApi().ShowPostMessageDialogueWithOptions("link", "name", "image", "caption");
        Assert.True(GameHarness.RunUntil(() => listener.heard.Count > 1, 10));
        LgSocialNetworking.onlyInstance.RemoveListener(listener);

        // Both attempts fail, and the API ends back in its ready state.
        Assert.Equal(new[] { "LoginFailed", "LoginFailed" }, listener.heard);
        Assert.IsType<LgSocialNetworkingAndroidFsm.ReadyState>(LgSocialNetworking.GetApi());
    }

    [Fact]
    public void OfferWallBalanceOfZeroChangesNothing()
    {
        GameHarness.Boot();
        int[] before = Purse();
        Listener listener = new Listener();
        LgLandevoPublisherManager.onlyInstance.AddListener(listener);
        // The balance comes back later, so the test waits for the listener's field to be set.
        LgLandevoPublisherManager.GetApi().BalanceQuery();
        Assert.True(GameHarness.RunUntil(() => listener.balance != null, 10));
        LgLandevoPublisherManager.onlyInstance.RemoveListener(listener);

        // BaPersistentFsm.CurrentBalance heard it before this listener and credited nothing.
        Assert.Equal(before, Purse());
    }

    [Fact]
    public void OfferWallBalanceIsCreditedAndTracked()
    {
        GameHarness.Boot();
        int[] before = Purse();
        // The keys differ in case ("gold", "Diamonds"); the test expects 40 gold and 2 diamonds
        // credited and stone left unchanged.
        LgParamsArray balance = new LgParamsArray();
        balance.SetParamInt("gold", 40);
        balance.SetParamInt("Diamonds", 2);
        LgLandevoPublisherManager.onlyInstance.FireCurrentBalance(balance);

        Assert.Equal(new[] { before[0] + 40, before[1], before[2] + 2 }, Purse());
        // The tracking event reaches the test server later; the short sleep gives it time, and the
        // event must carry Gold 40 and Diamond 2.
        Assert.True(GameHarness.RunUntil(() => { Thread.Sleep(2); return GameHarness.Server.Events.Any(
            e => e.Contains("\"OfferWallRedeemed\"") && e.Contains("\"Gold\":40") && e.Contains("\"Diamond\":2")); }, 2500));
    }

    [Fact]
    public void EtceteraCallsReachItsListeners()
    {
        GameHarness.Boot();
        Listener listener = new Listener();
        LgEtceteraWrapper.onlyInstance.AddListener(listener);
        ILgEtceteraApi etcetera = LgEtceteraWrapper.GetApi();
        // The device must be available and idle before the four dialogs open.
        Assert.True(etcetera.IsAvailable() && !etcetera.IsBusy());
        etcetera.ShowWebPage("http://www.gamestudio.example/");
        etcetera.ShowMailComposer("bugs@studio.example", "Bug report", "body", false);
        etcetera.AskForReview();
        etcetera.ShowSMSComposer("Come and play!");
        // The plugin closes them on a later frame; until then the device is busy.
        Assert.True(etcetera.IsBusy() && listener.heard.Count == 0);
        Assert.True(GameHarness.RunUntil(() => listener.heard.Count == 4, 10));
        LgEtceteraWrapper.onlyInstance.RemoveListener(listener);

        // Callbacks come back in the order the dialogs were opened, and the device is idle again
        // afterwards.
        Assert.Equal(new[] { "ReturnedFromWeb", "MailComposerComplete", "RatingComplete", "SMSComposerComplete" }, listener.heard);
        Assert.False(etcetera.IsBusy());
    }

    /// <summary>
    /// Gold, stone and diamonds of the Guest player, in that order.
    /// </summary>
    static int[] Purse()
    {
        BaDataPlayer.Start("Guest");
        int[] purse = { BaDataPlayer.Gold, BaDataPlayer.Stone, BaDataPlayer.Diamonds };
        BaDataPlayer.Stop();
        return purse;
    }
}
