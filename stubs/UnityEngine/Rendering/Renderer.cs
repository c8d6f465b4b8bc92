// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh, Material and Shader: plain state, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool enabledValue = true;
        internal Material[] materialsValue = new Material[0];
        internal bool materialsInstanced;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

        /// <summary>
        /// Read-only here, unlike Unity, where assigning sharedMaterial replaces the first shared
        /// material.
        /// </summary>
        public Material sharedMaterial
        {
            get { return materialsValue.Length > 0 ? materialsValue[0] : null; }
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
        void Instance()
        {
            if (materialsInstanced) return;
            materialsValue = (Material[])materialsValue.Clone();
            for (int i = 0; i < materialsValue.Length; i++)
                if (materialsValue[i] != null) { Material m = new Material(materialsValue[i]); m.name = materialsValue[i].name + " (Instance)"; materialsValue[i] = m; }
            materialsInstanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
        public Bounds localBounds;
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
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uv0 = new Vector2[0];
        int[] tris = new int[0];
        Bounds boundsValue;

        public Mesh() { name = ""; }

        internal void CopyFrom(Mesh m)
        {
            verts = (Vector3[])m.verts.Clone(); norms = (Vector3[])m.norms.Clone();
            uv0 = (Vector2[])m.uv0.Clone();
            tris = (int[])m.tris.Clone(); boundsValue = m.boundsValue;
        }

        public int vertexCount { get { return verts.Length; } }
        /// <summary>
        /// Read-only here, and set only by RecalculateBounds, which also runs when triangles are
        /// assigned. Unity's Mesh.bounds can also be assigned directly.
        /// </summary>
        public Bounds bounds { get { return boundsValue; } }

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
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { if (Fits(value, "uv")) uv0 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }

        bool Fits(Array a, string channel)
        {
            if (a == null || a.Length == 0 || a.Length == verts.Length) return true;
            Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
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
            // Any non-empty name yields a shader, cached per name. Unity returns null for a shader
            // name it cannot find.
            if (!shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; shaders[name] = s; }
            return s;
        }
        internal static void HostReset() { shaders.Clear(); }
    }

    public class Material : Object
    {
        internal Dictionary<string, Texture> textureProps = new Dictionary<string, Texture>();

        // A blank placeholder (missing art).
        internal Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            textureProps = new Dictionary<string, Texture>(source.textureProps);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { textureProps[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textureProps.TryGetValue(name, out t) ? t : null; }
    }
}
