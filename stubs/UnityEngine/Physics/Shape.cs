// Stand-in for the geometry inside Unity's physics engine: world-space capsules (spheres are capsules of
// zero length), oriented boxes and terrain height planes, with ray and overlap tests.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Builds world-space capsules, oriented boxes and terrain heightfields, and answers ray,
    /// containment and pairwise overlap tests on them for the Physics queries and step. Test swaps
    /// mixed pairs so that only the capsule-capsule, capsule-box, shape-terrain and box-box cases
    /// are computed, and after a swap it negates the normal so it still points from q towards p.
    /// </summary>
    internal sealed class Shape
    {
        internal enum Kind { Capsule, Box, Terrain }
        internal Kind kind;
        internal Vector3 a, b; internal float r;                // capsule: segment a..b, radius r
        internal Vector3 c, e; internal Vector3[] axes;         // box: center, half extents, unit axes
        internal TerrainData data; internal Vector3 origin;     // terrain: data and corner position

        internal static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { kind = Kind.Capsule, a = a, b = b, r = r }; }
        internal static Shape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            return new Shape
            {
                kind = Kind.Box, c = center, e = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z)),
                axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward }
            };
        }
        internal static Shape Terrain(TerrainData data, Vector3 origin) { return new Shape { kind = Kind.Terrain, data = data, origin = origin }; }

        internal Bounds Aabb()
        {
            switch (kind)
            {
                case Kind.Capsule:
                    Bounds bc = new Bounds(a, Vector3.zero);
                    bc.Encapsulate(b);
                    bc.Expand(r * 2f);
                    return bc;
                case Kind.Box:
                    Vector3 ext = new Vector3(
                        Math.Abs(axes[0].x) * e.x + Math.Abs(axes[1].x) * e.y + Math.Abs(axes[2].x) * e.z,
                        Math.Abs(axes[0].y) * e.x + Math.Abs(axes[1].y) * e.y + Math.Abs(axes[2].y) * e.z,
                        Math.Abs(axes[0].z) * e.x + Math.Abs(axes[1].z) * e.y + Math.Abs(axes[2].z) * e.z);
                    return new Bounds(c, ext * 2f);
                default:
                    Bounds bt = new Bounds();
                    bt.SetMinMax(origin, origin + data.size);
                    return bt;
            }
        }

        /// <summary>The farthest point of the shape in a direction.</summary>
        internal Vector3 Support(Vector3 dir)
        {
            Vector3 n = dir.normalized;
            if (kind == Kind.Capsule) return (Vector3.Dot(a, n) >= Vector3.Dot(b, n) ? a : b) + n * r;
            Vector3 p = c;
            for (int i = 0; i < 3; i++) p += axes[i] * (e[i] * Mathf.Sign(Vector3.Dot(axes[i], n)));
            return p;
        }

        // ---- terrain height ----
        internal bool HeightAt(float x, float z, out float h)
        {
            Vector3 size = data.size;
            float u = (x - origin.x) / size.x, v = (z - origin.z) / size.z;
            h = 0f;
            if (!(u >= 0f && u <= 1f && v >= 0f && v <= 1f)) return false;
            h = origin.y + data.GetInterpolatedHeight(u, v);
            return true;
        }
        Vector3 TerrainNormal(float x, float z)
        {
            Vector3 size = data.size;
            float dx = size.x / Math.Max(1, data.heightmapResolution - 1), dz = size.z / Math.Max(1, data.heightmapResolution - 1);
            float h0, hx0, hx1, hz0, hz1;
            HeightAt(x, z, out h0);
            if (!HeightAt(x - dx, z, out hx0)) hx0 = h0;
            if (!HeightAt(x + dx, z, out hx1)) hx1 = h0;
            if (!HeightAt(x, z - dz, out hz0)) hz0 = h0;
            if (!HeightAt(x, z + dz, out hz1)) hz1 = h0;
            return new Vector3(-(hx1 - hx0) / (2f * dx), 1f, -(hz1 - hz0) / (2f * dz)).normalized;
        }

        // ---- closest points ----
        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        Vector3 BoxLocal(Vector3 p) { Vector3 d = p - c; return new Vector3(Vector3.Dot(d, axes[0]), Vector3.Dot(d, axes[1]), Vector3.Dot(d, axes[2])); }
        Vector3 BoxWorld(Vector3 l) { return c + axes[0] * l.x + axes[1] * l.y + axes[2] * l.z; }

        /// <summary>Signed distance from a point to the box (negative inside).</summary>
        float BoxDistance(Vector3 p)
        {
            Vector3 l = BoxLocal(p);
            Vector3 q = new Vector3(Math.Abs(l.x) - e.x, Math.Abs(l.y) - e.y, Math.Abs(l.z) - e.z);
            Vector3 outside = Vector3.Max(q, Vector3.zero);
            return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0f);
        }

        /// <summary>Closest surface point of the box to p and the outward normal there.</summary>
        void BoxSurface(Vector3 p, out Vector3 point, out Vector3 normal)
        {
            Vector3 l = BoxLocal(p);
            Vector3 cl = new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z));
            if (cl != l)
            {
                point = BoxWorld(cl);
                normal = (p - point).normalized;
                if (normal == Vector3.zero) normal = axes[1];
                return;
            }
            int best = 0; float bestGap = float.MaxValue;
            for (int i = 0; i < 3; i++) { float gap = e[i] - Math.Abs(l[i]); if (gap < bestGap) { bestGap = gap; best = i; } }
            float s = l[best] >= 0f ? 1f : -1f;
            cl[best] = e[best] * s;
            point = BoxWorld(cl);
            normal = axes[best] * s;
        }

        internal bool Contains(Vector3 p)
        {
            switch (kind)
            {
                case Kind.Capsule: return (p - ClosestOnSegment(p, a, b)).sqrMagnitude < r * r;
                case Kind.Box: return BoxDistance(p) < 0f;
                default: float h; return HeightAt(p.x, p.z, out h) && p.y < h;
            }
        }

        // ---- rays ----
        /// <summary>Where a ray (unit direction) first enters the shape within maxDistance; a ray starting inside misses.</summary>
        internal bool Raycast(Vector3 o, Vector3 d, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.up;
            if (Contains(o)) return false;
            float t;
            switch (kind)
            {
                case Kind.Capsule:
                    t = float.PositiveInfinity;
                    float ts;
                    if (RaySphere(o, d, a, r, out ts)) t = ts;
                    if (RaySphere(o, d, b, r, out ts) && ts < t) t = ts;
                    if (RayCylinder(o, d, out ts) && ts < t) t = ts;
                    if (float.IsPositiveInfinity(t) || t > maxDistance) return false;
                    Vector3 hit = o + d * t;
                    normal = (hit - ClosestOnSegment(hit, a, b)).normalized;
                    distance = t;
                    return true;
                case Kind.Box:
                    Vector3 lo = BoxLocal(o);
                    Vector3 ld = new Vector3(Vector3.Dot(d, axes[0]), Vector3.Dot(d, axes[1]), Vector3.Dot(d, axes[2]));
                    float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity; int axis = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > e[i]) return false; continue; }
                        float t1 = (-e[i] - lo[i]) / ld[i], t2 = (e[i] - lo[i]) / ld[i];
                        if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                        if (t1 > tMin) { tMin = t1; axis = i; }
                        if (t2 < tMax) tMax = t2;
                        if (tMin > tMax) return false;
                    }
                    if (tMin < 0f || tMin > maxDistance) return false;
                    distance = tMin;
                    normal = axes[axis] * (ld[axis] > 0f ? -1f : 1f);
                    return true;
                default:
                    bool ground = RayTerrain(o, d, maxDistance, out distance, out normal);
                    return RayTrees(o, d, ground ? distance : maxDistance, ref distance, ref normal) || ground;
            }
        }

        /// <summary>Tree colliders: each tree instance whose prototype prefab has a CapsuleCollider, scaled by the instance.</summary>
        bool RayTrees(Vector3 o, Vector3 d, float maxDistance, ref float distance, ref Vector3 normal)
        {
            bool hit = false;
            TreePrototype[] prototypes = data.treePrototypes;
            foreach (TreeInstance tree in data.treeInstances)
            {
                if (tree.prototypeIndex < 0 || tree.prototypeIndex >= prototypes.Length || prototypes[tree.prototypeIndex].prefab == null) continue;
                CapsuleCollider cap = prototypes[tree.prototypeIndex].prefab.GetComponent<CapsuleCollider>();
                if (cap == null) continue;
                Vector3 c = origin + Vector3.Scale(tree.position, data.size) + Vector3.Scale(cap.center, new Vector3(tree.widthScale, tree.heightScale, tree.widthScale));
                float r = cap.radius * tree.widthScale, half = Math.Max(cap.height * 0.5f * tree.heightScale - r, 0f), t;
                Vector3 n;
                if (Capsule(c - Vector3.up * half, c + Vector3.up * half, r).Raycast(o, d, maxDistance, out t, out n)) { maxDistance = distance = t; normal = n; hit = true; }
            }
            return hit;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float radius, out float t)
        {
            Vector3 oc = o - center;
            float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - radius * radius, h = b * b - c;
            t = 0f;
            if (h < 0f) return false;
            t = -b - (float)Math.Sqrt(h);
            return t >= 0f;
        }

        bool RayCylinder(Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len < 1e-6f) return false;
            Vector3 u = ab / len;
            Vector3 dp = d - u * Vector3.Dot(d, u);
            Vector3 op = (o - a) - u * Vector3.Dot(o - a, u);
            float A = Vector3.Dot(dp, dp);
            if (A < 1e-12f) return false;
            float B = Vector3.Dot(op, dp), C = Vector3.Dot(op, op) - r * r, h = B * B - A * C;
            if (h < 0f) return false;
            t = (-B - (float)Math.Sqrt(h)) / A;
            float y = Vector3.Dot(o + d * t - a, u);
            return t >= 0f && y >= 0f && y <= len;
        }

        bool RayTerrain(Vector3 o, Vector3 d, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.up;
            Bounds box = Aabb();
            box.Expand(0.02f);
            float enter;
            if (!box.IntersectRay(new Ray(o, d), out enter) || enter > maxDistance) return false;
            // The far end of the ray inside the box.
            float exit = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) continue;
                float t1 = (box.min[i] - o[i]) / d[i], t2 = (box.max[i] - o[i]) / d[i];
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            Vector3 size = data.size;
            int res = Math.Max(2, data.heightmapResolution);
            // Unity's terrain collider raycasts against the heightfield's triangles. This stub
            // instead marches the ray in steps of half a heightmap cell (at most 20000 steps) and
            // refines the first step below the surface by 24 bisections, so a ridge thinner than
            // one step can be missed.
            float step = Math.Max(Math.Min(size.x, size.z) / (res - 1) * 0.5f, 1e-3f);
            if ((exit - enter) / step > 20000f) step = (exit - enter) / 20000f;
            float prevT = enter;
            for (float t = enter; ; t += step)
            {
                if (t > exit) t = exit;
                Vector3 p = o + d * t;
                float h;
                if (HeightAt(p.x, p.z, out h) && p.y <= h)
                {
                    float lo = prevT, hi = t;
                    for (int k = 0; k < 24; k++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        Vector3 m = o + d * mid;
                        float hm;
                        if (HeightAt(m.x, m.z, out hm) && m.y <= hm) hi = mid; else lo = mid;
                    }
                    distance = hi;
                    Vector3 hit = o + d * hi;
                    normal = TerrainNormal(hit.x, hit.z);
                    return true;
                }
                prevT = t;
                if (t >= exit) return false;
            }
        }

        // ---- overlaps ----
        /// <summary>Tests p against q. normal points from q towards p (the way to push p out), depth is the
        /// penetration (negative: the gap). True when they overlap or are closer than skin.</summary>
        internal static bool Test(Shape p, Shape q, float skin, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up; depth = float.NegativeInfinity; point = Vector3.zero;
            if (p.kind == Kind.Terrain && q.kind == Kind.Terrain) return false;
            if (p.kind == Kind.Terrain || (q.kind != Kind.Terrain && p.kind == Kind.Box && q.kind == Kind.Capsule))
            {
                bool hit = Test(q, p, skin, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            if (q.kind == Kind.Terrain)
            {
                // Unity collides shapes against the heightfield's triangles. This stub compares
                // only the shape's lowest point with the terrain height below it, or below the
                // shape's center when that point is off the terrain. As a result, a box or capsule
                // lying across a slope or ridge can sink into it or hover above it.
                Vector3 low = p.Support(Vector3.down);
                float h;
                if (!q.HeightAt(low.x, low.z, out h) && !q.HeightAt(p.Center.x, p.Center.z, out h)) return false;
                depth = h - low.y;
                normal = Vector3.up;
                point = new Vector3(low.x, h, low.z);
                return depth >= -skin;
            }
            if (p.kind == Kind.Capsule && q.kind == Kind.Capsule)
            {
                Vector3 c1, c2;
                SegmentSegment(p.a, p.b, q.a, q.b, out c1, out c2);
                Vector3 diff = c1 - c2;
                float dist = diff.magnitude;
                normal = dist > 1e-6f ? diff / dist : Vector3.up;
                depth = p.r + q.r - dist;
                point = c2 + normal * q.r;
                return depth >= -skin;
            }
            if (p.kind == Kind.Capsule)
            {
                // The box's signed distance is convex along the segment, so a golden-section search finds its minimum.
                float lo = 0f, hi = (p.b - p.a).sqrMagnitude > 1e-12f ? 1f : 0f;
                const float g = 0.618034f;
                for (int k = 0; k < 30 && hi > lo; k++)
                {
                    float m1 = hi - (hi - lo) * g, m2 = lo + (hi - lo) * g;
                    if (q.BoxDistance(Vector3.LerpUnclamped(p.a, p.b, m1)) <= q.BoxDistance(Vector3.LerpUnclamped(p.a, p.b, m2))) hi = m2; else lo = m1;
                }
                Vector3 s = Vector3.LerpUnclamped(p.a, p.b, (lo + hi) * 0.5f);
                Vector3 surface, n;
                q.BoxSurface(s, out surface, out n);
                normal = n;
                depth = p.r - q.BoxDistance(s);
                point = surface;
                return depth >= -skin;
            }
            return BoxBox(p, q, skin, out normal, out depth, out point);
        }

        internal Vector3 Center
        {
            get
            {
                switch (kind)
                {
                    case Kind.Capsule: return (a + b) * 0.5f;
                    case Kind.Box: return c;
                    default: return origin + data.size * 0.5f;
                }
            }
        }

        static bool BoxBox(Shape p, Shape q, float skin, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up; depth = float.PositiveInfinity; point = Vector3.zero;
            Vector3 between = p.c - q.c;
            Vector3[] candidates = new Vector3[15];
            int n = 0;
            for (int i = 0; i < 3; i++) { candidates[n++] = p.axes[i]; candidates[n++] = q.axes[i]; }
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) candidates[n++] = Vector3.Cross(p.axes[i], q.axes[j]);
            for (int k = 0; k < n; k++)
            {
                Vector3 axis = candidates[k];
                float len = axis.magnitude;
                if (len < 1e-5f) continue;
                axis /= len;
                float rp = Project(p, axis), rq = Project(q, axis), dist = Vector3.Dot(between, axis);
                float overlap = rp + rq - Math.Abs(dist);
                if (overlap < -skin) { depth = overlap; return false; }
                if (overlap < depth) { depth = overlap; normal = dist >= 0f ? axis : -axis; }
            }
            point = q.Support(normal);
            Vector3 pp = p.Support(-normal);
            point = (point + pp) * 0.5f;
            return true;
        }

        static float Project(Shape box, Vector3 axis)
        {
            return Math.Abs(Vector3.Dot(box.axes[0], axis)) * box.e.x + Math.Abs(Vector3.Dot(box.axes[1], axis)) * box.e.y + Math.Abs(Vector3.Dot(box.axes[2], axis)) * box.e.z;
        }

        // Closest points between two segments (Ericson, Real-Time Collision Detection 5.1.9).
        static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-9f && e <= 1e-9f) { c1 = p1; c2 = p2; return; }
            if (a <= 1e-9f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-9f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }
    }
}
