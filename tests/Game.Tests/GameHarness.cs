// Starts the game once per test run through the program's own start (examples/GameHost, BaLgCoreLoader) against the
// stand-in server, and drives frames and input through the Unity stand-in.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using EvbeNia;
using iGUI;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class GameHarness
{
    public static StandInServer Server;
    public static string PlayerPrefsFolder;
    static bool booted;

    /// <summary>
    /// Opens the title scene as GameHost does, with its loader held back so that no scene FSM is made (the scene's
    /// objects are not in the repository), and runs frames until the persistent FSM is initialized.
    /// </summary>
    public static void Boot()
    {
        if (booted)
        {
            return;
        }
        booted = true;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string data = Path.Combine(AppContext.BaseDirectory, "data");
        Server = new StandInServer();
        Server.Start(port, Path.Combine(data, "storetree.json"), Path.Combine(data, "servermessage.json"));
        PlayerPrefsFolder = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(PlayerPrefsFolder);

        EngineHost.Reset();
        Program.Configure("http://127.0.0.1:" + port, PlayerPrefsFolder);
        EngineHost.SetLoadedLevelName("TitleScreen");
        Program.OpenScene("TitleScreen").enabled = false;
        RunUntil(() => LgCore.CorePersistentFsm.IsInitialized(), 900);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame();
        }
    }

    /// <summary>
    /// Runs frames until the condition holds; false when it still does not after maxFrames.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
            {
                return true;
            }
            EngineHost.RunFrame();
        }
        return condition();
    }

    /// <summary>
    /// Loads a scene through the game (LgCore.LoadLevel) and builds the "iGUI Root" that the scene's FSM binds to.
    /// GameHost's level handler adds the scene's loader, which makes the scene FSM on a later frame.
    /// </summary>
    public static iGUIRoot LoadScene(string scene)
    {
        LgCore.LoadLevel(scene);
        return new GameObject("iGUI Root").AddComponent<iGUIRoot>();
    }

    /// <summary>
    /// An element named as the FSM looks it up, under parent.
    /// </summary>
    public static T Add<T>(iGUIContainer parent, string name) where T : iGUIElement
    {
        T element = parent.addElement<T>(0, name);
        parent.refreshRect();
        return element;
    }

    /// <summary>
    /// The point at a fraction (fx, fy) of the element's rect (its middle by default), in screen pixels, y up.
    /// </summary>
    public static Vector3 PointOn(iGUIElement element, float fx = 0.5f, float fy = 0.5f)
    {
        Rect r = element.getAbsoluteRect();
        return new Vector3(r.x + r.width * fx, Screen.height - (r.y + r.height * fy), 0);
    }

    /// <summary>
    /// Presses and releases the left mouse button at PointOn(element, fx, fy), a frame each.
    /// </summary>
    public static void Click(iGUIElement element, float fx = 0.5f, float fy = 0.5f)
    {
        Vector3 at = PointOn(element, fx, fy);
        EngineHost.SetMouse(at, true, false);
        EngineHost.RunFrame();
        EngineHost.SetMouse(at, false, false);
        EngineHost.RunFrame();
    }

    /// <summary>
    /// Touches the screen with one finger and lifts it, a frame each.
    /// </summary>
    public static void Tap(Vector2 at)
    {
        EngineHost.SetTouches(at);
        EngineHost.RunFrame();
        EngineHost.SetTouches();
        EngineHost.RunFrame();
    }
}

/// <summary>
/// The base of every test class: before each test the game is started (once) and given a fresh title scene, so
/// that nothing an earlier test left running (scene FSMs, loaders, roots, input, screen size) acts in this one.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        GameHarness.Boot();
        EngineHost.SetScreen(1280, 800);
        EngineHost.SetMouse(Vector3.zero, false, false);
        EngineHost.SetTouches();
        LgCore.LoadLevel("TitleScreen");
        GameObject.Find("TitleScreen").GetComponent<BaLgCoreLoader>().enabled = false;
        GameHarness.Frames(1);
    }
}

