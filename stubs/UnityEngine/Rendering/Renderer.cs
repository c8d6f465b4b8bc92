// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh, Material and Shader: plain state, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public class Renderer : Component
    {
        internal bool enabledValue = true;
        internal Material[] materialsValue = new Material[0];
        internal bool materialsInstanced;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
        public bool useLightProbes { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return materialsValue.Length > 0 ? materialsValue[0] : null; }
            set { if (materialsValue.Length == 0) materialsValue = new Material[1]; else materialsValue = (Material[])materialsValue.Clone(); materialsValue[0] = value; materialsInstanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])materialsValue.Clone(); }
            set { materialsValue = value != null ? (Material[])value.Clone() : new Material[0]; materialsInstanced = false; }
        }
        // Reading material(s) gives this renderer its own copies of the shared materials, once, as Unity does.
        public Material material
        {
            get { Instance(); return materialsValue.Length > 0 ? materialsValue[0] : null; }
            set { if (materialsValue.Length == 0) materialsValue = new Material[1]; else materialsValue = (Material[])materialsValue.Clone(); materialsValue[0] = value; materialsInstanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])materialsValue.Clone(); }
            set { materialsValue = value != null ? (Material[])value.Clone() : new Material[0]; materialsInstanced = true; }
        }
        void Instance()
        {
            if (materialsInstanced) return;
            materialsValue = (Material[])materialsValue.Clone();
            for (int i = 0; i < materialsValue.Length; i++)
                if (materialsValue[i] != null) { Material m = new Material(materialsValue[i]); m.name = materialsValue[i].name + " (Instance)"; materialsValue[i] = m; }
            materialsInstanced = true;
        }

        internal virtual Mesh BoundsMesh { get { return null; } }
        /// <summary>World bounds: the mesh's bounds through the transform, or a point at the position without a mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    world.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return world;
            }
        }
        /// <summary>True while enabled on an active object in front of an enabled camera within its far plane.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabledValue || !gameObject.activeInHierarchy) return false;
                foreach (Camera c in Camera.allCameras)
                {
                    Vector3 v = c.WorldToViewportPoint(bounds.center);
                    if (v.z > 0f && v.z <= c.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
                }
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh BoundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
    }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;
        public SkinQuality quality;
        public Bounds localBounds;
        internal override Mesh BoundsMesh { get { return sharedMesh; } }
        /// <summary>Copies the (unposed) shared mesh into the given mesh.</summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.CopyFrom(sharedMesh);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        internal bool meshInstanced;
        // Reading mesh gives this filter its own copy of the shared mesh, once, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) { sharedMesh = new Mesh(); meshInstanced = true; }
                else if (!meshInstanced)
                {
                    Mesh copy = new Mesh();
                    copy.CopyFrom(sharedMesh);
                    copy.name = sharedMesh.name + " Instance";
                    sharedMesh = copy;
                    meshInstanced = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; meshInstanced = true; }
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] cols = new Color[0];
        int[] tris = new int[0];
        Bounds boundsValue;

        public Mesh() { name = ""; }

        internal void CopyFrom(Mesh m)
        {
            verts = (Vector3[])m.verts.Clone(); norms = (Vector3[])m.norms.Clone(); tans = (Vector4[])m.tans.Clone();
            uv0 = (Vector2[])m.uv0.Clone(); uv1 = (Vector2[])m.uv1.Clone(); cols = (Color[])m.cols.Clone();
            tris = (int[])m.tris.Clone(); boundsValue = m.boundsValue;
        }

        public int vertexCount { get { return verts.Length; } }
        public int subMeshCount { get { return 1; } set { } }
        public Bounds bounds { get { return boundsValue; } set { boundsValue = value; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                value = value ?? new Vector3[0];
                foreach (int i in tris)
                    if (i >= value.Length) { Debug.LogError("Mesh.vertices is too small. An index in the triangle array is referencing a vertex that is not part of the vertex array."); return; }
                verts = (Vector3[])value.Clone();
            }
        }
        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set
            {
                value = value ?? new int[0];
                if (value.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
                foreach (int i in value)
                    if (i < 0 || i >= verts.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + verts.Length); return; }
                tris = (int[])value.Clone();
                RecalculateBounds();
            }
        }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { if (Fits(value, "normals")) norms = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])tans.Clone(); } set { if (Fits(value, "tangents")) tans = (Vector4[])(value ?? new Vector4[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { if (Fits(value, "uv")) uv0 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])uv1.Clone(); } set { if (Fits(value, "uv2")) uv1 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { if (Fits(value, "colors")) cols = (Color[])(value ?? new Color[0]).Clone(); } }

        bool Fits(Array a, string channel)
        {
            if (a == null || a.Length == 0 || a.Length == verts.Length) return true;
            Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public int[] GetTriangles(int submesh) { return triangles; }
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public void MarkDynamic() { }
        public void Optimize() { }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
            uv0 = new Vector2[0]; uv1 = new Vector2[0]; cols = new Color[0]; tris = new int[0];
            boundsValue = new Bounds();
        }

        /// <summary>Vertex normals as the normalised sum of the area-weighted normals of the triangles sharing each vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                Vector3 a = verts[tris[t]], b = verts[tris[t + 1]], c = verts[tris[t + 2]];
                Vector3 face = Vector3.Cross(b - a, c - a);
                n[tris[t]] += face; n[tris[t + 1]] += face; n[tris[t + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { boundsValue = new Bounds(); return; }
            Bounds b = new Bounds(verts[0], Vector3.zero);
            for (int i = 1; i < verts.Length; i++) b.Encapsulate(verts[i]);
            boundsValue = b;
        }
        public void RecalculateTangents() { tans = new Vector4[verts.Length]; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        internal Shader() { }
        /// <summary>Every shader name is known here: the same Shader object for the same name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; shaders[name] = s; }
            return s;
        }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
        public bool isSupported { get { return true; } }
        public int renderQueue { get { return 2000; } }
        internal static void HostReset() { shaders.Clear(); }
    }

    public class Material : Object
    {
        internal Dictionary<string, Color> colorProps = new Dictionary<string, Color>();
        internal Dictionary<string, float> floatProps = new Dictionary<string, float>();
        internal Dictionary<string, Vector4> vectorProps = new Dictionary<string, Vector4>();
        internal Dictionary<string, Texture> textureProps = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        internal HashSet<string> keywords = new HashSet<string>();
        int renderQueueValue = -1;

        // A blank placeholder (missing art).
        internal Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = ""; colorProps["_Color"] = Color.white; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            colorProps = new Dictionary<string, Color>(source.colorProps);
            floatProps = new Dictionary<string, float>(source.floatProps);
            vectorProps = new Dictionary<string, Vector4>(source.vectorProps);
            textureProps = new Dictionary<string, Texture>(source.textureProps);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            keywords = new HashSet<string>(source.keywords);
            renderQueueValue = source.renderQueueValue;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public int renderQueue { get { return renderQueueValue >= 0 ? renderQueueValue : (shader != null ? shader.renderQueue : 2000); } set { renderQueueValue = value; } }
        public string[] shaderKeywords { get { return new List<string>(keywords).ToArray(); } set { keywords = new HashSet<string>(value ?? new string[0]); } }

        public bool HasProperty(string name) { return colorProps.ContainsKey(name) || floatProps.ContainsKey(name) || vectorProps.ContainsKey(name) || textureProps.ContainsKey(name); }
        public void SetColor(string name, Color value) { colorProps[name] = value; }
        public Color GetColor(string name) { Color c; return colorProps.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string name, float value) { floatProps[name] = value; }
        public float GetFloat(string name) { float f; return floatProps.TryGetValue(name, out f) ? f : 0f; }
        public void SetInt(string name, int value) { floatProps[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { vectorProps[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return vectorProps.TryGetValue(name, out v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { textureProps[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textureProps.TryGetValue(name, out t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : Vector2.one; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.colorProps) colorProps[p.Key] = p.Value;
            foreach (var p in mat.floatProps) floatProps[p.Key] = p.Value;
            foreach (var p in mat.vectorProps) vectorProps[p.Key] = p.Value;
            foreach (var p in mat.textureProps) textureProps[p.Key] = p.Value;
        }
    }
}
