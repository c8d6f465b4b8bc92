/*
 * At Start, builds a byte grid for each configured terrain that records the dominant splat layer
 * in each alphamap cell. This turns GetTexture and GetName into one array read per world position.
 * Entries in ReadyT are matched by terrain name. GetTerrainID returns an index into terrains.
 * Start also copies each terrain's tree instances into its TerrainCollider's terrain data.
 */
using System.Collections.Generic;
using UnityEngine;

public class Helper : MonoBehaviour
{
	public ReadyTerrainPack[] terrains;


	public ReadyTerrain[] ReadyT;
	// Use this for initialization
	void Start () 
	{
		if (terrains.Length > 0) 
		{
			List<ReadyTerrain> readies = new List<ReadyTerrain>(0);

			foreach (var t in terrains) 
			{
				// count is the number of splat layers, which is the third dimension of the
				// alphamap array.
				int count = t.terrain.terrainData.splatPrototypes.Length;
				Vector3 size = t.terrain.terrainData.size;
				int width = t.terrain.terrainData.alphamapWidth;
				int height = t.terrain.terrainData.alphamapHeight;
				byte[,] bytes = new byte[width,height];
				float[,,] alpha = t.terrain.terrainData.GetAlphamaps(0,0,width,height);
				byte index = 0;
				float cur = 0f;
				for (int i = 0; i < width; ++i)
				{
					for (int j = 0; j < height; ++j)
					{
						// Picks the layer with the strongest weight. Ties keep the lower index,
						// and a cell with all weights at 0 gets layer 0. For example, weights 0.2,
						// 0.5 and 0.3 give index 1.
						index = 0;
						cur = 0f;
						for (byte m = 0; m < count; ++m) 
						{
							if (alpha[i,j,m] > cur) 
							{
								cur = alpha[i,j,m];
								index = m;
							}
						}
						bytes[i,j] = index;
					}
				}
				readies.Add(new ReadyTerrain(t.terrain, bytes, width, height, size));
				t.terrain.GetComponent<TerrainCollider>().terrainData.treeInstances = t.terrain.terrainData.treeInstances;
			}
			ReadyT = readies.ToArray();
		}
	}

	/// <summary>
	/// Returns the splat texture of the dominant layer at a world position; tname must match a
	/// terrain name in ReadyT, otherwise T stays null and the call throws.
	/// </summary>
	public Texture GetTexture(Vector3 pos, string tname)
	{
		Terrain T = null;
		byte[,] bytes = new byte[0,0];
		int width = 0;
		int height = 0;
		Vector3 size = Vector3.zero;
		foreach (var t in ReadyT) 
		{
			if (t.TName == tname) 
			{
				width = t.width;
				height = t.height;
				size = t.size;
				T = t.t;
				bytes = t.index;
				break;
			}
		}
		// Turns the world position into fractions of the terrain size. With the terrain at the
		// origin, size.z 100 and width 512, z = 50 gives 0.5 and row 256. The alphamap grid is
		// indexed by z first, then x. A position outside the terrain gives an index outside the
		// grid.
		pos -= T.GetPosition();
		pos.x = pos.x / size.x;
		pos.z = pos.z / size.z;
		int index = bytes[(int)(pos.z * width), (int)(pos.x * height)];
		return T.terrainData.splatPrototypes[index].texture;
	}

	/// <summary>
	/// Does the same lookup as GetTexture but returns the texture's name.
	/// </summary>
	public string GetName(Vector3 pos, string tname)
	{
		Terrain T = null;
		byte[,] bytes = new byte[0,0];
		int width = 0;
		int height = 0;
		Vector3 size = Vector3.zero;
		foreach (var t in ReadyT) 
		{
			if (t.TName == tname) 
			{
				width = t.width;
				height = t.height;
				size = t.size;
				T = t.t;
				bytes = t.index;
				break;
			}
		}
		pos -= T.GetPosition();
		pos.x = pos.x / size.x;
		pos.z = pos.z / size.z;
		int index = bytes[(int)(pos.z * width), (int)(pos.x * height)];
		return T.terrainData.splatPrototypes[index].texture.name;
	}

	/// <summary>
	/// Returns -1 when no terrain has this name.
	/// </summary>
	public int GetTerrainID(string Name)
	{
		for (int i = 0; i < terrains.Length; ++i) 
		{
			if (terrains[i].terrain.name == Name)
				return i;
		}
		return -1;
	}
}
[System.Serializable]
public class ReadyTerrain
{
	public string TName;
	public Terrain t;
	public byte[,] index;
	public Vector3 size;
	public int width, height;
	public ReadyTerrain(Terrain T, byte[,] bytes, int width, int height, Vector3 size)
	{
		t = T;
		index = bytes;
		// The terrain's object name is the key that GetTexture and GetName match on.
		TName = t.name;
		this.size = size;
		this.width = width;
		this.height = height;
	}

}
[System.Serializable]
public class ReadyTerrainPack
{
	public Terrain terrain;
	public TerrainCollider collider;
	public Transform Center;

	public ReadyTerrainPack(Terrain tr, TerrainCollider col, Transform center)
	{
		terrain = tr;
		collider = col;
		Center = center;
	}
}
