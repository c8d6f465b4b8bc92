using UnityEngine;

public class Starter : MonoBehaviour
{
	public GameObject ReadyObject;
	public GameObject Player;
	public Transform[] SpawnPoints;
	/// <summary>
	/// Offline, a player is spawned at a random spawn point. Online, only PreSpawn is set.
	/// SpawnPoints must not be empty.
	/// </summary>
	private void Start()
	{
		Virtual.PreSpawn = ReadyObject;
		if (!Virtual.InNetwork())
		{
			int num = Random.Range(0, SpawnPoints.Length);
			GameObject gameObject = (GameObject)Object.Instantiate(Player, SpawnPoints[num].position, SpawnPoints[num].rotation);
			Virtual.MainPlayer = gameObject;
			Virtual.Player = gameObject.GetComponent<ToPlayer>().Player;
		}
	}
}
