// Stand-in for UnityEngine colliders: Collider, BoxCollider, CharacterController (box-approximated moves, hits, triggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World box: centre, half extents, rotation.
        internal abstract void Box(out Vector3 c, out Vector3 h, out Quaternion r);

        public Bounds bounds
        {
            get
            {
                Box(out Vector3 c, out Vector3 h, out Quaternion r);
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++) e[j] += Math.Abs(Axis(r, i)[j]) * h[i];
                return new Bounds(c, e);
            }
        }

        internal static Vector3 Axis(Quaternion r, int i) => r * new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);

        // Half extents h of a box in rotation r, grown by an upright box of half extents add (conservative Minkowski sum).
        internal static Vector3 Grow(Vector3 h, Vector3 add, Quaternion r)
        {
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = Axis(r, i);
                h[i] += Math.Abs(a.x) * add.x + Math.Abs(a.y) * add.y + Math.Abs(a.z) * add.z;
            }
            return h;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override void Box(out Vector3 c, out Vector3 h, out Quaternion r)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            r = t.rotation;
            c = t.position + r * Vector3.Scale(center, s);
            Vector3 sz = Vector3.Scale(size, s);
            h = new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)) * 0.5f;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
    }

    // The capsule is taken as its upright bounding box.
    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; } = Vector3.zero;
        List<Collider> triggers = new List<Collider>();

        internal override void Box(out Vector3 c, out Vector3 h, out Quaternion r)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float rad = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            h = new Vector3(rad, Math.Max(height * Math.Abs(s.y) * 0.5f, rad), rad);
            c = t.position + t.rotation * Vector3.Scale(center, s);
            r = Quaternion.identity;
        }

        bool Mine(Collider col)
        {
            for (Transform p = col.transform; p != null; p = p.parent)
                if (p == transform) return true;
            return false;
        }

        // Moves by motion, stopping at the first solid collider the swept box would enter.
        public void Move(Vector3 motion)
        {
            // Unlike Unity's Move, which slides along what it touches, honours stepOffset and
            // slopeLimit and returns CollisionFlags, this stops dead at the first contact and
            // returns nothing.
            const float eps = 1e-4f;
            float len = motion.magnitude, best = len;
            Vector3 dir = len > 0 ? motion * (1f / len) : Vector3.zero;
            Box(out Vector3 c0, out Vector3 hc, out _);
            Collider hit = null;
            var all = Physics.Colliders(~0);
            if (len > 0)
                foreach (Collider col in all)
                {
                    if (col.isTrigger || Mine(col)) continue;
                    col.Box(out Vector3 c, out Vector3 h, out Quaternion r);
                    // Boxes the controller already overlaps at the start are ignored, so it can leave them.
                    if (Physics.Slab(c0, dir, c, Grow(h, hc, r), r, eps, out float t0, out float t1) && t0 >= -eps && t0 < best && t1 > eps)
                    { best = Math.Max(t0, 0); hit = col; }
                }
            transform.position = transform.position + dir * best;
            Box(out Vector3 c1, out _, out _);
            if (hit != null)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = hit }, SendMessageOptions.DontRequireReceiver);
            // Trigger enter and exit are found only when Move runs, so a trigger that moves onto a
            // still controller sends nothing, while Unity finds them in its physics step.
            UpdateTriggers(all, c1, hc);
        }

        void UpdateTriggers(List<Collider> all, Vector3 c1, Vector3 hc)
        {
            var now = new List<Collider>();
            foreach (Collider col in all)
            {
                if (!col.isTrigger || Mine(col)) continue;
                col.Box(out Vector3 c, out Vector3 h, out Quaternion r);
                Vector3 l = Quaternion.Inverse(r) * (c1 - c), e = Grow(h, hc, r);
                if (Math.Abs(l.x) < e.x && Math.Abs(l.y) < e.y && Math.Abs(l.z) < e.z) now.Add(col);
            }
            var before = triggers;
            triggers = now;
            foreach (Collider col in before)
                if (col != null && !now.Contains(col)) Tell(col, "OnTriggerExit");
            foreach (Collider col in now)
                if (!before.Contains(col)) Tell(col, "OnTriggerEnter");
        }

        void Tell(Collider other, string message)
        {
            gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            other.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
