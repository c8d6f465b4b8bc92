/*
 * Once a second, copies the saved outfit and held item onto the menu model, reading from
 * SaveSystem whenever a save exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuModel : MonoBehaviour {
	public ClothSync Clother;
	public MenuWeapons Weapons;
	public Item[] Items;
	public Item[] Cloths;
	List<int> clothes = new List<int> (0);
	public ItemBase[] ItemBase;
	string LastName, NewName;

	SaveSystem SS;
	public GameObject Model;

	void Start () {
		SS = FindObjectOfType<SaveSystem> ();
		if (SS.HasLastSave) {
			Items = SS.SI.Items;
			Cloths = SS.SI.Cloths;
		}
		NoUpdate ();
	}

	void NoUpdate(){

		if (SS.HasLastSave) {
			Items = SS.SI.Items;
			Cloths = SS.SI.Cloths;
		}
		if (Cloths.Length > 0) {
			clothes.Clear ();
			int clothId = 0;
			// Indices follow ClothBase order, so a worn item matching the third base entry adds 2;
			// the break adds each base entry at most once.
			foreach (ClothBase cloth in  Clother.ClothBase) {
				foreach (Item worn in Cloths) {
					if (cloth.Name == worn.Name && !worn.Nulled) {
						clothes.Add (clothId);
						break;
					}
				}
				clothId++;
			}
			Clother.setClothMenu (clothes.ToArray ());
		}
		if (Items.Length > 0) {
			// The first item that is neither nulled nor Default becomes the displayed weapon; if
			// none qualifies, NewName keeps its earlier value.
			foreach(Item MyItem in Items){
				if(!MyItem.Nulled && MyItem.ItemType != ItemType.Default){
					NewName = MyItem.Name;
					break;
				}
			}
			// UpdateWeapon runs only when the chosen name changes, not on every poll.
			if(NewName != LastName){
				LastName = NewName;
				Weapons.UpdateWeapon(LastName);
			}
			clothes.Clear ();
			if(SS.HasLastSave){
				Model.SetActive(true);
			}
		}
		Invoke("NoUpdate", 1); 
	}

	public ItemBase FindItemBase (string name){
		foreach(ItemBase itemBase in ItemBase){
			if(itemBase.Name == name){
				return itemBase;
			}
		}
		return null;
	}
}
