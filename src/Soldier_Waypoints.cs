/*
 * Holds patrol points as transforms and as positions that Soldier_Main copies from them, and draws
 * the positions as a closed loop.
 */
using UnityEngine;

public class Soldier_Waypoints : MonoBehaviour {
    public Transform[] Waypoints;
    public Transform[] RandomCasts;
    public Vector3[] WayPoints;

    void OnDrawGizmos()
    {
        for (int i = 0; i < WayPoints.Length; i++)
        {
            if (WayPoints.Length - 1 == i)
            {
                Gizmos.DrawLine(WayPoints[0], WayPoints[i]);
            }
            else
            {
                Gizmos.DrawLine(WayPoints[i], WayPoints[i + 1]);
            }
        }
    }
}
