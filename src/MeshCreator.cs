/*
 * Remaps the UVs of 256 terrain slice meshes, found by name on a 16 by 16 grid, so that each slice
 * samples its own cell of one shared texture.
 */
using UnityEngine;

public class MeshCreator : MonoBehaviour
{   
	public Material mat;

	public MeshFilter m;

	public Material tMat;

	public MeshFilter DeckMesh;

	int x;

	int y;

	Color[] RotateMatrix(Color[] matrix, int n) 
	{
	    Color[] ret = new Color[n*n];
	 
	    for (int i = 0; i < n; ++i) 
	        for (int j = 0; j < n; ++j) 
	           ret[i*n + j] = matrix[(n-j-1)*n + i];
	 
	    return ret;
	}

	void Start()
	{
		for(x = 1; x < 17; x++)
		for(y = 1; y < 17; y++)
		{
			m = GameObject.Find("Terrain_Full_Slice_"+ y + "_" + x +" Model").GetComponentInChildren<MeshFilter>();

			
			Vector2[] tempUVs = m.mesh.uv;
			
			for(int i = 0; i < tempUVs.Length; i++)
			{
                // Each UV is turned 90° about the origin, (u, v) to (-v, u), shrunk to 1/16 and
                // shifted per slice: x = 2, y = 3 gives shifts of -0.0625 and 0.125.
                Quaternion r = Quaternion.Euler(0, 0, 90f);
				Vector2 predUV = r * tempUVs[i];
				float shiftX = 0.0625f * -x + 0.0625f;
				float shiftY = 0.0625f *y - 0.0625f;
				predUV.x = (predUV.x / 16f) +shiftX;
				predUV.y = (predUV.y / 16f)+shiftY;

				tempUVs[i] = predUV;

			}

			m.mesh.uv = tempUVs;
		}
	}
}
