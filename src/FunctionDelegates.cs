using UnityEngine;

/// <summary>
/// Called by FindTheTree on its worker thread with the distance to the nearest tree, its world
/// position, its index and its prototype index (-1 when farther than 5 units).
/// </summary>
public delegate void distance(float dist, Vector3 pos, int id, int idx);

/// <summary>
/// Called by ItemDistanceCount on a pool thread with the squared horizontal distance to each item.
/// </summary>
public delegate void DistCounted(float[] IDist);
