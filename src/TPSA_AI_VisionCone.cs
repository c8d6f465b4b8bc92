/*
 * Rebuilds a fan-shaped mesh every LateUpdate from the ray endpoints of the TPSA_AI_Eyes component
 * on the same object. Vertex 0 sits at this object's origin, and there is one vertex per hit,
 * converted to local space. LateUpdate runs after the eyes' Update, so the mesh shows this frame's
 * rays. The material is switched to match status.
 */
using System.Collections.Generic;
using UnityEngine;

public class TPSA_AI_VisionCone : MonoBehaviour
{
    private Vector3[] newVertices;
    private Vector2[] newUV;
    private int[] newTriangles;
    private Mesh mesh;
    private MeshRenderer meshRenderer;

    public enum Status
    {
        Normal,
        Alert
    }

    public Status status;
    public Material normalMaterial;
    public Material alertMaterial;
    private TPSA_AI_Eyes eyes;

    private List<RaycastHit> hits;

    private void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        meshRenderer = GetComponent<MeshRenderer>();
        eyes = gameObject.GetComponent<TPSA_AI_Eyes>();
        meshRenderer.material = normalMaterial;
    }


    private void LateUpdate()
    {
        // Comparing against sharedMaterial means the material is assigned only when status
        // changes.
        if (status == Status.Normal && meshRenderer.sharedMaterial != normalMaterial)
        {
            meshRenderer.material = normalMaterial;
        }
        else if (status == Status.Alert && meshRenderer.sharedMaterial != alertMaterial)
        {
            meshRenderer.material = alertMaterial;
        }
        hits = this.eyes.frontHits;

        if (hits == null || hits.Count == 0)
            return;

        int index;
        var vertex = 1;

        // Triangle indices are rebuilt only when the hit count changes. The fan has hits.Count-1
        // triangles, each (0, v, v+1); for example, 3 hits give 4 vertices and the triangles
        // (0,1,2) and (0,2,3).
        if (mesh.vertices.Length != hits.Count + 1)
        {
            newVertices = new Vector3[hits.Count + 1];
            newTriangles = new int[(hits.Count - 1) * 3];

            for (var l = 0; l < newTriangles.Length; l++)
            {
                if (l % 3 == 0)
                {
                    newTriangles[l] = 0;
                    newTriangles[l + 1] = vertex;
                    newTriangles[l + 2] = vertex + 1;
                    vertex++;
                }
            }
        }

        newVertices[0] = new Vector3(0, 0, 0);
        for (index = 1; index <= hits.Count; index++)
        {
            newVertices[index] = transform.InverseTransformPoint(hits[index - 1].point);
        }

        newUV = new Vector2[newVertices.Length];
        for (index = 0; index < newUV.Length; index++)
        {
            // UVs use local x and z, so texture coordinates follow the cone's layout on the ground
            // plane.
            newUV[index] = new Vector2(newVertices[index].x, newVertices[index].z);
        }

        mesh.vertices = newVertices;
        mesh.triangles = newTriangles;
        mesh.uv = newUV;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

    }


    



}
