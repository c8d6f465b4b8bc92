// Stand-in for UnityEngine.Collider and its kinds: box, sphere, capsule, mesh (as its box), terrain (its
// height plane) and wheel (not a solid shape).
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

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * MaxAbs(s.x, s.z);
            float half = Math.Max(height * 0.5f * Math.Abs(s.y) - r, 0f);
            Vector3 c = transform.TransformPoint(center);
            Vector3 worldAxis = transform.rotation * Vector3.up;
            return Shape.Capsule(c - worldAxis * half, c + worldAxis * half, r);
        }
    }

    /// <summary>A mesh collider acts as the box of its local bounds (a unit cube: meshes carry no art here).</summary>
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

    /// <summary>A wheel: only its enabled state; not a solid shape.</summary>
    public class WheelCollider : Collider
    {
    }
}
