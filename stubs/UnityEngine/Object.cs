// Stand-in for Unity's UnityEngine.Object: the base of every engine object. It keeps the registry of live objects,
// and a destroyed object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every object made and not yet destroyed, in creation order.</summary>
        internal static readonly List<Object> live = new List<Object>();
        /// <summary>Objects passed to Destroy, removed at the end of the frame.</summary>
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        internal bool destroyed;
        string objectName = "";

        public Object()
        {
            live.Add(this);
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
            {
                go.keepOnLoad = true;
            }
        }

        /// <summary>Copies a GameObject with its children and components (or the object a component sits on,
        /// returning the matching component); other objects are copied field by field.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject)
            {
                return ((GameObject)original).Clone();
            }
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject copy = c.gameObject.Clone();
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            Object clone = (Object)original.MemberwiseClone();
            clone.name = original.name + "(Clone)";
            live.Add(clone);
            return clone;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Find(type);
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            return Find(type);
        }

        public static Object[] FindObjectsOfTypeIncludingAssets(Type type)
        {
            return Find(type);
        }

        /// <summary>Live objects of the type, in a real array of that type so that `as T[]` works. GameObjects and
        /// components count only while active; there are no asset files, so assets are the objects made at run time.</summary>
        internal static Object[] Find(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Object o in live)
            {
                if (!type.IsInstanceOfType(o) || o.destroyed)
                {
                    continue;
                }
                GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
                if (go != null ? go.activeInHierarchy : !(o is Component))
                {
                    found.Add(o);
                }
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

        /// <summary>Does what Destroy asked for; GameObject and Component add their own part.</summary>
        internal virtual void DestroyNow()
        {
            MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            live.Remove(this);
            destroyed = true;
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }
    }
}
