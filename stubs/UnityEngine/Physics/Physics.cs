// Stand-in for UnityEngine.Physics: simple shapes, queries and contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray and overlap queries by testing every live collider's world shape that passes the
    /// layer mask. It also runs a fixed step that integrates the rigidbodies, moves overlapping
    /// non-kinematic bodies apart in two passes, and then sends trigger and collision Enter, Stay
    /// and Exit messages. Pairs are keyed by their two instance ids in ascending order. The static
    /// touching table is kept between steps and cleared by HostReset; comparing it with this step's
    /// contacts decides each pair's phase. A pair whose trigger flag changed gets Exit and Enter
    /// instead of Stay.
    /// </summary>
    public struct RaycastHit
    {
        Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            this.point = point; this.normal = normal; this.distance = distance;
        }

        // Like the engine's instance-id lookup: a collider destroyed since the hit reads as null.
        public Collider collider { get { return Object.IsAlive(m_Collider) ? m_Collider : null; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// Always gives the collider's own transform, even when the collider sits on a child of its
        /// rigidbody, whereas Unity returns the rigidbody's transform when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
    }

    /// <summary>What one side of a contact receives: the other side's collider, body and the relative velocity.</summary>
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other; this.relativeVelocity = relativeVelocity;
        }
        public Collider collider { get; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { Rigidbody rb = rigidbody; return rb != null ? rb.gameObject : collider.gameObject; } }
        /// <summary>The other body's velocity minus this one's, just before they met.</summary>
        public Vector3 relativeVelocity { get; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        // Colliders closer than this count as touching for contact messages.
        const float ContactSkin = 0.01f;

        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = defaultGravity;

        internal static void HostReset()
        {
            gravity = defaultGravity;
            touching.Clear();
        }

        /// <summary>Every collider that takes part now: alive, enabled, its object active in the scene.</summary>
        internal static List<Collider> LiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider col && col.Live) result.Add(col);
            }
            return result;
        }

        static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        // ---- rays ----
        /// <summary>All hits along a ray, nearest first.</summary>
        internal static List<RaycastHit> RaycastAllInternal(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Shape s = c.WorldShape();
                float distance; Vector3 normal;
                if (s != null && s.Raycast(origin, d, maxDistance, out distance, out normal))
                    hits.Add(new RaycastHit(c, origin + d * distance, normal, distance));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = RaycastAllInternal(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 dir = end - start;
            return Raycast(start, dir, out hitInfo, dir.magnitude, layerMask);
        }

        // ---- overlaps ----
        static Collider[] Overlap(Shape probe, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            Bounds box = probe.Aabb();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Shape s = c.WorldShape();
                if (s == null || !s.Aabb().Intersects(box)) continue;
                Vector3 normal, point; float depth;
                if (Shape.Test(probe, s, 0f, out normal, out depth, out point)) result.Add(c);
            }
            return result.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Overlap(Shape.Capsule(position, position, radius), layerMask);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            return Overlap(Shape.Box(center, orientation, halfExtents), layerMask);
        }

        // ---- the physics step ----
        sealed class Entry
        {
            public Collider collider;
            public Rigidbody body;
            public Shape shape;
            public Bounds box;
            public Vector3 lo, hi;   // the box's corners
            public int version = -1, index;
            public List<Entry> near;
        }

        sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
            public Vector3 normal, point, relative;   // normal from b towards a; relative = b's velocity - a's
        }

        // Pairs that touched after the previous step, by the colliders' instance ids.
        static readonly Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();

        /// <summary>One fixed step: move the bodies, push them out of solid colliders, then send the contact messages.</summary>
        internal static void HostStep(float dt)
        {
            // Unity's solver applies impulses, with friction and bounciness taken from physics
            // materials. This step differs: it only shifts overlapping bodies apart along the
            // contact normal and removes the part of their velocity that points into the contact,
            // so bodies here neither bounce nor feel friction.
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
            }
            foreach (Rigidbody rb in bodies) rb.Integrate(dt);
            HashSet<Rigidbody> live = new HashSet<Rigidbody>(bodies);

            // A collider's shape is computed again only when its body has been pushed.
            List<Entry> entries = new List<Entry>();
            foreach (Collider c in LiveColliders())
            {
                Entry e = new Entry { collider = c, body = c.attachedRigidbody, index = entries.Count };
                if (e.body != null && !live.Contains(e.body)) e.body = null;
                if (Refresh(e)) entries.Add(e);
                else e.index = -1;
            }
            List<Entry> movers = new List<Entry>();
            foreach (Entry p in entries)
            {
                if (p.body == null) continue;
                movers.Add(p);
                Vector3 lo = p.box.min - Vector3.one * NearMargin, hi = p.box.max + Vector3.one * NearMargin;
                p.near = new List<Entry>();
                foreach (Entry q in entries)
                    if (q != p && (object)q.body != p.body && q.lo.x <= hi.x && q.hi.x >= lo.x && q.lo.y <= hi.y && q.hi.y >= lo.y && q.lo.z <= hi.z && q.hi.z >= lo.z)
                        p.near.Add(q);
            }
            Dictionary<Rigidbody, Vector3> velocities = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody rb in bodies) velocities[rb] = rb.isKinematic ? Vector3.zero : rb.velocityValue;

            // Push non-kinematic bodies out of solid colliders.
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (Entry p in movers)
                {
                    if (p.body.isKinematic || p.collider.isTriggerValue) continue;
                    foreach (Entry q in p.near)
                    {
                        if (q.collider.isTriggerValue || !Refresh(p) || !Refresh(q) || !Near(p, q, 0f)) continue;
                        Vector3 normal, point; float depth;
                        if (!Shape.Test(p.shape, q.shape, 0f, out normal, out depth, out point) || depth <= 0f) continue;
                        bool bothMove = q.body != null && !q.body.isKinematic;
                        float share = bothMove ? 0.5f : 1f;
                        PushOut(p.body, normal, depth * share);
                        if (bothMove) PushOut(q.body, -normal, depth * share);
                    }
                }
            }

            // Find the pairs that touch now.
            Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();
            foreach (Entry p in movers)
            {
                foreach (Entry q in p.near)
                {
                    if (q.body != null && q.index < p.index) continue;
                    bool trigger = p.collider.isTriggerValue || q.collider.isTriggerValue;
                    if (!trigger && p.body.isKinematic && (q.body == null || q.body.isKinematic)) continue;
                    if (!Refresh(p) || !Refresh(q) || !Near(p, q, ContactSkin)) continue;
                    Vector3 normal, point; float depth;
                    if (!Shape.Test(p.shape, q.shape, ContactSkin, out normal, out depth, out point)) continue;
                    Vector3 va = velocities[p.body], vb = q.body != null ? velocities[q.body] : Vector3.zero;
                    (int, int) key = Key(p.collider, q.collider);
                    Contact contact = new Contact { a = p.collider, b = q.collider, trigger = trigger, normal = normal, point = point, relative = vb - va };
                    if (key.Item1 != p.collider.GetInstanceID()) { contact.a = q.collider; contact.b = p.collider; contact.normal = -normal; contact.relative = va - vb; }
                    now[key] = contact;
                }
            }

            List<(Contact, string)> messages = new List<(Contact, string)>();
            foreach (KeyValuePair<(int, int), Contact> pair in now)
            {
                Contact before;
                bool stays = touching.TryGetValue(pair.Key, out before) && before.trigger == pair.Value.trigger;
                messages.Add((pair.Value, stays ? "Stay" : "Enter"));
            }
            foreach (KeyValuePair<(int, int), Contact> pair in touching)
            {
                Contact current;
                if (now.TryGetValue(pair.Key, out current) && current.trigger == pair.Value.trigger) continue;
                // Colliders that were disabled, deactivated or destroyed leave without a message, as in Unity.
                if (pair.Value.a.Live && pair.Value.b.Live) messages.Add((pair.Value, "Exit"));
            }
            touching.Clear();
            foreach (KeyValuePair<(int, int), Contact> pair in now) touching[pair.Key] = pair.Value;

            foreach ((Contact contact, string phase) in messages) Send(contact, phase);
        }

        // How far around a body other colliders are considered in one step.
        const float NearMargin = 0.25f;

        static (int, int) Key(Collider x, Collider y)
        {
            int a = x.GetInstanceID(), b = y.GetInstanceID();
            return a < b ? (a, b) : (b, a);
        }

        static bool Refresh(Entry e)
        {
            int version = e.body == null ? 0 : e.body.pushes;
            if (e.version == version) return e.shape != null;
            e.version = version;
            e.shape = e.collider.WorldShape();
            if (e.shape != null) { e.box = e.shape.Aabb(); e.lo = e.box.min; e.hi = e.box.max; }
            return e.shape != null;
        }

        static bool Near(Entry p, Entry q, float skin)
        {
            Bounds box = p.box;
            box.Expand(skin * 2f);
            return box.Intersects(q.box);
        }

        static void PushOut(Rigidbody body, Vector3 normal, float distance)
        {
            body.transform.position += normal * distance;
            float into = Vector3.Dot(body.velocityValue, normal);
            if (into < 0f) body.velocityValue -= normal * into;
            body.pushes++;
        }

        static void Send(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                SendTo(contact.a, "OnTrigger" + phase, contact.b);
                SendTo(contact.b, "OnTrigger" + phase, contact.a);
                return;
            }
            SendTo(contact.a, "OnCollision" + phase, new Collision(contact.b, contact.relative));
            SendTo(contact.b, "OnCollision" + phase, new Collision(contact.a, -contact.relative));
        }

        /// <summary>To the collider's object and, when the collider is a child's, to its body's object too.</summary>
        static void SendTo(Collider receiver, string method, object arg)
        {
            if (receiver.destroyed || receiver.owner == null) return;
            GameObject own = receiver.gameObject;
            Engine.SendMessageTo(own, method, arg);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != own) Engine.SendMessageTo(body.gameObject, method, arg);
        }
    }
}
