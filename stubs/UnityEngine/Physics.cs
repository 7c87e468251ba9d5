// Stand-in for Unity's UnityEngine.Physics: nothing is simulated. Only triggers work: after each FixedUpdate, enabled
// BoxColliders on active objects, one of them a trigger and one with a Rigidbody (on it or a parent), whose world
// boxes start to overlap send OnTriggerEnter(other) to the scripts of both objects, unless their layers are ignored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        /// <summary>Pairs that overlapped at the last pass: they get no second OnTriggerEnter until they part.</summary>
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        internal static void SendTriggers()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (BoxCollider box in (BoxCollider[])Object.Find(typeof(BoxCollider)))
            {
                if (box.enabled)
                {
                    boxes.Add(box);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (HasBody(a) || HasBody(b))
                        && !ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb))) && Overlap(a, b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            Send(a, b);
                            Send(b, a);
                        }
                    }
                }
            }
            touching = now;
        }

        static bool HasBody(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent<Rigidbody>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Compares the world-axis boxes that hold each (turned) box.</summary>
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 ca, ea, cb, eb;
            WorldBox(a, out ca, out ea);
            WorldBox(b, out cb, out eb);
            return Math.Abs(ca.x - cb.x) <= ea.x + eb.x && Math.Abs(ca.y - cb.y) <= ea.y + eb.y && Math.Abs(ca.z - cb.z) <= ea.z + eb.z;
        }

        static void WorldBox(BoxCollider box, out Vector3 center, out Vector3 extents)
        {
            Transform t = box.transform;
            center = t.TransformPoint(box.center);
            Vector3 s = t.LossyScale();
            Quaternion r = t.rotation;
            Vector3 ax = Quaternion.Rotate(r, new Vector3(box.size.x * s.x / 2f, 0f, 0f));
            Vector3 ay = Quaternion.Rotate(r, new Vector3(0f, box.size.y * s.y / 2f, 0f));
            Vector3 az = Quaternion.Rotate(r, new Vector3(0f, 0f, box.size.z * s.z / 2f));
            extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }

        /// <summary>As in Unity, disabled scripts get trigger messages too.</summary>
        static void Send(Collider to, Collider other)
        {
            foreach (Component c in to.gameObject.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed)
                {
                    mb.Send("OnTriggerEnter", other);
                }
            }
        }
    }
}
