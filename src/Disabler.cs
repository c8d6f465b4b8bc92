/*
 * Keeps an instance of SpawnObject alive only while the main camera is within Distance of this
 * object's starting position, checking every two seconds. The distance is full 3D and not squared,
 * and at exactly Distance nothing changes. If no main camera is found, any spawned object is
 * destroyed and the lookup is retried on the next check.
 */
using UnityEngine;

public class Disabler : MonoBehaviour
{
    public float Distance;
    public GameObject SpawnObject;
    GameObject SpawnedObject;
    Transform Mcamera;
    float d;
    Vector3 MPos;
    // Use this for initialization
    void Start()
    {
        // Captured once, so moving this object later moves neither the spawn point nor the check.
        MPos = transform.position;
        NoUpdate();
    }
    Quaternion identity = Quaternion.identity;
    void NoUpdate()
    {
        if (Mcamera == null)
        {
            if (Camera.main)
            {
                Mcamera = Camera.main.transform;
            }
            else
            {
                Destroy(SpawnedObject);
            }
        }
        else
        {
            d = Vector3.Distance(MPos, Mcamera.position);
            if (d < Distance && SpawnedObject == null)
            {
                SpawnedObject = (GameObject)Instantiate(SpawnObject, MPos, identity);
            }
            else
            {
                if (d > Distance && SpawnedObject)
                {
                    Destroy(SpawnedObject);
                }
            }
        }
        Invoke("NoUpdate", 2f);
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Distance);
    }
}
