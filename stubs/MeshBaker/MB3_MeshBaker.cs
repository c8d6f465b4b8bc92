// Stand-in for Mesh Baker's DigitalOpus.MB.Core MB3_MeshBaker and its mesh combiner: keeps the set of source objects and,
// on Apply, builds one combined mesh from their meshes under a result object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public class MB3_MeshBaker : MonoBehaviour
    {
        public MB3_MeshCombinerSingle _meshCombiner = new MB3_MeshCombinerSingle();

        public MB3_MeshCombinerSingle meshCombiner { get { return _meshCombiner; } }

        /// <summary>Removes deleteGOs from the combined set, then adds gos (optionally hiding their renderers).</summary>
        public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
        {
            _meshCombiner.name = name;
            return _meshCombiner.AddDeleteGameObjects(gos, deleteGOs, disableRendererInSource);
        }

        /// <summary>Builds the combined mesh of the current set.</summary>
        public void Apply()
        {
            _meshCombiner.name = name;
            _meshCombiner.Apply();
        }
    }

    [Serializable]
    public class MB3_MeshCombinerSingle
    {
        public string name = "";
        /// <summary>The object holding the result: "CombinedMesh-" + name, with the skinned renderer on its child (the game bakes skinned cloth).</summary>
        public GameObject resultSceneObject;
        public List<GameObject> objectsInCombinedMesh = new List<GameObject>();
        private Renderer _targetRenderer;

        public Renderer targetRenderer { get { return _targetRenderer; } }

        public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
        {
            if (gos != null)
                for (int i = 0; i < gos.Length; i++)
                    if (gos[i] == null)
                    {
                        Debug.LogError("The " + i + "th object on the list of objects to combine is null");
                        return false;
                    }
            if (deleteGOs != null)
                foreach (GameObject go in deleteGOs)
                    objectsInCombinedMesh.RemoveAll(o => (object)o == (object)go);
            if (gos != null)
                foreach (GameObject go in gos)
                {
                    if (!objectsInCombinedMesh.Contains(go))
                        objectsInCombinedMesh.Add(go);
                    if (disableRendererInSource)
                    {
                        Renderer source = SourceRenderer(go);
                        if (source != null)
                            source.enabled = false;
                    }
                }
            return true;
        }

        static Renderer SourceRenderer(GameObject go)
        {
            Renderer r = go.GetComponent<Renderer>();
            return r != null ? r : go.GetComponentInChildren<Renderer>(true);
        }

        static Mesh SourceMesh(Renderer r)
        {
            SkinnedMeshRenderer skinned = r as SkinnedMeshRenderer;
            if (skinned != null)
                return skinned.sharedMesh;
            MeshFilter filter = r.GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }

        /// <summary>
        /// Merges the meshes of the source renderers (in the result object's space) into one mesh, with their
        /// materials and bones, on the result renderer; the result objects are made on the first Apply.
        /// </summary>
        public void Apply()
        {
            if (resultSceneObject == null)
            {
                resultSceneObject = new GameObject("CombinedMesh-" + name);
                _targetRenderer = null;
            }
            if (_targetRenderer == null)
            {
                GameObject meshObject = new GameObject(name + "-mesh");
                meshObject.transform.SetParent(resultSceneObject.transform, false);
                // In this stub the result renderer is always a SkinnedMeshRenderer, whereas Mesh
                // Baker chooses between a MeshRenderer and a SkinnedMeshRenderer from the
                // combiner's render type setting.
                _targetRenderer = meshObject.AddComponent<SkinnedMeshRenderer>();
            }

            Transform target = _targetRenderer.transform;
            List<Vector3> vertices = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> triangles = new List<int>();
            List<Material> materials = new List<Material>();
            List<Transform> bones = new List<Transform>();
            bool allNormals = true, allUvs = true;

            objectsInCombinedMesh.RemoveAll(o => o == null);
            foreach (GameObject go in objectsInCombinedMesh)
            {
                Renderer source = SourceRenderer(go);
                if (source == null)
                    continue;
                foreach (Material m in source.sharedMaterials)
                    if (m != null && !materials.Contains(m))
                        materials.Add(m);
                SkinnedMeshRenderer skinned = source as SkinnedMeshRenderer;
                Transform[] sourceBones = skinned != null && skinned.bones.Length > 0 ? skinned.bones : new[] { source.transform };
                foreach (Transform b in sourceBones)
                    if (b != null && !bones.Contains(b))
                        bones.Add(b);

                Mesh mesh = SourceMesh(source);
                if (mesh == null)
                    continue;
                Matrix4x4 toTarget = target.worldToLocalMatrix * source.transform.localToWorldMatrix;
                int offset = vertices.Count;
                Vector3[] v = mesh.vertices;
                Vector3[] n = mesh.normals;
                Vector2[] uv = mesh.uv;
                foreach (Vector3 p in v)
                    vertices.Add(toTarget.MultiplyPoint3x4(p));
                if (n.Length == v.Length)
                    foreach (Vector3 d in n)
                        normals.Add(toTarget.MultiplyVector(d).normalized);
                else
                    allNormals = false;
                if (uv.Length == v.Length)
                    uvs.AddRange(uv);
                else
                    allUvs = false;
                foreach (int t in mesh.triangles)
                    triangles.Add(t + offset);
            }

            Mesh combined = new Mesh();
            combined.name = name + "-mesh";
            combined.vertices = vertices.ToArray();
            if (allNormals)
                combined.normals = normals.ToArray();
            if (allUvs)
                combined.uv = uvs.ToArray();
            combined.triangles = triangles.ToArray();
            combined.RecalculateBounds();

            _targetRenderer.sharedMaterials = materials.ToArray();
            SkinnedMeshRenderer result = (SkinnedMeshRenderer)_targetRenderer;
            result.sharedMesh = combined;
            // This stub sets only the bones, writing no bone weights or bind poses onto the
            // combined mesh, unlike Mesh Baker's skinned results.
            result.bones = bones.ToArray();
            result.localBounds = combined.bounds;
        }
    }
}
