/*
 * Holds settings only: prefabs, per-axis random rotation values, a ToChild object, Min and Max
 * transforms, a count defaulting to 1000, and a two-dimensional int map behind a plain property.
 * ExecuteInEditMode lets it run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TerrainRand : MonoBehaviour {

	public GameObject[] prefab;
	public float randomRotationX;
	public float randomRotationY;
	public float randomRotationZ;
	public GameObject ToChild;
	public Transform Min;
	public Transform Max;
	protected int[,] BackupMap;
	public int[,] backupMap
	        {
	            get
	            {
	                return BackupMap;
	            }
	            set
	            {
	                BackupMap = value;
	            }
	        }
	public int count = 1000;
}
