/*
 * Pickup data on a world item; RPCs set its name, count and health, or destroy it over the
 * network.
 */
using UnityEngine;

public class ItemInfer : MonoBehaviour
{
	public string Name;
	[Header("Уможено на инфу в базе данных")]
	public int howMuch = 1;
	public float Health;

	[PunRPC]
	void SetHowMuch(int howMuch, string name, float Health)
	{
		Name = name;
		this.howMuch = howMuch;
		this.Health = Health;
	}

	[PunRPC]
	void DoDestroy()
	{
		PhotonNetwork.Destroy(gameObject);
	}
}
