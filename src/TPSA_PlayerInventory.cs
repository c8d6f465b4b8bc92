using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TPSA_PlayerInventory : MonoBehaviour {

public bool Visible;
	public bool IsMovingItem;
	public TPSA_PlayerController PController;
	public List<TPSA_InventoryItem> Items = new List<TPSA_InventoryItem>();
	public List<TPSA_InventoryItem> Weapons = new List<TPSA_InventoryItem>();
	public Texture LockedTexture;
	public Texture SlotTexture;
	public Texture SlotTMoveTexture;
	public int ItemsPerLine = 5;
	public int NumberOfLines = 3;
	public GameObject ItemsList;
	public GameObject WeaponsList;

	public GameObject SlotPrefab;
	public GameObject SelectedSlotPrefab;
	public GameObject LeftUpPanel;
	public GameObject LeftDownPanel;
	public GameObject RightUpPanel;

	public Text ItemDescriptionName;
	public Text ItemDescription;
	public RawImage ItemDescriptionImage;

	public AudioClip SelectAudio;

	/// <summary>
	/// Layout cursor in slot-local pixels, reset by each Generate method and advanced once per
	/// slot.
	/// </summary>
	private int x = 9;
	private int y = -10;
	private Transform selectedTransform;

	public TPSA_InventoryItem movingItem;

	void Start()
	{
		this.movingItem = null;
		// GenerateItems must run before SelectedSlotPrefab is used, since it wires that prefab's
		// TPSA_InventorySelectedItem to this inventory; GenerateWeapons reads PController's weapon
		// array, so PController must be set by then.
		GenerateItems();
		GenerateWeapons();
		selectedTransform = SelectedSlotPrefab.transform;
	}
	
	void ActivatePanels (bool yes)
	{
		LeftUpPanel.SetActive (yes);
		LeftDownPanel.SetActive (yes);
		RightUpPanel.SetActive (yes);
	}
	
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.I))
		{
			if (Visible)
				Visible = false;
			else
				Visible = true;
		}

		// While the screen is hidden, the control flags are forced back on every frame, not only
		// on the frame it closes.
		if (!Visible)
		{
			if (LeftUpPanel.activeSelf)
				ActivatePanels (false);

			PController.CanControll = true;
			PController.PCamera.CanControll = true;

			return;
		}

		if (!LeftUpPanel.activeSelf)
			ActivatePanels (true);

		// Opening the screen blocks player movement and camera input until it is hidden again.
		PController.CanControll = false;
		PController.PCamera.CanControll = false;

		UpdateItemslist ();
		UpdateWeapons ();
	}

	void UpdateItemslist()
	{
		foreach (TPSA_InventoryItem item in Items)
		{
			if (!item.Active)
			{
				if (item.SlotItem.activeSelf)
					item.SlotItem.SetActive(false);
			}
			else
			{
				if (!item.SlotItem.activeSelf)
					item.SlotItem.SetActive(true);
			}

			// Slot background priority: locked beats moving, which beats normal.
			if (item.Locked)
				item.SlotImage.texture = LockedTexture;
			else if (item.isMoving)
				item.SlotImage.texture = SlotTMoveTexture;
			else
				item.SlotImage.texture = SlotTexture;

			// An image shows only for an item with a positive Id and both image references set; an
			// Empty slot hides its image and clears the count text even though it keeps its old
			// data.
			if (item.Id > 0 && item.InventoryImage != null && item.InventoryImageObj != null)
			{
				item.InventoryImageObj.enabled = true;
				item.InventoryImageObj.texture = item.InventoryImage;

				if (item.Empty)
				{
					item.InventoryImageObj.enabled = false;
					item.ItemQtd.text = string.Empty;
				}
                
			}
			else
			{
				if (item.InventoryImageObj != null)
					item.InventoryImageObj.enabled = false;
            }
        }
	}

	/// <summary>
	/// Same refresh as UpdateItemslist, applied to the weapon slots.
	/// </summary>
	void UpdateWeapons()
	{
		foreach (TPSA_InventoryItem item in Weapons)
		{
			if (!item.Active)
			{
				if (item.SlotItem.activeSelf)
					item.SlotItem.SetActive(false);
			}
			else
			{
				if (!item.SlotItem.activeSelf)
					item.SlotItem.SetActive(true);
			}

			if (item.Locked)
				item.SlotImage.texture = LockedTexture;
			else if (item.isMoving)
				item.SlotImage.texture = SlotTMoveTexture;
			else
				item.SlotImage.texture = SlotTexture;

			if (item.Id > 0 && item.InventoryImage != null && item.InventoryImageObj != null)
			{
				item.InventoryImageObj.enabled = true;
				item.InventoryImageObj.texture = item.InventoryImage;

				if (item.Empty)
				{
					item.InventoryImageObj.enabled = false;
					item.ItemQtd.text = string.Empty;
				}
                
			}
			else
			{
				if (item.InventoryImageObj != null)
					item.InventoryImageObj.enabled = false;
            }
        }
	}

	public void SetSelectedTransformParent (Transform prnt)
	{
		selectedTransform.SetParent (prnt);
	}

	/// <summary>
	/// First half of a move, which MoveItem completes; the slot's isMoving flag is not set here.
	/// </summary>
	public void SetMovingItem (TPSA_InventoryItem mitem)
	{
		this.IsMovingItem = true;
		this.movingItem = mitem;
	}

	public void MoveItem(TPSA_InventoryItem target)
	{
		if (!this.IsMovingItem || this.movingItem == null)
			return;

		// Target fields are copied first because the target slot is overwritten before the moving
		// slot receives them.
		int tempPos = this.movingItem.Position;
		string targetName = target.Name;
		string targetDesc = target.Desciption;
		TPSA_Object.Type targetType = target.Type;
		Texture targetImg = target.InventoryImage;
		int tempId = target.Id;
		int targetQtd = target.Qtd;
		string targetQtdText = target.ItemQtd.text;
		bool targetEmpty = target.Empty;
		bool targetLocked = target.Locked;

		// Item or weapon list is chosen by the moving item's type only, so a target from the other
		// list moves nothing.
		if (!(this.movingItem.Type != TPSA_Object.Type.Weapon ? Items : Weapons).Contains(target))
			return;
		if (this.movingItem.Type != TPSA_Object.Type.Weapon)
		{

			// Writes go through Items[Position], so Position must equal the slot's index; moving a
			// slot onto itself leaves its data unchanged.
			Items[target.Position].Name = this.movingItem.Name;
			Items[target.Position].Desciption = this.movingItem.Desciption;
			Items[target.Position].Type = this.movingItem.Type;
			Items[target.Position].InventoryImage = this.movingItem.InventoryImage;
			Items[target.Position].Id = this.movingItem.Id;
			Items[target.Position].Qtd = this.movingItem.Qtd;
			Items[target.Position].ItemQtd.text = this.movingItem.ItemQtd.text;
			Items[target.Position].Empty = this.movingItem.Empty;
			Items[target.Position].Locked = this.movingItem.Locked;
			Items[target.Position].isMoving = false;

			Items[tempPos].Name = targetName;
			Items[tempPos].Desciption = targetDesc;
			Items[tempPos].Type = targetType;
			Items[tempPos].InventoryImage = targetImg;
			Items[tempPos].Id = tempId;
			Items[tempPos].Qtd = targetQtd;
			Items[tempPos].ItemQtd.text = targetQtdText;
			Items[tempPos].Empty = targetEmpty;
			Items[tempPos].Locked = targetLocked;
			Items[tempPos].isMoving = false;
		}
		else
		{
			// The weapon branch copies no count text, so weapon slots keep their own ItemQtd
			// label.
			Weapons[target.Position].Name = this.movingItem.Name;
			Weapons[target.Position].Desciption = this.movingItem.Desciption;
			Weapons[target.Position].Type = this.movingItem.Type;
			Weapons[target.Position].InventoryImage = this.movingItem.InventoryImage;
			Weapons[target.Position].Id = this.movingItem.Id;
			Weapons[target.Position].Qtd = this.movingItem.Qtd;
			Weapons[target.Position].Empty = this.movingItem.Empty;
			Weapons[target.Position].Locked = this.movingItem.Locked;
			Weapons[target.Position].isMoving = false;

			Weapons[tempPos].Name = targetName;
			Weapons[tempPos].Desciption = targetDesc;
			Weapons[tempPos].Type = targetType;
			Weapons[tempPos].InventoryImage = targetImg;
			Weapons[tempPos].Id = tempId;
			Weapons[tempPos].Qtd = targetQtd;
			Weapons[tempPos].Empty = targetEmpty;
			Weapons[tempPos].Locked = targetLocked;
			Weapons[tempPos].isMoving = false;
		}

		targetName = null;
		targetDesc = null;
		targetImg = null;

		// Clearing both fields ends the move, and a later MoveItem does nothing until
		// SetMovingItem is called again.
		this.movingItem = null;
		this.IsMovingItem = false;
	}

	void GenerateItems()
	{
		Items = new List<TPSA_InventoryItem> ();

		int k = 0;
		x = 9;
		y = -10;

		TPSA_InventorySelectedItem _selecteditem = SelectedSlotPrefab.GetComponent<TPSA_InventorySelectedItem> ();
		_selecteditem.Inventory = this;

		for (int j = 0; j < this.NumberOfLines; j++)
		{
			// Each row gets ItemsPerLine + 1 slots, so the defaults make 3 rows of 6, or 18 slots
			// in all.
			for (int i = 0; i < this.ItemsPerLine + 1; i++)
			{
				GameObject go = Instantiate(SlotPrefab) as GameObject;
				go.transform.SetParent(ItemsList.transform);
				go.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0f);

                TPSA_InventoryItem iitem = go.AddComponent(typeof(TPSA_InventoryItem)) as TPSA_InventoryItem;
				iitem.Name = "Item";
				iitem.Locked = true;
				iitem.Active = true;
				iitem.Empty = true;
				iitem.Position = k;
				iitem.SlotItem = go;
				iitem.SlotImage = go.transform.GetChild (0).GetComponent<RawImage> ();
				iitem.InventoryImageObj = go.transform.GetChild (1).GetComponent<RawImage> ();
                iitem.ItemQtd = go.transform.GetChild(2).GetComponent<Text>();
                iitem.ItemQtd.text = string.Empty;
				iitem.Inventory = this;
				iitem.x = x;
				iitem.y = y;

				Items.Add (iitem);

				// Slots sit 92 apart, so x runs 9, 101, 193, 285, 377, 469 across a row.
				x += 92;

				// After the slot with i == 5, the cursor returns to x 9 and drops 70 pixels for
				// the next row.
				if (i == 5)
				{
					x = 9;
					y -= 70;
				}

				k++;
			}
		}

		// The selected-slot object is parented to the item grid, ready for
		// SetSelectedTransformParent to move it onto a slot.
		SelectedSlotPrefab.transform.SetParent (ItemsList.transform);
	}
	
	void GenerateWeapons()
	{
		Weapons = new List<TPSA_InventoryItem> ();
		
		int k = 0;
		int AllowedWeaponsCount = this.PController.PWController.Weapons.Length;

		x = 9;
		y = -10;
		
		for (int j = 0; j < this.NumberOfLines; j++)
		{
			// Slots stop once k + 1 reaches the weapon array length, so one fewer slot than
			// weapons is made: 4 weapons give slots 0 to 2, and fewer than 2 weapons give none.
			if ((k+1) >= AllowedWeaponsCount)
				break;

			for (int i = 0; i < this.ItemsPerLine + 1; i++)
			{
				if ((k+1) >= AllowedWeaponsCount)
					break;

				GameObject go = Instantiate(SlotPrefab) as GameObject;
				go.transform.SetParent(WeaponsList.transform);
				go.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0f);
				
				TPSA_InventoryItem iitem = go.AddComponent(typeof(TPSA_InventoryItem)) as TPSA_InventoryItem;
				iitem.Name = "Item";
				iitem.Locked = true;
				iitem.Active = true;
				iitem.Empty = true;
				iitem.Position = k;
				iitem.SlotItem = go;
				iitem.SlotImage = go.transform.GetChild (0).GetComponent<RawImage> ();
				iitem.InventoryImageObj = go.transform.GetChild (1).GetComponent<RawImage> ();
                iitem.ItemQtd = go.transform.GetChild(2).GetComponent<Text>();
                iitem.ItemQtd.text = string.Empty;
				iitem.Inventory = this;
				iitem.x = x;
				iitem.y = y;

				Weapons.Add (iitem);
				
				x += 92;
				
				if (i == 5)
				{
					x = 9;
					y -= 70;
				}

				k++;
			}
		}
	}

	/// <summary>
	/// Stacks onto the first non-empty slot with the same name, id and type, adding qtd, or
	/// replacing the count when sumQtd is false. Otherwise it fills the first active empty slot,
	/// and with no match and no free slot the item is not stored.
	/// </summary>
	public void AddItem (string name, int id, TPSA_Object.Type type, string descr, int qtd, Texture img, bool sumQtd = true)
	{
		bool isIn = false;
		foreach (TPSA_InventoryItem item in this.Items)
		{
			if (item.Name == name && item.Id == id && item.Type == type && !item.Empty)
			{
				isIn = true;
				if (sumQtd)
					item.Qtd += qtd;
				else
					item.Qtd = qtd;

				item.ItemQtd.text = item.Qtd.ToString();
				break;
			}
		}

		if (!isIn)
		{
			foreach (TPSA_InventoryItem item in this.Items)
			{
				if (item.Active && item.Empty)
				{
					// Filling an empty slot also unlocks it, so generated slots stay locked until
					// first used.
					this.Items[item.Position].Locked = false;
					this.Items[item.Position].Empty = false;
					this.Items[item.Position].Name = name;
					this.Items[item.Position].Id = id;
					this.Items[item.Position].Type = type;
					this.Items[item.Position].Desciption = descr;
					this.Items[item.Position].Qtd = qtd;
					this.Items[item.Position].InventoryImage = img;
					this.Items[item.Position].ItemQtd.text = qtd.ToString();
					break;
				}
			}
		}
	}

	/// <summary>
	/// A qtdLeft of -1 means take one, while any value of 0 or above sets the count directly.
	/// Matching ignores Empty, so an emptied slot that kept its name, id and type can still be
	/// matched.
	/// </summary>
	public void UseItem (string name, int id, TPSA_Object.Type type, int qtdLeft = -1)
	{
		foreach (TPSA_InventoryItem item in this.Items)
		{
			if (item.Name == name && item.Id == id && item.Type == type)
			{
				if(qtdLeft > -1)
					item.Qtd = qtdLeft;
				else
					item.Qtd = item.Qtd - 1;

				item.ItemQtd.text = item.Qtd.ToString();

				// Reaching zero only marks the slot Empty; its name, id and type remain until
				// AddItem reuses it.
				if(item.Qtd <= 0)
					item.Empty = true;
				
				break;
			}
		}
		
	}

	/// <summary>
	/// A weapon id already in a non-empty slot is ignored. Otherwise the first active empty slot
	/// takes it, named from the argument, or from the weapon config with that id when the argument
	/// is empty.
	/// </summary>
	public void AddWeapon(int id, string description, Texture texture, string name = "")
	{
		bool isIn = false;
		foreach (TPSA_InventoryItem item in this.Weapons)
		{
			if (item.Id == id && !item.Empty)
			{
				isIn = true;
				break;
			}
		}
		
		if (!isIn)
		{
			foreach (TPSA_InventoryItem item in this.Weapons)
			{
				if (item.Active && item.Empty)
				{
					TPSA_WeaponConfig wcfg = this.PController.PWController.GetWeaponById(id);

					this.Weapons[item.Position].Locked = false;
					this.Weapons[item.Position].Empty = false;

					if (name.Length > 0)
						this.Weapons[item.Position].Name = name;
					else
						this.Weapons[item.Position].Name = wcfg.Name;

					this.Weapons[item.Position].Id = id;
					this.Weapons[item.Position].Type = TPSA_Object.Type.Weapon;
					this.Weapons[item.Position].Desciption = description;
					this.Weapons[item.Position].InventoryImage = texture;
					this.Weapons[item.Position].ItemQtd.text = "";

					break;
				}
			}
		}
	}

	/// <summary>
	/// Only the first non-empty slot with this id is marked Empty, and its other fields stay until
	/// AddWeapon overwrites them.
	/// </summary>
	public void DropWeapon (int id)
	{
		foreach (TPSA_InventoryItem item in this.Weapons)
		{
			if (item.Id == id && !item.Empty)
			{
				item.Empty = true;
				
				break;
			}
		}
		
	}

	public TPSA_InventoryItem GetInventoryItemByPosition (int pos, bool weapon = false)
	{
		// pos must be a valid index of the chosen list; an out-of-range pos throws from the List
		// indexer rather than reaching the null return.
		if (!weapon && Items[pos] != null)
			return Items[pos];
		else if (weapon && this.Weapons[pos] != null)
			return this.Weapons[pos];

		return null;
	}

	/// <summary>
	/// Returns the first item slot of the given type, also matching id when id is above 0; Empty
	/// slots count too, and weapon slots are never searched.
	/// </summary>
	public TPSA_InventoryItem GetInventoryItemByType (TPSA_Object.Type type, int id = 0)
	{
		int Max = Items.Count;

		if (Max > 0)
		{
			for (var i = 0; i < Max; i++)
			{
				if (id > 0)
				{
					if (Items[i].Type == type && Items[i].Id == id)
						return Items[i];
				}
				else
				{
					if (Items[i].Type == type)
						return Items[i];
				}
			}
		}

		return null;
	}
}
