/*
 * Picks up clicked world items for the local player. With Metallic input in the "Game" menu, a
 * left click casts 15 units from the current camera. An Item-tagged hit becomes fuel, head gear or
 * inventory stock, and then the object is removed from the world.
 */
using UnityEngine;

public class ItemGet : MonoBehaviour
{
	public Inventory inv;
	public Switcher Switch;
	public Mobile mobile;

	public SpearHeadSync HeadSyncer;

	RaycastHit hit;

	public LayerMask Mask;

	bool InNetwork;

	void Start()
	{
		InNetwork = Virtual.InNetwork();

		if (InNetwork)
		{
			enabled = GetComponent<PhotonView>().isMine;
		}
	}

	void Update()
	{
		if (mobile.InputNaw == InputType.Metallic && Input.GetMouseButtonDown(0) && inv.curMenu == "Game")
		{
			if (Physics.Raycast(Switch.CurCam.ScreenPointToRay(Input.mousePosition), out hit, 15f, Mask))
			{
				Collider target = hit.collider;

				// A negative FindEmpty result means there is no room, and the object is left in
				// place.
				if (target.CompareTag("Item") && inv.FindEmpty() > -1)
				{
					ItemInfer info = target.GetComponent<ItemInfer>();

					Item item = (Item)inv.FindItemBase(info.Name);

					if (item.ItemType == ItemType.Fuel)
					{
						Virtual.SaveSystem.GarantedSave.Fuel = new SafeFloat(100f);
					}
					else if(item.ItemType == ItemType.Head)
					{
						HeadSyncer.AddItem(item);
					}
					else
					{
						inv.AddItem(info.Name, info.howMuch, info.Health);
						inv.MissionControl.MissionEndByKey(info.Name);
					}

					
			
					if (target.GetComponent<PhotonView>() && Virtual.inNetwork)
					{
						if (!PhotonNetwork.isMasterClient)
						{
							// Only the master client destroys networked objects, so other clients
							// request it through the DoDestroy RPC.
							target.GetComponent<PhotonView>().RPC("DoDestroy", PhotonTargets.MasterClient);
						}
						else
						{
							Virtual.Destroy(target.gameObject);
						}
					}
					else
					{
						Destroy(target.gameObject);
					}

				}
			}
		}
	}
}
