// Not a Unity API: what a host program (examples/GameHost, the tests) calls to play Unity's part for the stand-in:
// it runs frames, sets the screen, platform, input (mouse, touches, typed text) and the PlayerPrefs folder, and
// tells of level loads.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Seconds per frame.</summary>
        public static float FrameDeltaTime = 1f / 30f;

        /// <summary>(levelName, additive), raised when a load completes.</summary>
        public static event Action<string, bool> LevelLoaded;

        /// <summary>One frame in Unity's order: Start where due, FixedUpdate (each followed by the trigger pass) as many
        /// times as fixed steps fit, Update, the Start coroutines, LateUpdate, OnGUI; then the destroys of the frame
        /// and the completion of additive loads. Only enabled scripts on active objects take part.</summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameDeltaTime;
            Time.time += FrameDeltaTime;
            Time.realtimeSinceStartup += FrameDeltaTime;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.running && !b.started)
                {
                    b.started = true;
                    b.coroutine = b.Send("Start") as IEnumerator;
                    if (b.coroutine != null)
                    {
                        b.StepCoroutine();
                    }
                }
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics.SendTriggers();
            }
            Time.deltaTime = FrameDeltaTime;
            Send("Update");
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.coroutine != null && !b.destroyed && b.gameObject.activeInHierarchy && Time.frameCount >= b.resumeFrame && Time.time >= b.resumeAt)
                {
                    b.StepCoroutine();
                }
            }
            Send("LateUpdate");
            Send("OnGUI");
            while (Object.pendingDestroy.Count > 0)
            {
                Object[] doomed = Object.pendingDestroy.ToArray();
                Object.pendingDestroy.Clear();
                foreach (Object o in doomed)
                {
                    o.DestroyNow();
                }
            }
            Input.inputString = "";
            foreach (KeyValuePair<string, AsyncOperation> load in Application.pendingLoads.ToArray())
            {
                Application.pendingLoads.Remove(load);
                load.Value.isDone = true;
                RaiseLevelLoaded(load.Key, true);
            }
        }

        /// <summary>A snapshot, so scripts made or destroyed during a pass do not disturb it.</summary>
        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (Object o in Object.live)
            {
                if (o is MonoBehaviour)
                {
                    found.Add((MonoBehaviour)o);
                }
            }
            return found;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.running && b.started)
                {
                    b.Send(message);
                }
            }
        }

        internal static void RaiseLevelLoaded(string levelName, bool additive)
        {
            if (LevelLoaded != null)
            {
                LevelLoaded(levelName, additive);
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform platform, bool isEditor)
        {
            Application.platform = platform;
            Application.isEditor = isEditor;
        }

        /// <summary>Loads the prefs file found there; Save writes it back.</summary>
        public static void SetPlayerPrefsFolder(string folder)
        {
            PlayerPrefs.Load(folder);
        }

        /// <summary>Pixels, y up, as Input.mousePosition.</summary>
        public static void SetMouse(Vector3 position, bool leftButton, bool rightButton)
        {
            Input.mousePosition = position;
            Input.mouseButtons[0] = leftButton;
            Input.mouseButtons[1] = rightButton;
        }

        /// <summary>The characters typed before the next frame (Input.inputString); cleared when that frame ends.</summary>
        public static void SetInputString(string text)
        {
            Input.inputString = text;
        }

        /// <summary>As Unity simulates the mouse with touches by default, the first touch is also the left mouse
        /// button and its position; the position stays where the finger was lifted.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            Touch[] touches = new Touch[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                touches[i].position = positions[i];
            }
            Input.touches = touches;
            if (positions.Length > 0)
            {
                Input.mousePosition = new Vector3(positions[0].x, positions[0].y, 0);
            }
            Input.mouseButtons[0] = positions.Length > 0;
        }

        /// <summary>OnApplicationPause(paused) to every live script on a GameObject.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.destroyed && b.gameObject != null)
                {
                    b.Send("OnApplicationPause", paused);
                }
            }
        }

        /// <summary>OnApplicationQuit to every live script on a GameObject, then PlayerPrefs.Save.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.destroyed && b.gameObject != null)
                {
                    b.Send("OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        /// <summary>The host "opens" its first scene.</summary>
        public static void SetLoadedLevelName(string name)
        {
            Application.loadedLevelName = name;
        }

        /// <summary>A fresh engine: every object destroyed (no messages) and the registry, time, input, level name,
        /// pending loads, ignored layer pairs and prefs in memory cleared (the prefs folder too, until set again).</summary>
        public static void Reset()
        {
            foreach (Object o in Object.live.ToArray())
            {
                o.MarkDestroyed();
            }
            Object.pendingDestroy.Clear();
            Application.pendingLoads.Clear();
            Physics.ignoredLayers.Clear();
            Physics.touching.Clear();
            Application.loadedLevelName = "";
            Time.frameCount = 0;
            Time.deltaTime = Time.time = Time.fixedTime = Time.realtimeSinceStartup = 0f;
            SetMouse(Vector3.zero, false, false);
            SetTouches();
            Input.inputString = "";
            PlayerPrefs.Load(null);
        }
    }
}
