/*
 * Spawns mobs around players and removes the ones no player is near. Start runs three loops that
 * reschedule themselves: RescanPlayers every 5 s, AutoUpdate every 10 s and DeleteOld every 3 s.
 * AutoUpdate picks the next mob group and starts one FindNearPoint coroutine per player.
 * FindNearPoint chooses the closest spawn point whose cooldown is over, counts mobs near it and,
 * if the group's limits allow, calls SpawnMob. SpawnMob records each mob in both the group's
 * Spawned list and the shared mobs list, and the next count reads these lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MSpawn : MonoBehaviour
{
	[Header("Мобы")]
	public Mobe[] Mobs;

	public float MaxDistanceToPlayer = 150f;

	/// <summary>
	/// Seconds a spawn point stays blocked after it spawns a mob.
	/// </summary>
	public float RespawnTime = 25f;

    int count;

	Transform point;

	public Mobile[] Players;

	public GameObject[] players;

	int curMob;

    public List<GameObject> mobs;

    bool InNetwork;

	Vector3 down = Vector3.down;

	Vector3 zero = Vector3.zero;

	WaitForEndOfFrame end = new WaitForEndOfFrame();

	WaitForSeconds wait3 = new WaitForSeconds(3f);

    int mobID;

    public Transform[] AddToList;

	void Start()
	{
        InNetwork = Virtual.InNetwork();
        // Squared once so it can be compared with sqrMagnitude values; the default 150 becomes
        // 22500.
        MaxDistanceToPlayer *= MaxDistanceToPlayer;
        if(!PhotonNetwork.isMasterClient)
            if (InNetwork)
            {
                enabled = false;
                // Disabling stops no Invoke, so the loops below are not started here.
                return;
            }
        RescanPlayers();
        AutoUpdate();
        DeleteOld();
	}

    /// <summary>
    /// Squared distance on the horizontal plane only: height is ignored, so (3, 50, 4) gives 25.
    /// </summary>
    float Distance(Vector3 v)
    {
        return v.x * v.x + v.z * v.z;
    }

    void DeleteOld()
    {
        // One group per call, round robin: with three groups, calls check groups 0, 1, 2, 0, so
        // each group is checked every 9 s.
        Mobe group = Mobs[mobID];

        foreach (GameObject g in group.Spawned)
        {
            bool nearPlayer = false;
            if (g)
            {
                foreach (Mobile p in Players)
                {
                    if (p != null)
                    {
                        // A mob is kept while any player's MyCurTargetPosition is within 22500
                        // squared horizontal units (150 units); this constant does not follow
                        // MaxDistanceToPlayer.
                        if (Distance(p.MyCurTargetPosition.position - g.transform.position) < 22500)
                        {
                            nearPlayer = true;
                            break;
                        }
                    }
                }
            }
            // Entries that are already destroyed stay in Spawned; the rebuild in FindNearPoint
            // drops them later.
            if (!nearPlayer && g)
            {
                Virtual.Destroy(g.gameObject);
            }
        }
        mobID++;
        if (mobID == Mobs.Length)
        { mobID = 0; }
        Invoke("DeleteOld", 3);
    }

    void RescanPlayers()
	{
        
		// Both arrays come from this scan with matching indexes: players feeds FindNearPoint, and
		// Players holds their Mobile components for DeleteOld.
		players = GameObject.FindGameObjectsWithTag ("Player");

        List<Mobile> found = new List<Mobile>(0);

        foreach (GameObject g in players)
        {
            found.Add(g.GetComponent<Mobile>());
        }
        Players = found.ToArray();
		Invoke("RescanPlayers", 5f);
	}

    void AutoUpdate()
    {
        if (Players.Length > 0)
        {
            // The index advances before use, so the first call handles group 1, or group 0 when
            // there is only one group.
            curMob++;

            if (curMob == Mobs.Length)
            {
                curMob = 0;
            }

            Mobe m = Mobs[curMob];

            foreach (GameObject p in players)
            {
                    StartCoroutine(FindNearPoint(p, curMob));
            }
        }
        Invoke("AutoUpdate", 10);
    }

    void SpawnMob(Vector3 nearPoint, int groupId)
    {
        GameObject mob = null;
        if (!InNetwork)
        {
            // A random prefab of the group is picked; the int overload of Random.Range excludes
            // its upper bound, so every index is valid. Online, Photon instantiates the prefab by
            // its name.
            mob = (GameObject)Instantiate(Mobs[groupId].Mob[Random.Range(0, Mobs[groupId].Mob.Length)], nearPoint, Quaternion.identity);
        }
        else
        {
            mob = PhotonNetwork.Instantiate(Mobs[groupId].Mob[Random.Range(0, Mobs[groupId].Mob.Length)].name, nearPoint, Quaternion.identity, 0);
        }

        // Spawned is checked against the group's MaxMob cap and culled by DeleteOld; mobs is what
        // the per-point MaxNear count reads.
        Mobs[groupId].Spawned.Add(mob);
        mobs.Add(mob);
    }

    IEnumerator FindNearPoint(GameObject player, int groupId)
	{
		Mobe group = Mobs[groupId];
		Transform near = null;
		if(player)
		{
			Vector3 playerPos = player.transform.position;

			float nearestDist = Mathf.Infinity;
            float pointDist = 0;

            int pointId = -1;

            ClearMobs();

            float now = Time.time;

            SpawnMobPoint spawn = null;

            for (int i = 0; i < group.SpawnPoint.Length; i++)
            {
                spawn = group.SpawnPoint[i];

				Vector3 d = spawn.point.position - playerPos;
				pointDist = d.sqrMagnitude;
                // A point is eligible only once its LastSpawn time has passed; if none is
                // eligible, near stays null and pointId stays -1.
                if (pointDist < nearestDist && spawn.LastSpawn < now)
				{
					near = spawn.point;
					nearestDist = pointDist;
                    pointId = i;
				}
			}

            // The point is chosen from positions taken before this 3 s wait.
            yield return wait3;

            bool noMax = true;

            List<Transform> liveSpawned = new List<Transform>(0);

            // Rebuilding Spawned from its live objects drops destroyed mobs, so Count matches live
            // mobs only; mobs another attempt spawned during the yields below are kept.
            foreach (GameObject g in group.Spawned)
            {
                if (g)
                {
                    liveSpawned.Add(g.transform);
                }
            }

            int count = 0;

			// Counts mobs of every group near the chosen point. Each counted mob costs one frame,
			// and the loop runs over a copy, so mobs added during those frames do not change it.
			foreach(GameObject mob in mobs.ToArray())
			{
				if(near && mob)
				{
					if((mob.transform.position - near.position).sqrMagnitude < MaxDistanceToPlayer)
					{
						count++;
						yield return end;
					}
				}
			}

            group.Spawned.RemoveAll(g => !g || liveSpawned.Contains(g.transform));

            foreach (Transform tr in liveSpawned)
            {
                group.Spawned.Add(tr.gameObject);
            }

            // MaxMob caps the live mobs of the whole group, across all of its points.
            if (group.Spawned.Count >= group.MaxMob)
            { noMax = false; }

            if (near)

				{
					Vector3 spawnPos = near.position;
					// Each offset is -2, -1, 0 or 1 units, because the int overload of
					// Random.Range excludes 2.
					spawnPos += new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));

					spawnPos.y += 2f;
					
					RaycastHit hit;
                
					// The ray starts 2 units above the jittered point and goes straight down, so
					// the mob is placed where the ray hits.
					Physics.Raycast(spawnPos, down, out hit);
				
					// Uses the player's squared distance to the point: 100 units gives 10000,
					// which is under 22500 at the default, so a spawn may go ahead.
					if (MaxDistanceToPlayer > nearestDist)
					{
						if(noMax && count < group.MaxNear)
						{
                            // pointId is valid here because it is set together with near.
                            Mobs[groupId].SpawnPoint[pointId].LastSpawn = Time.time + RespawnTime;
							SpawnMob(hit.point, groupId);
						}
					}
				}
			}
	}

    void ClearMobs()
    {
        List<Transform> tr = new List<Transform>(0);

        foreach (GameObject m in mobs)
        {
            if (m)
            {
                tr.Add(m.transform);
            }
        }
    }
}

[System.Serializable]
public class Mobe
{
	[Header("Название для удобства")]
	public string Name;

	public GameObject[] Mob;

	public SpawnMobPoint[] SpawnPoint;

	public int MaxMob;

	public float AddTimer;

	[Header("Время до след спавна не менять")]
	public float NawTimer;

    public List<GameObject> Spawned = new List<GameObject>(0);

	/// <summary>
	/// Once 5 or more mobs are counted near the chosen point, that point spawns nothing.
	/// </summary>
	public int MaxNear = 5;
}

[System.Serializable]
public class SpawnMobPoint
{
	public Transform point;

	/// <summary>
	/// Holds the time after which the point may spawn again, not the time of the last spawn.
	/// </summary>
	public float LastSpawn;

	public SpawnMobPoint(Transform p)
	{
		point = p;
	}
}
