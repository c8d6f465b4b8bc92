// Stand-in for UnityEngine.Terrain, TerrainData, TreeInstance, TreePrototype and SplatPrototype: terrain as data
// (a height grid, an alphamap of splat layers, tree instances).
using System;
using System.Linq;

namespace UnityEngine
{
    public struct TreeInstance
    {
        /// <summary>Position across the terrain, each axis 0..1.</summary>
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        public int prototypeIndex;
    }

    public class TreePrototype
    {
        public GameObject prefab;
    }

    public class SplatPrototype
    {
        public Texture2D texture;
    }

    public class TerrainData : Object
    {
        int heightRes = 33;
        float[,] heights = new float[33, 33];     // [z, x], 0..1 of size.y
        Vector3 sizeValue = new Vector3(1000f, 600f, 1000f);
        TreeInstance[] trees = new TreeInstance[0];
        SplatPrototype[] splats = new SplatPrototype[0];
        int alphaRes = 512;
        float[,,] alphamaps;                      // [z, x, layer]

        public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }

        /// <summary>Setting it resizes the height grid, which starts flat.</summary>
        public int heightmapResolution
        {
            get { return heightRes; }
            // Unity clamps this and rounds it to a power of two plus one (33, 65, 129 and so on).
            // This stub takes any value of 2 or more as it stands, so 100 gives a 100 by 100 grid.
            set { heightRes = Mathf.Max(2, value); heights = new float[heightRes, heightRes]; }
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
        }
        /// <summary>The height between grid points at x, y across the terrain (0..1 each), in world units.</summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (heightRes - 1), fy = Mathf.Clamp01(y) * (heightRes - 1);
            int x0 = Math.Min((int)fx, heightRes - 2), y0 = Math.Min((int)fy, heightRes - 2);
            float tx = fx - x0, ty = fy - y0;
            float bottom = heights[y0, x0] + (heights[y0, x0 + 1] - heights[y0, x0]) * tx;
            float top = heights[y0 + 1, x0] + (heights[y0 + 1, x0 + 1] - heights[y0 + 1, x0]) * tx;
            return (bottom + (top - bottom) * ty) * sizeValue.y;
        }

        public TreeInstance[] treeInstances
        {
            get { return (TreeInstance[])trees.Clone(); }
            set { trees = value == null ? new TreeInstance[0] : (TreeInstance[])value.Clone(); }
        }
        public int treeInstanceCount { get { return trees.Length; } }
        public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];

        /// <summary>Setting the layers keeps the weights of the layers that stay; a new alphamap is all layer 0.</summary>
        public SplatPrototype[] splatPrototypes
        {
            get { return (SplatPrototype[])splats.Clone(); }
            set { splats = value == null ? new SplatPrototype[0] : (SplatPrototype[])value.Clone(); }
        }
        public int alphamapResolution { get { return alphaRes; } set { alphaRes = Mathf.Max(1, value); } }
        public int alphamapWidth { get { return alphaRes; } }
        public int alphamapHeight { get { return alphaRes; } }
        public int alphamapLayers { get { return splats.Length; } }

        float[,,] Alphamaps()
        {
            int layers = splats.Length;
            if (alphamaps != null && alphamaps.GetLength(0) == alphaRes && alphamaps.GetLength(2) == layers) return alphamaps;
            float[,,] fresh = new float[alphaRes, alphaRes, layers];
            for (int y = 0; y < alphaRes; y++)
                for (int x = 0; x < alphaRes; x++)
                    for (int l = 0; l < layers; l++)
                    {
                        bool kept = alphamaps != null && y < alphamaps.GetLength(0) && x < alphamaps.GetLength(1) && l < alphamaps.GetLength(2);
                        fresh[y, x, l] = kept ? alphamaps[y, x, l] : (alphamaps == null && l == 0 ? 1f : 0f);
                    }
            return alphamaps = fresh;
        }

        /// <summary>The control textures: texture i holds the weights of layers 4i..4i+3 in r, g, b, a.</summary>
        public Texture2D[] alphamapTextures
        {
            get
            {
                // Each read builds new textures from the weights, so pixels written to them never
                // reach GetAlphamaps or later reads. Unity returns the terrain data's own control
                // textures.
                float[,,] map = Alphamaps();
                int layers = map.GetLength(2);
                Texture2D[] result = new Texture2D[(layers + 3) / 4];
                for (int i = 0; i < result.Length; i++)
                {
                    Texture2D tex = new Texture2D(alphaRes, alphaRes);
                    tex.name = "SplatAlpha " + i;
                    for (int y = 0; y < alphaRes; y++)
                        for (int x = 0; x < alphaRes; x++)
                        {
                            float[] w = new float[4];
                            for (int k = 0; k < 4 && 4 * i + k < layers; k++) w[k] = map[y, x, 4 * i + k];
                            tex.SetPixel(x, y, new Color(w[0], w[1], w[2], w[3]));
                        }
                    result[i] = tex;
                }
                return result;
            }
        }

        /// <summary>The splat weights from cell (x, y): [row, column, layer].</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] map = Alphamaps();
            int layers = map.GetLength(2);
            float[,,] result = new float[height, width, layers];
            for (int row = 0; row < height; row++)
                for (int col = 0; col < width; col++)
                    for (int l = 0; l < layers; l++) result[row, col, l] = map[y + row, x + col, l];
            return result;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            float[,,] target = Alphamaps();
            // Layers beyond the smaller of the two layer counts are dropped without a message.
            // Unity throws when the map's layer count differs from alphamapLayers.
            int layers = Math.Min(map.GetLength(2), target.GetLength(2));
            for (int row = 0; row < map.GetLength(0); row++)
                for (int col = 0; col < map.GetLength(1); col++)
                    for (int l = 0; l < layers; l++) target[y + row, x + col, l] = map[row, col, l];
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public Vector3 GetPosition() { return transform.position; }
    }
}
