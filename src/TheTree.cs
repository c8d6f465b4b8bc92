/*
 * Manages a tree built from separate parts. Damage hides the intact part nearest a hit. NoUpdate,
 * started from Start and rerun every 1.3 seconds, watches for every part being destroyed. It then
 * disables the DisableThe objects and, on the master client or offline, spawns SpawnTree at
 * SpawnHere. After that it removes the object once the nearest player is more than 10 units away.
 */
using UnityEngine;

[System.Serializable]
public class TreeObject{
        public GameObject AllHere;
        public Transform pos;
        public bool Destroyed;
}

public class TheTree : MonoBehaviour {

    public TreeObject[] TObjects;
    public GameObject[] DisableThe;
    public Transform SpawnHere;
    public GameObject SpawnTree;
    private bool spawned;
    private float dst;
    private float playerDst;
    private Vector3 myPosition;
    private bool InNetwork;
    private MSpawn mspawn;
    /// <summary>
    /// Read from the MSpawn found in Start on every access.
    /// </summary>
    private GameObject[] Players
    {
        get { return mspawn.players; }
    }
    void Start()
    {
        myPosition = transform.position;
        foreach (TreeObject t in TObjects)
        {
            t.pos = t.AllHere.transform;
        }
        InNetwork = Virtual.InNetwork();
        mspawn = FindObjectOfType<MSpawn>();
        NoUpdate();
    }

    void NoUpdate()
    {
        if (!spawned)
        {
            int destroyedCount = 0;
            foreach (TreeObject t in TObjects)
            {
                if (t.Destroyed)
                {
                    destroyedCount++;
                }
            }
            // An empty TObjects array counts as fully destroyed, so the replacement spawns on the
            // first pass.
            if (destroyedCount == TObjects.Length)
            {
                if (!spawned)
                {
                    spawned = true;
                    foreach (GameObject ob in DisableThe) { ob.SetActive(false); }
                    if (PhotonNetwork.isMasterClient || !InNetwork)
                        Virtual.Instantiate(SpawnTree, SpawnHere.position, SpawnHere.rotation, Where.OnServer);
                }
            }
        }
        else
        {
            if (!InNetwork)
            {
                myPosition = transform.position;
                dst = (myPosition - Virtual.Player.transform.position).sqrMagnitude;
                // This is a squared distance, so 100 means 10 units. Offline, the only player
                // checked is Virtual.Player.
                if (dst > 100)
                {
                        Virtual.Destroy(gameObject);
                }
            }
            else if(PhotonNetwork.isMasterClient && InNetwork || !InNetwork)
            {
                dst = Mathf.Infinity;
                // With no players listed, nothing is destroyed.
                if (Players.Length > 0)
                {
                    foreach (GameObject pl in Players)
                    {
                        playerDst = (myPosition - pl.transform.position).sqrMagnitude;
                        if (dst>playerDst)
                        {
                            dst = playerDst;
                        }        
                    }
                    if (dst > 100)
                    {
                        Virtual.Destroy(gameObject);
                    }
                }
            }
        }
        this.Invoke("NoUpdate", 1.3f);
    }
    public void ApplyDamage(Vector3 pos)
    {
        Damage(pos);
    }
    [PunRPC]
    public void Damage(Vector3 pos)
    {
        // Squared distances are used to pick the nearest part that is not yet destroyed.
        float min = Mathf.Infinity;
        int idx = 0;
        TreeObject to = new TreeObject();
        for (int i = 0; i < TObjects.Length; i++)
        {
            to = TObjects[i];
            if (!to.Destroyed)
            {
                float d = (pos - TObjects[i].pos.position).sqrMagnitude;
                if (d < min)
                {
                    min = d;
                    idx = i;
                }
            }
        }

        // When every part is already destroyed, idx stays 0, so part 0 is hidden and marked again.
        TObjects[idx].AllHere.SetActive(false);
        TObjects[idx].Destroyed = true;
    }
}
