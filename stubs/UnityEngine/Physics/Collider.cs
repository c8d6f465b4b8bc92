// Stand-in for UnityEngine.Collider and its kinds: box, sphere, capsule, mesh (as its box), terrain (its
// height plane) and wheel (a suspension ray, not a solid shape).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledValue = true;
        internal bool isTriggerValue;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger { get { return isTriggerValue; } set { isTriggerValue = value; } }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                if (owner == null) return null;
                for (Transform t = transform; t != null; t = t.parentInternal)
                {
                    foreach (Component c in t.gameObject.components)
                        if (c is Rigidbody rb && !rb.destroyed) return rb;
                }
                return null;
            }
        }

        /// <summary>The world-space axis-aligned box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Shape s = WorldShape();
                return s == null ? new Bounds(transform.position, Vector3.zero) : s.Aabb();
            }
        }

        /// <summary>Takes part in physics now: alive, enabled and its object active.</summary>
        internal bool Live { get { return !destroyed && enabledValue && owner != null && owner.activeInHierarchy; } }

        /// <summary>The collider's solid shape in world space, or null when it has none.</summary>
        internal virtual Shape WorldShape() { return null; }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Shape WorldShape()
        {
            return Shape.Box(transform.TransformPoint(center), transform.rotation, Vector3.Scale(size * 0.5f, transform.lossyScale));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            return Shape.Capsule(c, c, radius * MaxAbs(s.x, MaxAbs(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis of the capsule's length: 0 = x, 1 = y, 2 = z.</summary>
        public int direction = 1;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = Math.Abs(s[Mathf.Clamp(direction, 0, 2)]);
            float across = direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z);
            float r = radius * across;
            float half = Math.Max(height * 0.5f * along - r, 0f);
            Vector3 c = transform.TransformPoint(center);
            Vector3 worldAxis = transform.rotation * axis;
            return Shape.Capsule(c - worldAxis * half, c + worldAxis * half, r);
        }
    }

    /// <summary>A mesh collider acts as the box of its mesh's local bounds (a unit cube until the host sets them).</summary>
    public class MeshCollider : Collider
    {
        internal Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        internal override Shape WorldShape()
        {
            return Shape.Box(transform.TransformPoint(localBounds.center), transform.rotation, Vector3.Scale(localBounds.extents, transform.lossyScale));
        }
    }

    /// <summary>Everything below the terrain's height at x,z (inside its rectangle) is inside.</summary>
    public class TerrainCollider : Collider
    {
        internal TerrainData data;

        /// <summary>Its own data once set, else the data of the Terrain on the same object.</summary>
        public TerrainData terrainData
        {
            get
            {
                if (data != null) return data;
                Terrain t = owner == null ? null : owner.GetComponent<Terrain>();
                return t == null ? null : t.terrainData;
            }
            set { data = value; }
        }

        internal override Shape WorldShape()
        {
            TerrainData d = terrainData;
            return d == null ? null : Shape.Terrain(d, transform.position);
        }
    }

    /// <summary>A wheel: a ray down from its center over radius plus suspension; not a solid shape.</summary>
    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        /// <summary>Turns per minute from the body's speed along the wheel's forward.</summary>
        public float rpm
        {
            get
            {
                Rigidbody rb = attachedRigidbody;
                if (rb == null || radius <= 0f) return 0f;
                float forwardSpeed = Vector3.Dot(rb.velocity, transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward);
                return forwardSpeed / (2f * Mathf.PI * radius) * 60f;
            }
        }

        public bool isGrounded { get { RaycastHit hit; return GroundHit(out hit); } }

        bool GroundHit(out RaycastHit hit)
        {
            Vector3 from = transform.TransformPoint(center);
            Vector3 down = -transform.up;
            Rigidbody own = attachedRigidbody;
            hit = new RaycastHit();
            float best = radius + suspensionDistance;
            bool found = false;
            foreach (RaycastHit h in Physics.RaycastAllInternal(from, down, best, Physics.DefaultRaycastLayers))
            {
                if (h.collider.isTrigger || (own != null && h.collider.attachedRigidbody == own)) continue;
                if (h.distance <= best) { best = h.distance; hit = h; found = true; }
            }
            return found;
        }

        /// <summary>The wheel's center (resting on the ground when it reaches it) and its steered rotation.</summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Vector3 from = transform.TransformPoint(center);
            RaycastHit hit;
            pos = GroundHit(out hit) ? from - transform.up * Math.Max(hit.distance - radius, 0f) : from - transform.up * suspensionDistance;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }
}
