// The game's start: plays Unity's part and no more. It sets what Unity would (platform, screen, the PlayerPrefs folder,
// the settings that point outside addresses at the stand-in server), "loads" a scene by creating the one scene object
// the repository's code knows, and runs frames at a fixed step through the Unity stand-in.
//
//   dotnet run --project examples/GameHost -- [scene] [frames] [server]
//   scene: TitleScreen (default), StoreScreen, QuestScreen, DebugMenu, Level, ...; frames: default 300 (10 s at 30 fps);
//   server: base address of the stand-in server (stubs/Servers), default http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Scenes whose state machine does not follow BaLgCoreLoader's naming rule ("Ba" + scene + "Fsm").
    /// </summary>
    static readonly Dictionary<string, string> SceneFsmNames = new Dictionary<string, string>
    {
        { "TitleScreen", "BaMainMenuFsm" },
        { "DebugMenu", "BaDebugScreenFsm" },
        { "Level", "BaMainGameFsm" },
    };

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "TitleScreen";
        int frames = args.Length > 1 ? int.Parse(args[1]) : 300;
        string server = args.Length > 2 ? args[2] : "http://127.0.0.1:5080";

        Configure(server, Path.Combine(AppContext.BaseDirectory, "PlayerPrefs"));
        EngineHost.SetLoadedLevelName(scene);
        OpenScene(scene);
        for (int i = 0; i < frames; i++)
        {
            EngineHost.RunFrame();
        }
        EngineHost.Quit();
        return 0;
    }

    /// <summary>
    /// Sets what Unity would before the first scene: the platform this build targets (Android: CreateParams chooses
    /// the Google billing and distribution portals), the screen, the PlayerPrefs folder, the settings that point every
    /// outside address at the stand-in server, and the scene loading that the game's own level loads go through.
    /// </summary>
    public static void Configure(string server, string playerPrefsFolder)
    {
        server = server.TrimEnd('/');
        EngineHost.SetPlatform(RuntimePlatform.Android, false);
        EngineHost.SetScreen(1280, 800);
        EngineHost.SetPlayerPrefsFolder(playerPrefsFolder);
        Environment.SetEnvironmentVariable("EVBENIA_LANDEVO_API_URL", server + "/PublicServices/GamesPlatformApiRestV1.svc/");
        Environment.SetEnvironmentVariable("EVBENIA_MIXPANEL_URL", server + "/track/");
        Environment.SetEnvironmentVariable("EVBENIA_SERVER_MESSAGE_URL", server + "/message/");
        Environment.SetEnvironmentVariable("EVBENIA_STACKMOB_URL", server + "/stackmob/{0}");

        // A level the game loads itself brings its scene object, as Unity's scene file would. Additive scenes hold
        // assets, of which only the objects the persistent FSM finds by name are made; "Level", which the loading
        // screen adds, brings its loader.
        EngineHost.LevelLoaded += (name, additive) =>
        {
            if (!additive || name == "Level")
            {
                OpenScene(name);
            }
            else if (name == "player_icons_additive")
            {
                new GameObject("moPlayerIcons");
            }
            else if (name == "persistent_assets_additive")
            {
                // The click sound sits under PersistentAssets, which the persistent FSM keeps across scenes.
                new GameObject("ButtonClick").AddComponent<AudioSource>().transform.parent =
                    new GameObject("PersistentAssets").transform;
            }
        };
    }

    /// <summary>
    /// Creates the scene's one object that the repository's code knows: the core loader, or, on the loading screen,
    /// the loader MonoBehaviour that drives it.
    /// </summary>
    public static BaLgCoreLoader OpenScene(string scene)
    {
        Console.WriteLine("[GameHost] scene " + scene);
        GameObject sceneObject = new GameObject(scene);
        if (scene == "LoadingScreen")
        {
            sceneObject.AddComponent<BaSimpleLoaderMB>();
            return null;
        }
        BaLgCoreLoader loader = sceneObject.AddComponent<BaLgCoreLoader>();
        string fsmName;
        if (SceneFsmNames.TryGetValue(scene, out fsmName))
        {
            loader.SceneFsmName = fsmName;
        }
        return loader;
    }
}
