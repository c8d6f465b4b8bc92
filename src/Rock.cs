/*
 * Gives out a rock's resources against damage, but only while the first item has stock. Damage, at
 * least 1, is taken from each stocked item in turn, divided by that item's ReDMG and added to the
 * inventory plus 0 or 1. The divided amount carries on to the next item.
 */
using UnityEngine;

public class Rock : MonoBehaviour {

		public RockItem[] Resource;
		private int reItem;
		private int dmg;
		
		[PunRPC]
		public void GetMe (Inventory inv,float Dmg)
		{
			if(Dmg >1){
				dmg = (int)Dmg;
			}
			else{dmg = 1;}
			if(Resource[0].howMuchhave >0){
				foreach(RockItem item in Resource){
					if(item.howMuchhave > 0){
						if(dmg >= item.howMuchhave){
							dmg = item.howMuchhave;
							item.howMuchhave = 0;
						}
						else{
						item.howMuchhave -=dmg;}
						// This is integer division, so ReDMG must be non-zero. For example, taking
						// 4 with ReDMG 3 adds 1 or 2.
						dmg = dmg/item.ReDMG;
						inv.AddItem (item.ItemName,dmg+Random.Range(0,2));
					}
				}
			}

}
}
[System.Serializable]
public class RockItem
{
		public string ItemName;
		public int howMuchhave;
		[Header("Делим урон на")]
		public int ReDMG;
}
