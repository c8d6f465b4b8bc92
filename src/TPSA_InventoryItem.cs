using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inventory slot. TPSA_PlayerInventory adds it to each slot object it builds and swaps the
/// contents between slots; the slot objects themselves stay in place. The slot object's Button
/// sends its clicks here.
/// </summary>
public class TPSA_InventoryItem : MonoBehaviour
{
	public int Id; // Item id; for a bullet box it matches the weapon's WeaponId
	public string Name;
	public string Desciption;
	public TPSA_Object.Type Type;
	public int Qtd; // How many of the item the slot holds
	public Text ItemQtd; // Text showing Qtd on the slot
	public int Position; // Index of the slot in the inventory's Items or Weapons list
	public int x; // Slot position in the grid
	public int y;
	public bool Empty;
	public bool Locked;
	public bool Active;
	public bool isMoving;
	public GameObject SlotItem; // The slot object
	public RawImage SlotImage; // Slot background
	public Texture InventoryImage; // Item picture
	public RawImage InventoryImageObj; // Image showing InventoryImage on the slot
	public TPSA_PlayerInventory Inventory; // The inventory that owns this slot

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	// A click selects the slot; a click on the selected slot starts moving its item, and the next
	// click on a slot moves the item there. A locked slot (an empty one) takes no click.
	public void OnClick()
	{
		if (Locked)
			return;
		if (Inventory.IsMovingItem)
		{
			Inventory.MoveItem(this);
			SelectItem();
		}
		else if (Inventory.SelectedSlotPrefab.transform.parent == transform)
		{
			isMoving = true;
			Inventory.SetMovingItem(this);
		}
		else
			SelectItem();
	}

	void SelectItem()
	{
		Inventory.SetSelectedTransformParent(transform);
		Inventory.ItemDescriptionName.text = Name;
		Inventory.ItemDescription.text = Desciption;
		Inventory.ItemDescriptionImage.texture = InventoryImage;
		TPSA_Utils.PlaySoundAtPosition(Inventory.SelectAudio, transform.position, 1, transform, 1.0f);
	}
}
