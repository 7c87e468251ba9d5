// The server message (LgOnlineManager), StackMob's user calls (StackMobRequest) and MixPanel tracking
// (BaPersistentFsm.TrackGameEvent), all through LgWebManager against the stand-in server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using EvbeNia;
using EvbeNia.ExternalIntegration;
using UnityEngine;
using Xunit;

public class WebServicesTests : GameTest
{
    [Fact]
    public void ServerMessageGivesCustomParamsAndGoesOfflineWhenUnreachable()
    {
        GameHarness.Boot();
        // Boot has already fetched the server message. A custom param comes back as its string,
        // and an unknown name gives null.
        Assert.True(LgOnlineManager.IsOnline());
        Assert.Equal("false", LgOnlineManager.GetCustomParam("DebugMenu"));
        Assert.Null(LgOnlineManager.GetCustomParam("NoSuchParam"));

        // Each scene load fetches the message again; a refused connection answers at once with an error status.
        string url = LgCore.EngineParams.ServerMessageURL;
        // FreePort gives a loopback port with nothing listening on it; the path part of the
        // address is left as it was.
        LgCore.EngineParams.ServerMessageURL = "http://127.0.0.1:" + FreePort() + "/message/ServerMessageGoogleV1.3.5.php";
        ReloadTitle();
        Assert.True(Await(() => !LgOnlineManager.IsOnline()));
        Assert.Null(LgOnlineManager.GetCustomParam("DebugMenu"));
        // The address is restored and the title reloaded so later tests find the server online.
        LgCore.EngineParams.ServerMessageURL = url;
        ReloadTitle();
        Assert.True(Await(() => LgOnlineManager.IsOnline()));
    }

    [Fact]
    public void StackMobUserIsCreatedLoggedInUpdatedAndRead()
    {
        GameHarness.Boot();
        // Eight hex characters of a new GUID, so each run uses a different name.
        string name = "knight" + Guid.NewGuid().ToString("N").Substring(0, 8);
        StackMobRequest request = new StackMobRequest("account", "castle");
        request.SetKeys("secret", "public");

        request.CreateUser("user", name, "pass word");
        Assert.True(Await(() => request.isDone));
        Assert.Equal("201", request.StatusCode);
        // Response keys carry a leading dot, and no password key comes back.
        Assert.False(request.DictResponse.ContainsKey(".password"));

        // Whitespace is stripped from the password on every call.
        request.LoginUser("user", name, "password");
        Assert.True(Await(() => request.isDone));
        Assert.Equal("200", request.StatusCode);

        request.UpdateUser("user", name, new Dictionary<string, object> { { "gold", 120 } });
        Assert.True(Await(() => request.isDone));
        request.GetUser("user", name, 0);
        Assert.True(Await(() => request.isDone));
        // The number sent as 120 reads back as a value whose text is "120".
        Assert.Equal("120", request.DictResponse[".gold"].ToString());

        // Logging out needs the session cookie that the login kept.
        request.LogoutUser("user");
        Assert.True(Await(() => request.isDone));
        Assert.Equal("200", request.StatusCode);

        // An unknown user gives 404 and the fixed message below as the raw body.
        request.GetUser("user", "nobody" + name, 0);
        Assert.True(Await(() => request.isDone));
        Assert.Equal("404", request.StatusCode);
        Assert.Equal("Error: Unable to find requested user name, please check spelling and try again.", request.RawResponse);
    }

    [Fact]
    public void StackMobUserCreatedWithAFacebookTokenLogsInWithThatTokenOnly()
    {
        GameHarness.Boot();
        string token = Guid.NewGuid().ToString("N");
        StackMobRequest request = new StackMobRequest("account", "game");
        request.SetKeys("secret", "public");
        // Waits for completion, failing the test on timeout, then returns the status code.
        Func<string> status = () => { Assert.True(Await(() => request.isDone)); return request.StatusCode; };

        // An empty token, as the Facebook stand-in's failed login leaves, is refused.
        request.CreateUserWithFacebook("user", "archer" + token, "");
        Assert.Equal("401", status());
        request.CreateUserWithFacebook("user", "archer" + token, token);
        Assert.Equal("201", status());
        // A token other than the one given at creation is refused.
        request.LoginWithFacebook("user", "other" + token);
        Assert.Equal("401", status());
        request.LoginWithFacebook("user", token);
        Assert.Equal("200", status());
        Assert.Equal("archer" + token, request.DictResponse[".username"]);
        // Logging out needs the session cookie that the login gave.
        request.LogoutUser("user");
        Assert.Equal("200", status());
    }

