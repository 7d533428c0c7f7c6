// Stand-in for the Unity engine: plain 2D physics. Bodies fall, rest (with friction) on edge colliders (the terrain),
// push out of other colliders, and overlapping colliders send the collision and trigger messages.
// Colliders on the GUIButton layer only answer raycasts, as if the layer matrix left them out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Ground", "GUIButton" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
    }

    public sealed class Collision2D
    {
        public GameObject gameObject;
        public Transform transform;
        public Collider2D collider;
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 center;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D b = t.GetComponent<Rigidbody2D>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        // World box of the collider; edges give the box of their points.
        internal abstract void Box(out Vector2 min, out Vector2 max);

        internal virtual bool Cast(Vector2 o, Vector2 d, float distance, out RaycastHit2D hit)
        {
            Vector2 min, max;
            Box(out min, out max);
            return CastBox(this, min, max, o, d, distance, out hit);
        }

        internal static bool CastBox(Collider2D c, Vector2 min, Vector2 max, Vector2 o, Vector2 d, float distance, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D { collider = c, point = o };
            bool inside = o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y;
            if (inside) return true;
            if (d.x == 0 && d.y == 0) return false;
            float tmin = 0, tmax = distance;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float od = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y, lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(dd) < 1e-9f) { if (od < lo || od > hi) return false; continue; }
                float t1 = (lo - od) / dd, t2 = (hi - od) / dd;
                float sign = -1;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1; }
                if (t1 > tmin) { tmin = t1; n = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hit.point = o + d * tmin;
            hit.normal = n;
            hit.distance = tmin;
            return true;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box stays axis-aligned: the transform's rotation moves center but never turns the
        /// box, while Unity's box collider turns with its object.
        /// </summary>
        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2f;
            min = (Vector2)c - half;
            max = (Vector2)c + half;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// The circle is handled as its bounding square in raycasts, overlaps and pushing apart, so
        /// near a corner it touches things that Unity's round collider misses.
        /// </summary>
        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        Vector2[] localPoints = new Vector2[0];
        Vector2[] worldPoints;
        Vector3 cachedAt, cachedScale;

        public Vector2[] points { get { return (Vector2[])localPoints.Clone(); } set { localPoints = (Vector2[])value.Clone(); worldPoints = null; } }
        public int pointCount { get { return localPoints.Length; } }

        internal Vector2[] World
        {
            get
            {
                if (worldPoints == null || transform.position != cachedAt || transform.lossyScale != cachedScale)
                {
                    cachedAt = transform.position;
                    cachedScale = transform.lossyScale;
                    worldPoints = localPoints.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
                }
                return worldPoints;
            }
        }

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2[] w = World;
            min = new Vector2(w.Min(p => p.x), w.Min(p => p.y));
            max = new Vector2(w.Max(p => p.x), w.Max(p => p.y));
        }

        /// <summary>The height of the edge at x, where the edge spans x.</summary>
        internal bool HeightAt(float x, out float y)
        {
            Vector2[] w = World;
            y = float.MinValue;
            for (int i = 1; i < w.Length; i++)
            {
                Vector2 a = w[i - 1], b = w[i];
                if (x < Math.Min(a.x, b.x) || x > Math.Max(a.x, b.x)) continue;
                float h = a.x == b.x ? Math.Max(a.y, b.y) : a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
                y = Math.Max(y, h);
            }
            return y > float.MinValue;
        }

        internal override bool Cast(Vector2 o, Vector2 d, float distance, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D { distance = float.MaxValue };
            if (d.x == 0 && d.y == 0) return false;
            Vector2[] w = World;
            for (int i = 1; i < w.Length; i++)
            {
                Vector2 a = w[i - 1], e = w[i] - a;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 ao = a - o;
                float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
                if (t < 0 || t > distance || u < 0 || u > 1 || t >= hit.distance) continue;
                Vector2 n = new Vector2(-e.y, e.x) / e.magnitude;
                if (n.x * d.x + n.y * d.y > 0) n = n * -1f;
                hit = new RaycastHit2D { collider = this, point = o + d * t, normal = n, distance = t };
            }
            return hit.collider != null;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f, mass = 1f;
        public bool fixedAngle, isKinematic;

        /// <summary>A force over one physics step, as ForceMode2D.Force does.</summary>
        public void AddForce(Vector2 force) { velocity = velocity + force * (Time.fixedDeltaTime / mass); }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Skin = 0.02f, SnapDown = 0.3f, Friction = 0.4f;
        static readonly int guiLayer = LayerMask.NameToLayer("GUIButton");

        // Pairs touching in the last step: collider of the first object, other collider, trigger or not.
        internal static readonly Dictionary<Tuple<Collider2D, Collider2D>, bool> contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            Vector2 d = direction.magnitude > 0 ? direction / direction.magnitude : Vector2.zero;
            foreach (Collider2D c in Engine.colliders.ToList())
            {
                RaycastHit2D hit;
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Cast(origin, d, distance, out hit) && hit.distance < best.distance) best = hit;
            }
            if (best.collider == null) best.distance = 0;
            return best;
        }

        static bool Overlap(Collider2D a, Collider2D b, float skin)
        {
            Vector2 amin, amax, bmin, bmax;
            a.Box(out amin, out amax);
            b.Box(out bmin, out bmax);
            return amax.x + skin > bmin.x && bmax.x + skin > amin.x && amax.y + skin > bmin.y && bmax.y + skin > amin.y;
        }

        static void Move(Rigidbody2D body, Vector2 by) { body.transform.position = body.transform.position + (Vector3)by; }

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            List<Collider2D> live = Engine.colliders.Where(c => c.Live && c.gameObject.layer != guiLayer).ToList();
            List<EdgeCollider2D> ground = live.OfType<EdgeCollider2D>().Where(e => !e.isTrigger && e.pointCount > 1).ToList();
            List<Collider2D> shapes = live.Where(c => !(c is EdgeCollider2D)).ToList();
            var now = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();

            foreach (Rigidbody2D body in Engine.bodies.ToList())
            {
                if (body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                body.velocity = body.velocity + gravity * (body.gravityScale * dt);
                Move(body, body.velocity * dt);
                foreach (Collider2D c in shapes.Where(s => !s.isTrigger && s.attachedRigidbody == body).ToList())
                    foreach (EdgeCollider2D e in ground)
                    {
                        Vector2 min, max;
                        float y;
                        c.Box(out min, out max);
                        if (!e.HeightAt((min.x + max.x) / 2f, out y)) continue;
                        bool was = contacts.ContainsKey(Tuple.Create((Collider2D)c, (Collider2D)e));
                        bool sinks = min.y < y + Skin && (min.y + max.y) / 2f >= y - 0.5f;
                        bool glides = was && body.velocity.y <= 0.01f && min.y - y < SnapDown;
                        if (!sinks && !glides) continue;
                        Move(body, new Vector2(0, y - min.y));
                        if (body.velocity.y < 0) body.velocity = new Vector2(body.velocity.x, 0);
                        float slow = Math.Min(Math.Abs(body.velocity.x), Friction * Math.Abs(gravity.y * body.gravityScale) * dt);
                        body.velocity = new Vector2(body.velocity.x - Math.Sign(body.velocity.x) * slow, body.velocity.y);
                        now[Tuple.Create(c, (Collider2D)e)] = false;
                    }
            }

            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Collider2D a = shapes[i], b = shapes[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b, trigger ? 0 : Skin)) continue;
                    if (!trigger) Separate(a, ra, b, rb);
                    now[Tuple.Create(a, b)] = trigger;
                }

            var before = new Dictionary<Tuple<Collider2D, Collider2D>, bool>(contacts);
            contacts.Clear();
            foreach (var pair in now)
            {
                contacts[pair.Key] = pair.Value;
                bool stays = before.ContainsKey(pair.Key);
                Notify(pair.Key, pair.Value, pair.Value ? (stays ? "OnTriggerStay2D" : "OnTriggerEnter2D") : (stays ? "OnCollisionStay2D" : "OnCollisionEnter2D"));
            }
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && pair.Key.Item1.Live && pair.Key.Item2.Live)
                    Notify(pair.Key, pair.Value, pair.Value ? "OnTriggerExit2D" : "OnCollisionExit2D");
        }

        static void Notify(Tuple<Collider2D, Collider2D> pair, bool trigger, string message)
        {
            Collider2D a = pair.Item1, b = pair.Item2;
            if (!a.Live || !b.Live) return;
            Engine.SendToObject(a.gameObject, message, trigger ? (object)b : new Collision2D { gameObject = b.gameObject, transform = b.transform, collider = b });
            if (!a.Live || !b.Live) return;
            Engine.SendToObject(b.gameObject, message, trigger ? (object)a : new Collision2D { gameObject = a.gameObject, transform = a.transform, collider = a });
        }

        // Pushes overlapping solids apart along the shallower axis, shared by inverse mass.
        static void Separate(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb)
        {
            Vector2 amin, amax, bmin, bmax;
            a.Box(out amin, out amax);
            b.Box(out bmin, out bmax);
            float wa = ra == null || ra.isKinematic ? 0 : 1f / ra.mass, wb = rb == null || rb.isKinematic ? 0 : 1f / rb.mass;
            if (wa + wb == 0) return;
            float px = Math.Min(amax.x - bmin.x, bmax.x - amin.x), py = Math.Min(amax.y - bmin.y, bmax.y - amin.y);
            if (px <= 0 || py <= 0) return;
            Vector2 n = px < py
                ? new Vector2((amin.x + amax.x) < (bmin.x + bmax.x) ? -1 : 1, 0)
                : new Vector2(0, (amin.y + amax.y) < (bmin.y + bmax.y) ? -1 : 1);
            float depth = px < py ? px : py;
            if (wa > 0) { Move(ra, n * (depth * wa / (wa + wb))); ra.velocity = Stop(ra.velocity, n); }
            if (wb > 0) { Move(rb, n * (-depth * wb / (wa + wb))); rb.velocity = Stop(rb.velocity, n * -1f); }
        }

        // Removes the part of a velocity that heads into the other collider (against n).
        static Vector2 Stop(Vector2 v, Vector2 n)
        {
            float into = v.x * n.x + v.y * n.y;
            return into < 0 ? v - n * into : v;
        }
    }
}
