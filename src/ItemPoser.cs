/*
 * Measures squared horizontal distances from the player to every object tagged Item, every two
 * seconds, on a thread-pool thread. Each pass snapshots Item and ArrowHere positions into Items
 * and Home, then queues an ItemDistanceCount that is given only plain Vector3 values. The worker
 * reports through the static Counted callback, which stores the array in SItemsDist and sets the
 * volatile End flag. The coroutine polls End once a second, then clears it and copies the result
 * into ItemsDist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class ItemPoser : MonoBehaviour {
    public List<Vector3> Items;
    public List<Vector3> Home;
    public float[] ItemsDist;
    public static float[] SItemsDist;
    GameObject[] items;
    GameObject[] home;
    WaitForSeconds wait = new WaitForSeconds(2);
    WaitForSeconds pollWait = new WaitForSeconds(1);
    static volatile bool End = false;
    void Start()
    {
        StartCoroutine("AutoUpdate");
    }

    Transform Player;


    IEnumerator AutoUpdate()
    {
        while (true)
        {
            // Player is picked up from Virtual.FootSteper on one pass and used only from the next
            // pass on, so the first distances arrive at least one 2 s wait later.
            if (!Player && Virtual.FootSteper != null)
            {
                Player = Virtual.FootSteper.transform;
            }
            else if (Player)
            {
                items = GameObject.FindGameObjectsWithTag("Item");
                home = GameObject.FindGameObjectsWithTag("ArrowHere");
                
                Items.Clear();
                Home.Clear();
                foreach (GameObject it in items)
                {
                    Items.Add(it.transform.position);
                }
                foreach (GameObject it in home)
                {
                    Home.Add(it.transform.position);
                }
                
                ItemDistanceCount counter = new ItemDistanceCount(Player.position, Items.ToArray(), Counted);
                ThreadPool.QueueUserWorkItem(delegate(object s)
                                {
                                    counter.Start();
                                }, null);
                while (!End)
                {
                    yield return pollWait;
                }
                End = false;
                ItemsDist = SItemsDist;
            }
            yield return wait;
        }
    }
    static void Counted(float[] distances)
    {
        SItemsDist = distances;
        End = true;
    }
}

public class ItemDistanceCount
{
    Vector3 Player;
    Vector3[] Item;
    DistCounted callback;
    public ItemDistanceCount(Vector3 Player, Vector3[] Item, DistCounted callback)
    {
        this.Player = Player;
        this.Item = Item;
        this.callback = callback;
    }
    public void Start()
    {
        List<float> distances = new List<float>(0);
        foreach (Vector3 position in Item)
        {
            distances.Add(Distance(position - Player));
        }
        callback(distances.ToArray());
    }
    float Distance(Vector3 v)
    {
        // Height is ignored and no square root is taken; for example player (0,0,0) and item
        // (3,5,4) give 9 + 16 = 25.
        return v.x * v.x + v.z * v.z;
    }
}
