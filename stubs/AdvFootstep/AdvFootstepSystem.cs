// Stand-in for the AdvFootstepSystem asset: names the texture of the ground under the object (terrain splat or mesh material).
using UnityEngine;

public class AdvFootstepSystem : MonoBehaviour
{
    public LayerMask GroundLayers = Physics.DefaultRaycastLayers;

    private string lastTexture = "";

    /// <summary>
    /// The name of the texture under the object: a ray goes down from just above it to 3 below it; on a terrain the splat layer
    /// with the largest weight at the hit point, on anything else the main texture of its renderer's material.
    /// Over nothing (or an untextured hit) the last ground texture stays.
    /// </summary>
    public string NameCurTexture
    {
        get
        {
            RaycastHit hit;
            Vector3 origin = transform.position + Vector3.up * 0.5f;
            if (Physics.Raycast(origin, Vector3.down, out hit, 3.5f, GroundLayers))
            {
                string name = TextureAt(hit);
                if (name != null)
                    lastTexture = name;
            }
            return lastTexture;
        }
    }

    static string TextureAt(RaycastHit hit)
    {
        TerrainCollider terrainCollider = hit.collider as TerrainCollider;
        if (terrainCollider != null)
            return TerrainTextureAt(terrainCollider.terrainData, terrainCollider.transform.position, hit.point);
        Renderer renderer = hit.collider.GetComponent<Renderer>();
        if (renderer == null)
            renderer = hit.collider.GetComponentInParent<Renderer>();
        if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.mainTexture == null)
            return null;
        return renderer.sharedMaterial.mainTexture.name;
    }

    static string TerrainTextureAt(TerrainData data, Vector3 terrainPosition, Vector3 point)
    {
        if (data == null || data.alphamapLayers == 0)
            return null;
        Vector3 size = data.size;
        int x = Mathf.Clamp((int)((point.x - terrainPosition.x) / size.x * data.alphamapWidth), 0, data.alphamapWidth - 1);
        int z = Mathf.Clamp((int)((point.z - terrainPosition.z) / size.z * data.alphamapHeight), 0, data.alphamapHeight - 1);
        float[,,] weights = data.GetAlphamaps(x, z, 1, 1);
        int best = 0;
        for (int layer = 1; layer < weights.GetLength(2); layer++)
            if (weights[0, 0, layer] > weights[0, 0, best])
                best = layer;
        Texture2D texture = data.splatPrototypes[best].texture;
        return texture != null ? texture.name : null;
    }
}
