// Stand-in for Unity's UnityEngine.Application: platform facts set by the host, and level loading. There are no scene
// files: a load destroys what DontDestroyOnLoad did not keep and names the level; the host adds the level's objects
// when EngineHost.LevelLoaded is raised.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Additive loads waiting for the end of the frame.</summary>
        internal static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static bool isLoadingLevel
        {
            get { return pendingLoads.Count > 0; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        /// <summary>Unity can tell only on some devices; here it cannot.</summary>
        public static bool genuineCheckAvailable
        {
            get { return false; }
        }

        public static bool genuine
        {
            get { return true; }
        }

        /// <summary>Done at once: every root object not kept by DontDestroyOnLoad is destroyed.</summary>
        public static void LoadLevel(string name)
        {
            foreach (Object o in Object.live.ToArray())
            {
                GameObject go = o as GameObject;
                if (go != null && !go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    go.DestroyNow();
                }
            }
            loadedLevelName = name;
            EngineHost.RaiseLevelLoaded(name, false);
        }

        /// <summary>There is no list of built scenes, so no level can be found by number.</summary>
        public static void LoadLevel(int index)
        {
            Debug.LogError("Level " + index + " cannot be loaded: levels are known by name only");
        }

        /// <summary>Finishes at the end of the frame: nothing is destroyed and loadedLevelName stays.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation load = new AsyncOperation();
            pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, load));
            return load;
        }
    }
}
