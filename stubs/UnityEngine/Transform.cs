// Stand-in for Unity's UnityEngine.Transform: place, turn and size of a GameObject in its parent's space, and the
// parent/child tree. World values are worked out through the parents, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.Identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>Re-parenting keeps the world position, rotation and scale, as in Unity.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = LossyScale();
                SetParent(value);
                position = p;
                rotation = r;
                Vector3 ps = parentTransform != null ? parentTransform.LossyScale() : new Vector3(1f, 1f, 1f);
                localScale = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = parentTransform.position;
                Vector3 d = Quaternion.Rotate(Quaternion.Inverse(parentTransform.rotation), new Vector3(value.x - p.x, value.y - p.y, value.z - p.z));
                Vector3 s = parentTransform.LossyScale();
                localPosition = new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : Quaternion.Multiply(parentTransform.rotation, localRotation); }
            set { localRotation = parentTransform == null ? value : Quaternion.Multiply(Quaternion.Inverse(parentTransform.rotation), value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException, where Unity
            // throws its own out-of-bounds exception.
            return children[index];
        }

        /// <summary>The child of that name ("a/b" goes down a path), or null.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>Moves along the object's own axes (turned by its rotation).</summary>
        public void Translate(float x, float y, float z)
        {
            Vector3 d = Quaternion.Rotate(rotation, new Vector3(x, y, z));
            Translate(d, Space.World);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo != Space.World)
            {
                translation = Quaternion.Rotate(rotation, translation);
            }
            Vector3 p = position;
            position = new Vector3(p.x + translation.x, p.y + translation.y, p.z + translation.z);
        }

        /// <summary>
        /// Public in Unity; internal here, so game code cannot call it.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = LossyScale();
            Vector3 d = Quaternion.Rotate(rotation, new Vector3(local.x * s.x, local.y * s.y, local.z * s.z));
            Vector3 p = position;
            return new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
        }

        /// <summary>
        /// Unity exposes this as the public lossyScale property.
        /// </summary>
        internal Vector3 LossyScale()
        {
            Vector3 s = localScale;
            if (parentTransform == null)
            {
                return s;
            }
            Vector3 ps = parentTransform.LossyScale();
            return new Vector3(s.x * ps.x, s.y * ps.y, s.z * ps.z);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>Links into the tree without touching the local values.</summary>
        internal void SetParent(Transform newParent)
        {
            // Unlike Unity's public SetParent(parent), which keeps the world values by default,
            // this internal one leaves the local values unchanged.
            if (ReferenceEquals(newParent, parentTransform))
            {
                return;
            }
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        internal void CopyLocal(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }
    }
}
