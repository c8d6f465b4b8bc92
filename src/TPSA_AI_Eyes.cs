/*
 * Each frame casts a horizontal fan of rays around the object's up axis and stores one RaycastHit
 * per ray in frontHits, which TPSA_AI_VisionCone reads to build its mesh. A ray that hits nothing
 * gets a made-up point at fovMaxDistance, so every ray has an endpoint. Debug lines and gizmo
 * spheres draw the fan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TPSA_AI_Eyes : MonoBehaviour
{

    public bool Active = true;
    public int quality = 1;
    public int fovAngle = 90;
    public float fovMaxDistance = 15.0f;


    public bool debugRaysEnabled;
    public LayerMask exceptLayer;

   
    public List<RaycastHit> frontHits = new List<RaycastHit>();

    private int numRays;
    private float currentAngle;
    private Vector3 direction;
    private RaycastHit hit;



    void Update()
    {
        if (!Active)
            return;

        // Rays are spaced 1/quality degrees apart, starting at minus half of fovAngle, and
        // fovAngle/2 is integer division. For example, fovAngle 90 and quality 2 give 180 rays
        // starting at -45 in 0.5° steps, with the last at 44.5.
        numRays = (fovAngle*quality);
        currentAngle = ((fovAngle / 2) * -1);
        frontHits.Clear();
        
        for (var i = 0; i < numRays; i++)
        {
            direction = Quaternion.AngleAxis(currentAngle, transform.up) * transform.forward;
            hit = new RaycastHit();
            if (!Physics.Raycast(transform.position, direction, out hit, fovMaxDistance, ~exceptLayer))
                hit.point = transform.position + direction*fovMaxDistance;

            frontHits.Add(hit);
            
            currentAngle += (1.0f/quality);
        }


        
        if(debugRaysEnabled && Debug.isDebugBuild && frontHits.Count() > 0)
        {
            foreach (var hit in frontHits)
            {

                if (hit.distance <= fovMaxDistance)
                {
                    if(hit.transform && hit.transform.tag == "Player")
                    Debug.DrawLine(transform.position, hit.point, Color.red);
                    else
                    Debug.DrawLine(transform.position, hit.point, Color.cyan);
                }
            }
        }
        
       


    }

    void OnDrawGizmosSelected()
    {

        Gizmos.color = Color.cyan;
        if (debugRaysEnabled && frontHits.Count() > 0)
        {

            foreach (var hit in frontHits)
            {
                Gizmos.DrawSphere(hit.point, 0.08f);
            }
        }
    }

}
