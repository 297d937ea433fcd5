// Stand-in for the Unity engine (UnityEngine): physics, not rebuilt. Colliders are boxes by their bounds; each frame
// overlapping colliders, one of them a trigger, get OnTriggerEnter/OnTriggerExit; Raycast hits the nearest collider;
// a Rigidbody keeps its velocity (AddForce changes it) but the stand-in moves no body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 HalfSize => Vector3.zero;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal Vector3 Center => transform.TransformPoint(LocalCenter);
        internal Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Vector3.Scale(HalfSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size * 0.5f;
        internal override Vector3 LocalCenter => center;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Each axis of the half size is scaled separately, while Unity scales a SphereCollider's
        /// radius by the largest absolute axis of the lossy scale.
        /// </summary>
        internal override Vector3 HalfSize => Vector3.one * radius;
        internal override Vector3 LocalCenter => center;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Velocity changes at once here, rather than at the next physics step as in Unity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static bool queriesHitTriggers = true;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction q) =>
            Engine.builtins.OfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0
                && (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, q);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Query(layerMask, q))
            {
                Vector3 min = c.Center - c.Extents, max = c.Center + c.Extents;
                // Because tMin starts at 0, an origin inside a box counts as a hit at distance 0,
                // whereas Unity's Raycast ignores colliders that contain the origin.
                float tMin = 0, tMax = best;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f) { miss = origin[i] < min[i] || origin[i] > max[i]; continue; }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (miss || tMin > best) continue;
                best = tMin;
                hitInfo = new RaycastHit { point = origin + d * tMin, distance = tMin, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            foreach (Collider c in Query(layerMask, q))
            {
                Vector3 closest = c.Center, min = c.Center - c.Extents, max = c.Center + c.Extents;
                for (int i = 0; i < 3; i++) closest[i] = Mathf.Clamp(position[i], min[i], max[i]);
                if ((closest - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.Center - b.Center, e = a.Extents + b.Extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        /// <summary>One frame of trigger detection (called by the player loop).</summary>
        internal static void Step()
        {
            List<Collider> live = Engine.builtins.OfType<Collider>().Where(c => c.Live).ToList();
            touching.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // No Rigidbody is required here, while Unity sends trigger messages only when
                    // at least one of the two colliders has a Rigidbody attached.
                    if (!a.isTrigger && !b.isTrigger || !Overlap(a, b)) continue;
                    Rigidbody body = a.attachedRigidbody;
                    if (body != null && body == b.attachedRigidbody) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToList())
            {
                touching.Add(pair);
                Engine.SendMessage(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                Engine.SendMessage(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
            {
                touching.Remove(pair);
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                Engine.SendMessage(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                Engine.SendMessage(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
            }
        }

        internal static void Reset() => touching.Clear();
    }
}
