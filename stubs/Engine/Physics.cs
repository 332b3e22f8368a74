// Stand-in for UnityEngine physics: Ray, RaycastHit, Bounds, Physics queries against box colliders, Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        internal Collider col;
        internal Vector3 pt;
        internal float dist;
        public Collider collider => col;
        public Vector3 point => pt;
        /// <summary>
        /// This is always the collider's own transform in this stub, unlike Unity, which gives the
        /// attached Rigidbody's transform when there is one.
        /// </summary>
        public Transform transform => col != null ? col.transform : null;
    }

    public struct Bounds
    {
        Vector3 center, extents;
        internal Bounds(Vector3 center, Vector3 extents) { this.center = center; this.extents = extents; }
        public bool Contains(Vector3 p)
        {
            Vector3 d = p - center;
            return Math.Abs(d.x) <= extents.x && Math.Abs(d.y) <= extents.y && Math.Abs(d.z) <= extents.z;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public static class Physics
    {
        // Enabled colliders of active objects whose layer is in the mask.
        internal static List<Collider> Colliders(int mask)
        {
            var list = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
                if (o is Collider c && c.enabled && (mask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            return list;
        }

        // Line o + t*d against the oriented box (centre c, half extents h, rotation r): entry/exit t.
        // With eps > 0 a line running along a face counts as outside.
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 c, Vector3 h, Quaternion r, float eps, out float tmin, out float tmax)
        {
            Quaternion inv = Quaternion.Inverse(r);
            Vector3 lo = inv * (o - c), ld = inv * d;
            tmin = float.NegativeInfinity; tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = lo[i], di = ld[i], hi = h[i];
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < -hi + eps || oi > hi - eps) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            return true;
        }

        // Nearest point of an oriented box to p.
        static Vector3 Closest(Vector3 p, Vector3 c, Vector3 h, Quaternion r)
        {
            Vector3 l = Quaternion.Inverse(r) * (p - c);
            for (int i = 0; i < 3; i++) l[i] = Math.Clamp(l[i], -h[i], h[i]);
            return c + r * l;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            // Each collider is tested as the oriented box from Box (its slab test), in this stub,
            // unlike Unity, which tests the collider's true shape, such as a sphere or mesh.
            foreach (Collider c in Colliders(mask))
            {
                // As in Unity, a ray that starts inside a collider does not hit it.
                c.Box(out Vector3 bc, out Vector3 bh, out Quaternion br);
                if (Slab(origin, d, bc, bh, br, 0, out float t0, out _) && t0 >= 0 && t0 <= maxDistance)
                    hits.Add(new RaycastHit { col = c, pt = origin + d * t0, dist = t0 });
            }
            hits.Sort((a, b) => a.dist.CompareTo(b.dist));
            return hits;
        }

        /// As in the engine, a miss only clears hitInfo's collider: its point keeps the value it held.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            var hits = Cast(ray.origin, ray.direction, distance, layerMask);
            System.Runtime.CompilerServices.Unsafe.SkipInit(out hitInfo);
            if (hits.Count > 0) hitInfo = hits[0];
            else hitInfo.col = null;
            return hits.Count > 0;
        }

        /// <summary>
        /// Hits come sorted nearest first in this stub, unlike Unity, whose RaycastAll returns hits
        /// in no guaranteed order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask = ~0) =>
            Cast(ray.origin, ray.direction, distance, layerMask).ToArray();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask = ~0) =>
            Cast(origin, direction, distance, layerMask).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask))
            {
                c.Box(out Vector3 bc, out Vector3 bh, out Quaternion br);
                if ((Closest(position, bc, bh, br) - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }
    }
}