    [Fact]
    public void StackMobCallIsSignedWithOAuth()
    {
        GameHarness.Boot();
        int port = FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Waiting for a context starts before the call, so the request is caught when it arrives.
        IAsyncResult received = listener.BeginGetContext(null, null);
        string setting = Environment.GetEnvironmentVariable("EVBENIA_STACKMOB_URL");
        // The variable is set only around the constructor and restored right after, so the request
        // must take the address there; "{0}" is a format placeholder.
        Environment.SetEnvironmentVariable("EVBENIA_STACKMOB_URL", "http://127.0.0.1:" + port + "/{0}");
        StackMobRequest request = new StackMobRequest("account", "castle");
        Environment.SetEnvironmentVariable("EVBENIA_STACKMOB_URL", setting);
        request.SetKeys("secret", "public");
        request.GetUser("user", "sir knight", 2);
        // Waits up to 5000 ms for the call to reach the listener.
        Assert.True(received.AsyncWaitHandle.WaitOne(5000));
        HttpListenerContext context = listener.EndGetContext(received);
        HttpListenerRequest sent = context.Request;
        // Answering and closing lets the request finish before the signature is checked.
        context.Response.Close();
        listener.Close();

        // OAuth 1.0: HMAC-SHA1 with the secret over the method, the address and every parameter sorted by name.
        Dictionary<string, string> oauth = Regex.Matches(sent.Headers["Authorization"], "(\\w+)=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));
        Assert.Equal("public", oauth["oauth_consumer_key"]);
        // The space in "sir knight" is removed in the path.
        Assert.Equal("/account/api/0/castle/user/sirknight", sent.Url.AbsolutePath);
        // The base string takes every OAuth field except the signature, plus _expand=2 from
        // GetUser's last argument, sorted ordinally and escaped.
        string parameters = string.Join("&", oauth.Where(p => p.Key != "oauth_signature").Append(new KeyValuePair<string, string>("_expand", "2"))
            .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
        string signed = "GET&" + Uri.EscapeDataString(sent.Url.GetLeftPart(UriPartial.Path)) + "&" + Uri.EscapeDataString(parameters);
        // The key is the secret followed by "&" with nothing after it.
        Assert.Equal(Convert.ToBase64String(HMACSHA1.HashData(Encoding.UTF8.GetBytes("secret&"), Encoding.UTF8.GetBytes(signed))), oauth["oauth_signature"]);
    }

    [Fact]
    public void TrackedEventReachesMixPanelWithTheTieredProperties()
    {
        GameHarness.Boot();
        BaDataPlayer.Start("Guest");
        BaDataPlayer.Gold = 750;
        BaDataPlayer.Level = 4;
        BaDataPlayer.Stop();
        LgParamsArray tracking = BaPersistentFsm.onlyInstance.EventTrackingParams;
        // The counters are set only around the call and then restored, so the tiers reflect 23
        // plays and 25000 gold earned at the moment of tracking.
        int playCount = tracking.GetParamInt("PlayCount", 0), goldEarned = tracking.GetParamInt("GoldEarned", 0);
        tracking.SetParamInt("PlayCount", 23);
        tracking.SetParamInt("GoldEarned", 25000);
        BaPersistentFsm.TrackGameEvent("TieredPropertiesTest", new Dictionary<string, object> { { "Type", "Stone Pile" } });
        tracking.SetParamInt("PlayCount", playCount);
        tracking.SetParamInt("GoldEarned", goldEarned);

        string tracked = null;
        // Matches the quoted event name, so an event whose name merely contains it doesn't count.
        Assert.True(Await(() => (tracked = GameHarness.Server.Events.FirstOrDefault(e => e.Contains("\"TieredPropertiesTest\""))) != null));
        JsonNode properties = JsonNode.Parse(tracked)["properties"];
        Assert.Equal("YOUR_MIXPANEL_APP_ID", (string)properties["token"]);
        Assert.Equal("tier3", (string)properties["BaTieredGold"]);
        Assert.Equal(4, (int)properties["BaLevel"]);
        Assert.Equal(23, (int)properties["BaPlayCount"]);
        Assert.Equal("tier2", (string)properties["BaTieredPlayCount"]);
        Assert.Equal("tier8", (string)properties["BaGoldEarned"]);
        Assert.Equal("Stone Pile", (string)properties["Type"]);
    }

    /// <summary>
    /// Loads the title scene again as GameHarness.Boot opens it, its loader held back.
    /// </summary>
    static void ReloadTitle()
    {
        LgCore.LoadLevel("TitleScreen");
        GameObject.Find("TitleScreen").GetComponent<BaLgCoreLoader>().enabled = false;
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free port; the probe is stopped so that port can be
        // used.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the server time to answer; false after about five seconds.
    /// </summary>
    static bool Await(Func<bool> condition)
    {
        // 2500 frames with at least 2 ms each, about five seconds in all.
        return GameHarness.RunUntil(() => { Thread.Sleep(2); return condition(); }, 2500);
    }
}
