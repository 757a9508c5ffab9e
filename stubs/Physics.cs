// Stand-in for Unity's physics (not the real engine): axis-aligned box colliders, raycasts and trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract void GetWorldBox(out Vector3 min, out Vector3 max);

        // Box of the given local center and size, scaled by the lossy scale; rotation ignored.
        internal void WorldBox(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 h = new Vector3(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f, Math.Abs(size.z * s.z) / 2f);
            min = c - h;
            max = c + h;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        internal override void GetWorldBox(out Vector3 min, out Vector3 max) => WorldBox(center, size, out min, out max);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A sphere counts as its bounding cube here, and a CharacterController below as a box
        /// rather than a capsule, so rays and triggers register near corners where Unity's shapes
        /// would miss.
        /// </summary>
        internal override void GetWorldBox(out Vector3 min, out Vector3 max) => WorldBox(center, new Vector3(2 * radius, 2 * radius, 2 * radius), out min, out max);
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override void GetWorldBox(out Vector3 min, out Vector3 max) => WorldBox(center, new Vector3(2 * radius, height, 2 * radius), out min, out max);
    }

    /// <summary>
    /// Only used to find trigger pairs and the owners that get messages: velocity and useGravity
    /// are stored but nothing ever moves the body, whereas Unity's physics step applies them.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<Pair> overlapping = new HashSet<Pair>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            if (len < 1e-6f) return false;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x / len, direction.y / len, direction.z / len };
            float best = float.PositiveInfinity;
            foreach (Collider c in ActiveColliders())
            {
                // Trigger colliders are always skipped here, while Unity's raycasts hit triggers
                // by default unless Physics.queriesHitTriggers is off.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.GetWorldBox(out Vector3 bmin, out Vector3 bmax);
                float[] lo = { bmin.x, bmin.y, bmin.z }, hi = { bmax.x, bmax.y, bmax.z };
                float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
                int axis = -1;
                bool miss = false, inside = true;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (o[i] <= lo[i] || o[i] >= hi[i]) inside = false;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) miss = true;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tNear) { tNear = t1; axis = i; }
                    if (t2 < tFar) tFar = t2;
                    if (tNear > tFar) miss = true;
                }
                if (miss || inside || axis < 0 || tNear < 0 || tNear > maxDistance || tNear >= best) continue;
                best = tNear = Math.Max(tNear, 0f);
                float[] n = new float[3];
                n[axis] = d[axis] > 0 ? -1f : 1f;
                hit = new RaycastHit
                {
                    point = new Vector3(o[0] + d[0] * tNear, o[1] + d[1] * tNear, o[2] + d[2] * tNear),
                    normal = new Vector3(n[0], n[1], n[2]),
                    distance = tNear,
                    collider = c
                };
            }
            return hit.collider != null;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.GetWorldBox(out Vector3 amin, out Vector3 amax);
            b.GetWorldBox(out Vector3 bmin, out Vector3 bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        internal static void SimulateTriggers()
        {
            List<Collider> cols = ActiveColliders();
            Rigidbody[] bodies = new Rigidbody[cols.Count];
            for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].attachedRigidbody;
            HashSet<Pair> now = new HashSet<Pair>();
            List<Pair> enter = new List<Pair>(), stay = new List<Pair>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)) continue;
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    if (ignored[a.gameObject.layer & 31, b.gameObject.layer & 31] || !Overlap(a, b)) continue;
                    Pair p = new Pair(a, b);
                    now.Add(p);
                    (overlapping.Contains(p) ? stay : enter).Add(p);
                }
            List<Pair> exit = new List<Pair>();
            foreach (Pair p in overlapping) if (!now.Contains(p)) exit.Add(p);
            overlapping = now;
            foreach (Pair p in exit) SendBoth(p, "OnTriggerExit");
            foreach (Pair p in enter) SendBoth(p, "OnTriggerEnter");
            foreach (Pair p in stay) SendBoth(p, "OnTriggerStay");
        }

        internal static void ResetState() => overlapping.Clear();

        static void SendBoth(Pair p, string message)
        {
            Send(p.A, p.B, message);
            Send(p.B, p.A, message);
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            GameObject owner = rb != null ? rb.gameObject : null;
            go.SendMessage(message, other);
            if (owner != null && !ReferenceEquals(owner, go)) owner.SendMessage(message, other);
        }

        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider A, B;
            public Pair(Collider a, Collider b) { A = a; B = b; }
            public bool Equals(Pair o) => (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            public override bool Equals(object obj) => obj is Pair o && Equals(o);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
        }
    }
}
