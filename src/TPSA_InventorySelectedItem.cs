using UnityEngine;

/// <summary>
/// The selection marker of the inventory grid. TPSA_PlayerInventory gives it itself when it
/// builds the slots.
/// </summary>
public class TPSA_InventorySelectedItem : MonoBehaviour
{
	public TPSA_PlayerInventory Inventory;
}
