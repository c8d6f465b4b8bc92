/*
 * Publishes ReadyObject as Virtual.PreSpawn. Offline, it also spawns Player at a random spawn
 * point and registers it in Virtual.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
	public GameObject ReadyObject;
	public GameObject Player;
	public Transform[] SpawnPoints;
	private void Start()
	{
		Virtual.PreSpawn = ReadyObject;
		if (!Virtual.InNetwork())
		{
			// The int version of Range excludes its maximum, so indices run from 0 to Length-1.
			// SpawnPoints must not be empty.
			int index = Random.Range(0, SpawnPoints.Length);
			GameObject spawned = (GameObject)Object.Instantiate(Player, SpawnPoints[index].position, SpawnPoints[index].rotation);
			Virtual.MainPlayer = spawned;
			Virtual.Player = spawned.GetComponent<ToPlayer>().Player;
		}
	}
}
