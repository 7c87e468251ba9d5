// Stand-in for Unity's UnityEngine.GameObject: a named object in the live scene holding a Transform and components.
// Find, AddComponent, GetComponent*, SetActive and Instantiate work on the live set kept by Object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Set by DontDestroyOnLoad: Application.LoadLevel leaves this root and its children alive.</summary>
        internal bool keepOnLoad;
        internal bool activeSelf = true;
        Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        /// <summary>
        /// Any int is kept in this stub, unlike Unity, which rejects a layer outside 0 to 31 and
        /// logs an error.
        /// </summary>
        public int layer { get; set; }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }

        /// <summary>
        /// The property can only be set in this stub, unlike Unity's obsolete GameObject.active,
        /// which can also be read.
        /// </summary>
        public bool active
        {
            set { SetActive(value); }
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>The first active object of that name, as Unity's Find (inactive objects are not found).</summary>
        public static GameObject Find(string name)
        {
            foreach (Object o in live)
            {
                GameObject go = o as GameObject;
                // The whole name is compared, so a path such as "Parent/Child" finds nothing in
                // this stub, unlike Unity, whose Find walks the hierarchy when the name contains a
                // '/'.
                if (go != null && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                ActivationChanged(value);
            }
        }

        /// <summary>Awake (once), OnEnable or OnDisable to the behaviours of this object and of its active children.</summary>
        internal void ActivationChanged(bool nowActive)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                if (nowActive)
                {
                    mb.Activate();
                }
                else if (mb.awoken && mb.enabled)
                {
                    mb.Send("OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.ActivationChanged(nowActive);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component class of that simple name, looked up in every loaded assembly and, failing
        /// that, in the assemblies they reference (a plugin assembly may not be loaded yet).</summary>
        public Component AddComponent(string className)
        {
            Type type = FindComponentType(className);
            if (type == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                    {
                        try
                        {
                            Assembly.Load(reference);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                type = FindComponentType(className);
            }
            if (type == null)
            {
                Debug.LogError("AddComponent: no component class named " + className);
                return null;
            }
            return AddComponent(type);
        }

        static Type FindComponentType(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null && type.Name == className && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>Makes the component; a MonoBehaviour on an active object gets Awake then OnEnable at once.</summary>
        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == type && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Components of the type on this object and its active descendants, depth first. As in the Unity the
        /// game was written against, the object asked is searched even while it is inactive (a pooled prototype).</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)c);
                }
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Collect(found);
                }
            }
        }

        /// <summary>Instantiate: copies the tree at the same world place, points references inside the tree at the
        /// copies, then wakes the copies.</summary>
        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(map);
            copy.name = name + "(Clone)";
            copy.transform.localPosition = transform.position;
            copy.transform.localRotation = transform.rotation;
            foreach (Object o in map.Values)
            {
                if (o is Component && !(o is Transform))
                {
                    for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            Object value = f.GetValue(o) as Object;
                            Object mapped;
                            if ((object)value != null && map.TryGetValue(value, out mapped))
                            {
                                f.SetValue(o, mapped);
                            }
                        }
                    }
                }
            }
            if (copy.activeSelf)
            {
                copy.ActivationChanged(true);
            }
            return copy;
        }

        GameObject CopyTree(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.layer = layer;
            copy.activeSelf = activeSelf;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyLocal(transform);
            foreach (Component c in components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component cc = c.Copy(copy);
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>Destroy at the end of the frame: OnDisable to what was running, then the whole tree goes.</summary>
        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            // Scripts in the tree get OnDisable here but no OnDestroy in this stub, unlike Unity,
            // which also sends OnDestroy to the destroyed scripts.
            if (activeInHierarchy)
            {
                ActivationChanged(false);
            }
            transform.SetParent(null);
            DestroyTree();
        }

        void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in components)
            {
                c.MarkDestroyed();
            }
            MarkDestroyed();
        }
    }
}
