// Stand-in for the Unity engine (not Unity's code): plain 2D physics. Bodies that are not
// kinematic fall and move; colliders are taken axis-aligned in world space; a new overlap sends
// OnTriggerEnter2D or OnCollisionEnter2D; nothing bounces. Renderers that leave the camera's view
// get OnBecameInvisible.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force;
    }

    public struct JointAngleLimits2D
    {
        public float min, max;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Rigidbody2D attachedRigidbody
        {
            get {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Dynamic(Rigidbody2D rb) => rb != null && !rb.isKinematic;

        internal static void Simulate(float dt)
        {
            var all = Engine.All().Where(g => g.activeInHierarchy).ToList();
            foreach (var rb in all.Select(g => g.GetComponent<Rigidbody2D>()).Where(Dynamic).ToList()) {
                Vector2 a = gravity;
                var cf = rb.GetComponent<ConstantForce2D>();
                if (cf != null && cf.enabled) a += cf.force / rb.mass;
                rb.velocity += a * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            var colliders = all.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled)
                               .Select(c => (c, rb: c.attachedRigidbody)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enter = new List<(Collider2D, Rigidbody2D, Collider2D, Rigidbody2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    var (a, ra) = colliders[i];
                    var (b, rb) = colliders[j];
                    if (ra == rb || !(Dynamic(ra) || Dynamic(rb)) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) enter.Add((a, ra, b, rb));
                }
            touching = now;
            foreach (var (a, ra, b, rb) in enter) {
                bool trigger = a.isTrigger || b.isTrigger;
                Tell(a, ra, trigger ? b : (object)new Collision2D { collider = b }, trigger);
                Tell(b, rb, trigger ? a : (object)new Collision2D { collider = a }, trigger);
            }

            Camera cam = Camera.main;
            foreach (var r in all.SelectMany(g => g.components.OfType<Renderer>()).ToList()) {
                // Visibility is judged by the transform's position against the main camera only,
                // so a renderer counts as gone once its centre leaves the view. Unity judges by
                // the renderer's bounds against every camera.
                Vector3 v = cam == null ? Vector3.zero : cam.WorldToViewportPoint(r.transform.position);
                bool visible = cam != null && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
                if (r.wasVisible && !visible && r.enabled) Engine.Send(r.gameObject, "OnBecameInvisible");
                r.wasVisible = visible;
            }
        }

        static void Tell(Collider2D self, Rigidbody2D body, object other, bool trigger)
        {
            if (self.destroyed) return;
            string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            Engine.Send(self.gameObject, message, other);
            if (body != null && body.gameObject != self.gameObject) Engine.Send(body.gameObject, message, other);
        }

        static (Vector2 centre, Vector2 half, float radius) Shape(Collider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            Vector2 centre = c.transform.TransformPoint(c.offset);
            if (c is CircleCollider2D cc) return (centre, Vector2.zero, cc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
            Vector2 size = ((BoxCollider2D)c).size;
            return (centre, new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2), 0);
        }

        /// <summary>A box is its half sizes around the centre; a circle its radius.</summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            var (ca, ha, radiusA) = Shape(a);
            var (cb, hb, radiusB) = Shape(b);
            float dx = Math.Max(0, Math.Abs(ca.x - cb.x) - ha.x - hb.x), dy = Math.Max(0, Math.Abs(ca.y - cb.y) - ha.y - hb.y);
            float r = radiusA + radiusB;
            return r > 0 ? dx * dx + dy * dy < r * r : Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }
    }
}
