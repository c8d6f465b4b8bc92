using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the patrol route in the editor while the object is selected.
/// </summary>
public class WaypointManager : MonoBehaviour
{
    public GameObject[] waypointList;

    void OnDrawGizmosSelected()
    {
            DrawLinesWithNavigation();
    }

    void DrawLinesWithNavigation()
    {
        int aINDEX = 0;
        int bINDEX = 1;
        List<Vector3> Corners = new List<Vector3>();

        // Builds a navmesh path from each waypoint to the next, wrapping the last back to the
        // first. Area mask -1 allows all areas. A failed path adds no corners.
        while (aINDEX < waypointList.Length)
        {
            if (bINDEX >= waypointList.Length)
            {
                bINDEX = 0;
            }
            NavMeshPath path = new NavMeshPath();

            NavMesh.CalculatePath(waypointList[aINDEX].transform.position, waypointList[bINDEX].transform.position, -1, path);

            for (int corner = 0; corner < path.corners.Length; corner++)
            {
                Corners.Add(path.corners[corner]);
            }
            
       

            aINDEX++;
            bINDEX++;
        }

        int aINDEX2 = 0;
        int bINDEX2 = 1;
        // Joins all corners in order and closes the loop back to the first corner.
        while (aINDEX2 < Corners.Count)
        {
            if (bINDEX2 >= Corners.Count)
            {
                bINDEX2 = 0;
            }

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(Corners[aINDEX2], Corners[bINDEX2]);

            aINDEX2++;
            bINDEX2++;
        }
    }
}
