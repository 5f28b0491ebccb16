// Stand-in for Unity's 2D physics, plainly: bodies fall under gravity x gravityScale in world units;
// circle and box colliders (boxes unrotated); overlapping solid colliders are pushed apart, and each
// side gets OnCollisionEnter2D once per new contact; triggers get OnTriggerEnter2D, OnTriggerStay2D
// and OnTriggerExit2D. Colliders without a body are static.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public bool simulated = true;
        internal Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D Body => GetComponent<Rigidbody2D>();
        internal Vector2 Center => transform.position;
        internal float Scale => Math.Abs(transform.lossyScale.x);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Scale;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 WorldHalf => new Vector2(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y)) * 0.5f;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; }
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        private const float Gravity = -9.81f;

        // Contact pairs (solid or trigger) that touched in the last step.
        private static HashSet<(Collider2D, Collider2D)> sContacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => sContacts.Clear();

        internal static void Step(float deltaTime)
        {
            if (deltaTime <= 0f) return;
            var colliders = new List<Collider2D>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is Collider2D col && col.enabled && !col.m_Destroyed) colliders.Add(col);
                var body = go.GetComponent<Rigidbody2D>();
                if (body != null && body.simulated)
                {
                    body.velocity = body.velocity + new Vector2(0f, Gravity * body.gravityScale * deltaTime);
                    go.transform.position = go.transform.position + (Vector3)(body.velocity * deltaTime);
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody2D ba = Dynamic(a), bb = Dynamic(b);
                    if (ba == null && bb == null) continue;
                    if (!Overlap(a, b, out var normal, out float depth)) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    bool isNew = !sContacts.Contains(pair);
                    if (a.isTrigger || b.isTrigger)
                    {
                        string name = isNew ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        messages.Add(() => { a.gameObject.SendMessage(name, b); b.gameObject.SendMessage(name, a); });
                        continue;
                    }
                    Separate(a, ba, b, bb, normal, depth);
                    if (isNew)
                        messages.Add(() => { a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b)); b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a)); });
                }
            foreach (var (a, b) in sContacts)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a && b)
                    messages.Add(() => { a.gameObject.SendMessage("OnTriggerExit2D", b); b.gameObject.SendMessage("OnTriggerExit2D", a); });
            sContacts = now;
            foreach (var m in messages) m();
        }

        private static Rigidbody2D Dynamic(Collider2D c)
        {
            var body = c.Body;
            return body != null && body.simulated ? body : null;
        }

        // Solid colliders that merely touch after being pushed apart still count as in contact.
        private const float Skin = 0.002f;

        // normal points from a towards b.
        private static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = new Vector2(0f, 1f);
            depth = 0f;
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Overlap(b, a, out normal, out depth);
                normal = normal * -1f;
                return hit;
            }
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = cb.Center - ca.Center;
                float dist = d.magnitude, sum = ca.WorldRadius + cb.WorldRadius;
                if (dist >= sum + Skin) return false;
                normal = dist > 1e-6f ? d / dist : new Vector2(0f, 1f);
                depth = sum - dist;
                return true;
            }
            if (a is CircleCollider2D c && b is BoxCollider2D box)
            {
                Vector2 center = box.Center, half = box.WorldHalf, p = c.Center;
                var closest = new Vector2(Math.Max(center.x - half.x, Math.Min(p.x, center.x + half.x)),
                    Math.Max(center.y - half.y, Math.Min(p.y, center.y + half.y)));
                var d = closest - p;
                float dist = d.magnitude, r = c.WorldRadius;
                if (dist >= r + Skin) return false;
                if (dist > 1e-6f)
                {
                    normal = d / dist;
                    depth = r - dist;
                }
                else
                {
                    normal = new Vector2(0f, p.y >= center.y ? -1f : 1f);
                    depth = r + half.y - Math.Abs(p.y - center.y);
                }
                return true;
            }
            var ba = (BoxCollider2D)a;
            var bb = (BoxCollider2D)b;
            Vector2 da = bb.Center - ba.Center, ha = ba.WorldHalf, hb = bb.WorldHalf;
            float ox = ha.x + hb.x - Math.Abs(da.x), oy = ha.y + hb.y - Math.Abs(da.y);
            if (ox <= -Skin || oy <= -Skin) return false;
            if (ox < oy) { normal = new Vector2(da.x >= 0 ? 1f : -1f, 0f); depth = ox; }
            else { normal = new Vector2(0f, da.y >= 0 ? 1f : -1f); depth = oy; }
            return true;
        }

        private static void Separate(Collider2D a, Rigidbody2D ba, Collider2D b, Rigidbody2D bb, Vector2 normal, float depth)
        {
            if (depth <= 0f) return;
            float shareA = ba == null ? 0f : bb == null ? 1f : 0.5f;
            float shareB = 1f - shareA;
            if (ba != null) a.transform.position = a.transform.position - (Vector3)(normal * (depth * shareA));
            if (bb != null) b.transform.position = b.transform.position + (Vector3)(normal * (depth * shareB));
            // The bodies stop moving into each other (no bounce).
            if (ba != null) ba.velocity = RemoveAlong(ba.velocity, normal, true);
            if (bb != null) bb.velocity = RemoveAlong(bb.velocity, normal, false);
        }

        private static Vector2 RemoveAlong(Vector2 v, Vector2 normal, bool towards)
        {
            float along = v.x * normal.x + v.y * normal.y;
            if (towards ? along > 0f : along < 0f) v = v - normal * along;
            return v;
        }
    }
}
