/*
 * Spawns loot around towns on the master client, or when offline. A coroutine wakes every eight
 * seconds and visits each town. It unlocks the town's achievement once when the local player comes
 * near, then checks whether any player in spawn.players is within range. If so, it refills each
 * empty spawn point whose cooldown has passed with a random object from a random loot pack.
 * Network spawns go through PhotonNetwork.Instantiate so other clients see them, and on those
 * clients this component disables itself. The SpawnPosition and SpawnPoint records carry per-town
 * and per-point state between passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ru.lorlania.itut;
public class LootSpawn : MonoBehaviour
{
    public LootObj[] Loot;
    public SpawnPosition[] Spawn;
    public bool inNetwork;
    public MSpawn spawn;
    MissionBanker Bank;
    GameObject[] Players
    {
        get
        {
            return spawn.players;
        }
    }
    WaitForSeconds wait8 = new WaitForSeconds(8);
    WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
    void Start()
    {
        Bank = FindObjectOfType<MissionBanker>();
        inNetwork = Virtual.inNetwork;
        // Only one machine spawns, so each loot object exists once rather than once per client.
        if ((inNetwork && PhotonNetwork.isMasterClient) || !inNetwork)
        {
            foreach (SpawnPosition S in Spawn)
            {
                // Cached for the achievement check; the spawn check reads the live position.
                S.TownPosition2 = S.TownPosition.position;
            }
            StartCoroutine(NoUpdateCycle());
        }
        else
        {
            this.enabled = false;
        }
    }

    /// <summary>
    /// Squared XZ distance, so SpawnPosition.Distance2D is compared as a squared value: 2500 means
    /// 50 units.
    /// </summary>
    float Distance(Vector3 v)
    {
        return v.x * v.x + v.z * v.z;
    }
    /// <summary>
    /// Finds the mission whose GoHere is this town's transform and returns its key. With no match
    /// it logs an error and returns an empty string.
    /// </summary>
    string GetKey(Transform tr)
    {
        foreach (MissionBank B in Bank.Bank)
        {
            if (B.GoHere == tr)
            {
                return B.GetKey();
            }
        }
        Debug.LogError("Error");
        return string.Empty;
    }
    IEnumerator NoUpdateCycle()
    {
        float time = 0;
        while (true)
        {
            // One timestamp per pass, so every spawn in a pass uses the same base for its
            // cooldown.
            time = Time.timeSinceLevelLoad;
            if (Virtual.Player)
            {
                Vector3 playerPos = Virtual.Player.transform.position;
                int pack = 0;
                foreach (SpawnPosition town in Spawn)
                {
                    // LastUnlocked makes the achievement call happen once per town.
                    if ((!town.LastUnlocked) && (Distance(town.TownPosition2 - playerPos) < town.Distance2D))
                    {
                        Virtual.GController.OpenAchivement(GetKey(town.TownPosition));
                        town.LastUnlocked = true;
                    }
                    Vector3 townPoint = town.TownPosition.position;
                    bool playerNear = false;
                    float dist = town.TownRadius;
                    if (Players.Length > 0)
                    {
                        foreach (GameObject player in Players)
                        {
                            if (player != null)
                            {
                                dist = Distance(player.transform.position - townPoint);
                                // NoNeedDistance makes the first non-null player count as near.
                                if (dist < town.Distance2D || town.NoNeedDistance)
                                {
                                    playerNear = true;
                                    break;
                                }
                                // Each player checked and found not near costs one frame,
                                // spreading the work over frames.
                                yield return waitEnd;
                            }
                        }
                    }
                    if (playerNear)
                    {
                        foreach (SpawnPoint point in town.TownPoint)
                        {
                            // A point refills only once its object is gone (a destroyed object
                            // compares to false) and its cooldown has passed. Spawning at 100 s
                            // from a pack with a RespawnTime of 60 sets the earliest refill to 160 s.
                            if ((point.Spawned == false) && point.LastSpawn < time)
                            {
                                // A pack is chosen anew for each point, and an object within it at
                                // random, so the chosen pack's ReadyObject must not be empty.
                                pack = Random.Range(0, Loot.Length);

                                GameObject Spawned;
                                if (inNetwork)
                                {
                                    // PhotonNetwork.Instantiate takes the prefab by name, with
                                    // group 0.
                                    Spawned = PhotonNetwork.Instantiate(Loot[pack].ReadyObject[Random.Range(0, Loot[pack].ReadyObject.Length)].name, point.Point.position, Random.rotation, 0);
                                }
                                else
                                {
                                    Spawned = (GameObject)Instantiate(Loot[pack].ReadyObject[Random.Range(0, Loot[pack].ReadyObject.Length)], point.Point.position, Random.rotation);
                                }

                                point.Spawned = Spawned;
                                point.LastSpawn = time + Loot[pack].RespawnTime;
                            }
                            yield return waitEnd;
                        }
                    }
                }

            }
            // Eight seconds between passes, including while no player exists.
            yield return wait8;

        }
    }
}


/// <summary>
/// A loot pack: candidate prefabs, and the cooldown in seconds applied to a point after it spawns
/// from this pack.
/// </summary>
[System.Serializable]
public class LootObj
{
    public string PackName;
    public GameObject[] ReadyObject;
    public float RespawnTime;
}
/// <summary>
/// Per-town settings plus runtime state: TownPosition2 is filled in Start, and LastUnlocked flips
/// once the achievement is sent.
/// </summary>
[System.Serializable]
public class SpawnPosition
{
    public string TownName;
    public float Distance2D;
    public bool NoNeedDistance;
    public Transform TownPosition;
    [HideInInspector]
    public Vector3 TownPosition2;
    public float TownRadius;
    public SpawnPoint[] TownPoint;
    public bool LastUnlocked;
}
/// <summary>
/// One spawn slot. Spawned holds the live object, and LastSpawn the earliest time, in seconds since
/// level load, at which it may refill.
/// </summary>
[System.Serializable]
public class SpawnPoint
{
    public Transform Point;
    public GameObject Spawned;
    public float LastSpawn;
    public SpawnPoint(Transform pos)
    {
        Point = pos;
    }
}
