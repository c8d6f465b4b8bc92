/*
 * Streams a set of prefabs in and out around this object, based on how far the local player's
 * target is on the horizontal plane. A five-second poll started from Start compares the squared XZ
 * distance with two thresholds. Inside the smaller one, the Load coroutine loads each prefab
 * asynchronously, one at a time, and places it at its matching spawn point. Beyond the larger one,
 * Load is stopped and Delete destroys everything it created. The shared list of spawned objects
 * ties the two coroutines together, and the inventory's LoadingState flag is raised while either
 * one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ru.lorlania.itut;

public class CityLoader : MonoBehaviour
{
    /// <summary>
    /// Radii in world units as set in the Inspector. Start squares both in place so they can be
    /// compared with the squared result of Distance; 250 and 300 become 62500 and 90000.
    /// </summary>
    public float MinimalDistance = 250f;
    public float MaximalDistance = 300f;
    /// <summary>
    /// Resource paths. Entry i is placed at SpawnPoint i, so this array must not be longer than
    /// SpawnPoint.
    /// </summary>
    public string[] prefab;
    public Transform[] SpawnPoint;
    List<GameObject> SpawnedPrefab = new List<GameObject>(0);
    private bool Spawned = false;
    private Mobile myPlayer;
    Vector3[] pos;
    Vector3 CenterPos;
    Quaternion[] rot;
    ResourceRequest request;
    Vector3 one = Vector3.one;
    void Start()
    {
        MaximalDistance *= MaximalDistance;
        MinimalDistance *= MinimalDistance;
        // Spawn poses are copied once here, so moving a spawn point later does not change where
        // Load places an object, although the object is still parented to it.
        pos = new Vector3[SpawnPoint.Length];
        rot = new Quaternion[SpawnPoint.Length];
        Transform point = null;

        for (int i = 0; i < SpawnPoint.Length; i++)
        {
            point = SpawnPoint[i];
            rot[i] = point.rotation;
            pos[i] = point.position;
        }

        CenterPos = transform.position;
        NoUpdate();
    }
    /// <summary>
    /// Squared distance on the XZ plane only; height is ignored. The result is never square-rooted,
    /// so it stays comparable with the squared thresholds.
    /// </summary>
    float Distance(Vector3 v)
    {
        return v.x * v.x + v.z * v.z;
    }

    void NoUpdate()
    {
        if (Virtual.Player)
        {
            myPlayer = Virtual.mobile;
            if (!Spawned)
            {
                // A target 200 units away gives 40000, which is below 62500, so loading starts.
                // Between the two radii neither branch fires, which keeps the city from reloading
                // at the boundary.
                if (Distance(myPlayer.MyCurTargetPosition.position - CenterPos) < MinimalDistance)
                {
                    StartCoroutine("Load");
                    Spawned = true;
                }
            }
            else
            {
                if (Distance(myPlayer.MyCurTargetPosition.position - CenterPos) > MaximalDistance)
                {
                    if (Virtual.inv != null)
                    {
                        Virtual.inv.LoadingState = true;
                    }
                    // StopCoroutine by name matches the string-started Load. Objects from a
                    // half-finished load are already in the list, so Delete still removes them.
                    StopCoroutine("Load");
                    StartCoroutine("Delete");
                    Spawned = false;
                }
            }
        }
        // Re-arms itself, so the check repeats every five seconds for the object's lifetime,
        // including while no player exists.
        Invoke("NoUpdate", 5f);
    }

    IEnumerator Load()
    {
        if (Virtual.inv != null)
        {
            Virtual.inv.LoadingState = true;
        }
        int spawned = 0;
        yield return new WaitForEndOfFrame();
        while (spawned < prefab.Length)
        {
            request = Resources.LoadAsync(prefab[spawned], typeof(GameObject));
            while (!request.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            // The pose index matches the prefab index. Setting localScale after SetParent gives
            // the object unit local scale whatever the spawn point's scale.
            GameObject go = (GameObject)Instantiate((GameObject)request.asset, pos[spawned], rot[spawned]);
            SpawnedPrefab.Add(go);
            go.transform.SetParent(SpawnPoint[spawned]);
            go.transform.localScale = one;
            request = null;
            // Runs after each prefab, so assets that are no longer referenced are freed while
            // loading continues.
            Resources.UnloadUnusedAssets();
            spawned += 1;
        }
        if (Virtual.inv != null)
        {
            Virtual.inv.LoadingState = false;
        }
    }
    IEnumerator Delete()
    {
        yield return new WaitForEndOfFrame();
        foreach (GameObject go in SpawnedPrefab)
        {
            // DestroyImmediate removes each object within this frame rather than at frame end.
            DestroyImmediate(go);
        }
        SpawnedPrefab.Clear();
        request = null;
        Resources.UnloadUnusedAssets();
        if (Virtual.inv != null)
        {
            Virtual.inv.LoadingState = false;
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, MinimalDistance);
        Gizmos.DrawWireSphere(transform.position, MaximalDistance);
    }
}
