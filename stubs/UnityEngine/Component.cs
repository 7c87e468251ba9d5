// Stand-in for Unity's UnityEngine.Component: something attached to a GameObject, with the shortcuts the game uses.
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Renderer renderer
        {
            get { return gameObject.GetComponent<Renderer>(); }
        }

        public ParticleEmitter particleEmitter
        {
            get { return gameObject.GetComponent<ParticleEmitter>(); }
        }

        /// <summary>A component shares the name of its GameObject.</summary>
        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set
            {
                if (gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>The field-by-field copy Instantiate puts on the copied GameObject. As Unity's serialized copy does,
        /// it gives the copy its own GUIContent, so a copied element's label is not the original's.</summary>
        internal virtual Component Copy(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            for (System.Type t = GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    GUIContent content = f.GetValue(c) as GUIContent;
                    if (content != null)
                    {
                        f.SetValue(c, new GUIContent(content.text) { image = content.image });
                    }
                }
            }
            live.Add(c);
            return c;
        }

        /// <summary>Destroy of the component alone: it leaves its GameObject (a Transform cannot be destroyed).</summary>
        internal override void DestroyNow()
        {
            if (destroyed || this is Transform)
            {
                return;
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null && mb.awoken && mb.enabled && gameObject.activeInHierarchy)
            {
                mb.Send("OnDisable");
            }
            gameObject.components.Remove(this);
            MarkDestroyed();
        }
    }
}
