// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of game scripts. As Unity does, the engine calls the
// script's message methods (Awake, Start, Update, ...) by name, private ones too; EngineHost.RunFrame drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;
        /// <summary>An IEnumerator Start() running as a coroutine, with the time and frame it may go on.</summary>
        internal IEnumerator coroutine;
        internal float resumeAt;
        internal int resumeFrame;

        /// <summary>Calls the message method if the script declares one; an exception in it is logged, as in Unity.</summary>
        internal object Send(string message, params object[] args)
        {
            MethodInfo method = FindMessage(GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            MethodInfo found;
            if (!messages.TryGetValue((type, message), out found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == argCount)
                        {
                            found = m;
                        }
                    }
                }
                messages[(type, message)] = found;
            }
            return found;
        }

        /// <summary>The object became active (or the script was added to an active one): Awake once, then OnEnable.</summary>
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy)
            {
                Send("OnEnable");
            }
        }

        internal override void EnabledChanged()
        {
            if (gameObject != null && awoken && !destroyed && gameObject.activeInHierarchy)
            {
                Send(enabled ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>True while the engine gives this script its per-frame messages.</summary>
        internal bool running
        {
            get { return !destroyed && awoken && enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>Runs the Start coroutine up to its next yield; WaitForSeconds holds it until that time.</summary>
        internal void StepCoroutine()
        {
            try
            {
                if (coroutine.MoveNext())
                {
                    WaitForSeconds wait = coroutine.Current as WaitForSeconds;
                    resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
                    resumeFrame = Time.frameCount + 1;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            coroutine = null;
        }

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.awoken = false;
            copy.started = false;
            copy.coroutine = null;
            return copy;
        }
    }
}
