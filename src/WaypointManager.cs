/*
 * Draws, in the editor while selected, the navmesh route around the waypoints. A path runs from
 * each waypoint to the next, with the last leading back to the first. All corners are then joined
 * in order, and the final corner is linked to the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointManager : MonoBehaviour
{
    public GameObject[] waypointList;

    void OnDrawGizmosSelected()
    {
            DrawLinesWithNavigation();
    }

    void DrawLinesWithNavigation()
    {
        int fromPoint = 0;
        int toPoint = 1;
        List<Vector3> Corners = new List<Vector3>();

        while (fromPoint < waypointList.Length)
        {
            if (toPoint >= waypointList.Length)
            {
                toPoint = 0;
            }
            NavMeshPath path = new NavMeshPath();

            // -1 allows every navmesh area, and a failed path adds no corners. Three waypoints,
            // for example, give paths 0 to 1, 1 to 2 and 2 to 0.
            NavMesh.CalculatePath(waypointList[fromPoint].transform.position, waypointList[toPoint].transform.position, -1, path);

            for (int corner = 0; corner < path.corners.Length; corner++)
            {
                Corners.Add(path.corners[corner]);
            }
            
       

            fromPoint++;
            toPoint++;
        }

        int fromCorner = 0;
        int toCorner = 1;
        while (fromCorner < Corners.Count)
        {
            if (toCorner >= Corners.Count)
            {
                toCorner = 0;
            }

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(Corners[fromCorner], Corners[toCorner]);

            fromCorner++;
            toCorner++;
        }
    }
}
