/*
 * Keeps the player's 25 item slots and 8 clothing slots, restores them from the save system on
 * Start together with vitals, antidote timers and weapon ammo, and writes all of it back every 35
 * seconds in a coroutine. Each frame Update re-reads the selected slots, rescans the slot cells
 * and, when the screen, tab or cursor item has changed, switches the Game, Menu, Shop, Inventory
 * and Loading panels. The click handlers, the highlight pass and the delete and eat actions all
 * share the selection state in SetState, SetWhere and curItemId. Items added by name go through
 * coroutines that fill existing stacks, spill into empty slots and retry every two seconds while
 * no room is left. Dropped items are spawned locally, or by the master client when in a Photon
 * room.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Inventory : MonoBehaviour
{
    public MissionControl MissionControl;
    [Header("Ячейки инвентаря")]
    public Cell[] Cells = new Cell[25];
    /// <summary>
    /// Clothing slot widgets; a cell's Type is the only ItemType that SetCurCloth and SetCurItem
    /// will move into the matching Cloths entry.
    /// </summary>
    public Cell[] ClothCells = new Cell[8];
    /// <summary>
    /// Empty-slot template handed to the scanners; GetSprite returns its Icon for names that are
    /// not in ItemBase.
    /// </summary>
    public Item nullItem = new Item();
    /// <summary>
    /// Catalogue searched by name in FindItem, FindItemBase, GetShowName and GetSprite; the first
    /// entry with a matching Name wins.
    /// </summary>
    public ItemBase[] ItemBase;
    public ClothBase[] ClothBase;
    public PlayerCustom[] PlayerCustomBase;
    /// <summary>
    /// Live slot contents, replaced by the saved array on Start and copied back into the save by
    /// UpdateSave.
    /// </summary>
    public Item[] Items = new Item[25];
    public Item[] Cloths = new Item[8];
    /// <summary>
    /// Item under the inventory cursor, taken from Items or from Cloths at curItemId depending on
    /// SetWhere.
    /// </summary>
    public Item CurItem;
    /// <summary>
    /// Indexes Items when SetWhere is Inventory and Cloths when it is Cloth, so the same number can
    /// point at two different slots.
    /// </summary>
    private int curItemId;
    /// <summary>
    /// Hotbar choice set by SetCurItem outside the inventory view; it is highlighted in gray while
    /// curMenu is Game.
    /// </summary>
    public int selectItem;
    public Item curSelectItem;
    /// <summary>
    /// Screen name that Update switches on: Game, Menu, Shop, Inventory or Loading. PlayerList has
    /// no case, so the panels stay as they were.
    /// </summary>
    public string curMenu;
    /// <summary>
    /// Inventory tab, either Inventory or Craft; curCraft picks which of the two craft buttons is
    /// visible.
    /// </summary>
    public string curInv;
    public string curCraft;
    private ScanItem ScanItem;
    public ScanCloth scanCloth;
    public GameObject OShop, OSlots, OMenu, OGame, OInventory, IInventory, ICraftItem, BCraft, BCraftNaw;
    public GameObject DMove, DStopMove, DDelete;
    public CraftBook CBook;
    /// <summary>
    /// Set means a click selects a slot; Transform means the next slot click swaps with the
    /// selected one.
    /// </summary>
    SelectState SetState = SelectState.Set;
    SelectWhere SetWhere;
    PhotonView View;
    public Transform ItemSpawnPos;
    bool InNetwork;
    public GameObject ObjectBase;
    public GameObject StandartObject;
    /// <summary>
    /// Two customization strings passed to scanCloth on Start; they are replaced from the
    /// guaranteed save when one was stored.
    /// </summary>
    public string[] PlayerCustoms = new string[2];
    public ClothSync ClothSync;
    AsyncOperation LoadGame;
    public Image LoadImg;
    public GameObject LoadingAll;
    public GameObject Other;
    public Mobile mobile;
    bool isMine;
    SaveSystem Save;
    Transform tr;
    public MainHealth health;
    public Image SaveIcon;
    public MouseLock RotationLock;
    public MouseOrbit CameraLock;
    public AdvFootstepSystem FootSteper;
    public GameObject EatButton;
    public SpearHeadSync SpearHeadSyncer;
    public Image LoadingImage;
    public Slider Fuel;
    /// <summary>
    /// Turns the LoadingAsync spinner on and off in Update.
    /// </summary>
    public bool LoadingState = false;
    public Image LoadingAsync;
    public RectTransform LoadingAsyncRect;
    /// <summary>
    /// Values from the last time Update rebuilt the panels; any difference from the current values
    /// triggers the next rebuild.
    /// </summary>
    string LastMenu;
    string LastCurInv;
    string LastCurItem;

    public void ShowLeaderboard()
    {
        Virtual.GController.ShowLeaderboard();
    }
    public void ShowAchivements()
    {
        Virtual.GController.ShowAchivement();
    }
    /// <summary>
    /// Every antidote that matches the zone gets an end time of time seconds from now. The last
    /// match in list order becomes LastAntidot.
    /// </summary>
    void AddAntidot(ZoneState zone,float time)
    {
        foreach(AntiDot a in health.Antidots)
        {
            if(a.Zone == zone)
            {
                a.TimeEnd = Time.timeSinceLevelLoad + time;
                health.LastAntidot = a;
            }
        }
    }
    /// <summary>
    /// Applies the effect of the item under the cursor by its type. Types without a case change no
    /// stat but are still consumed.
    /// </summary>
    public void EatItem()
    {
        switch (CurItem.ItemType)
        {
            case ItemType.Food:
                health.Food += 50;
                break;
            case ItemType.Health:
                health.Health += 50;
                break;
            case ItemType.AntiRad:
                // Anti-radiation lowers Radiation at once and also starts a 30 second radiation
                // antidote.
                health.Radiation -= 50;
                AddAntidot(ZoneState.Radiation, 30);
                break;
            case ItemType.AntiBio:
                AddAntidot(ZoneState.Bio, 30);
                break;
            case ItemType.AntiPoison:
                AddAntidot(ZoneState.Poison, 30);
                break;
            case ItemType.Water:
                health.Water += 50;
                break;
            case ItemType.Bandage:
                health.BloodState = false;
                break;
            case ItemType.Painkiller:
                health.BoneState = false;
                break;
            default:
                break;
        }
        // One unit is taken by name from the first matching stack, and the save is written
        // straight away so the use is kept.
        Minus(CurItem.Name, 1);
        Save.Save();
    }
	/// <summary>
	/// Sets up the owning player's inventory: it registers with Virtual, restores the save,
	/// prepares the scanners, draws the first state and starts the periodic refresh and save loops.
	/// </summary>
	void Start ()
    {
        Save = Virtual.SaveSystem;
        Resources.UnloadUnusedAssets();
        tr = transform;
        View = GetComponent < PhotonView>();
        InNetwork = Virtual.InNetwork();
        isMine = View.isMine;
        // Remote copies of the player in a Photon room turn this component off, so Update, the
        // save loop and the slot scans run only on the owner's copy.
        if (InNetwork && !isMine)
        {
            enabled = false;
            return;
        }
        if (!InNetwork || isMine)
        {
            Virtual.inv = this;
            Virtual.FootSteper = FootSteper;
        }
        Save = Virtual.SaveSystem;
        if (Save.GarantedSave.PlayerCustomSeted)
        {
            PlayerCustoms = Save.GarantedSave.PlayerCustom;
        }
        if (Save.HasLastSave)
        {
            // The saved arrays are assigned as they are, so Items and Cloths refer to the same
            // array objects as Save.SI until the save changes them.
            Items = Save.SI.Items;
            Cloths = Save.SI.Cloths;
            if (Save.SI.infoSaved)
            {
                tr.position = Save.SI.position;
                health.Health = Save.SI.hp;
                health.Radiation = Save.SI.radiation;
                health.Water = Save.SI.water;
                health.Food = Save.SI.food;
                health.BoneState = Save.SI.BoneBad;
                health.BloodState = Save.SI.BloodOut;
                bool adotActive = false;
                if (Save.SI.SaveAnti != null && Save.SI.SaveAnti.Length > 0)
                {
                    for (int i = 0; i < Save.SI.SaveAnti.Length; i++)
                    {
                        // NormalTime is added to the current level time. A value of 12 with 40 s
                        // elapsed gives TimeEnd 52, so that antidote is active; zero or negative
                        // values expire at once. The last active entry in array order becomes
                        // LastAntidot, and if none is active it is entry 0.
                        health.Antidots[i].TimeEnd = Save.SI.SaveAnti[i].NormalTime + Time.timeSinceLevelLoad;
                        if (health.Antidots[i].TimeEnd > Time.timeSinceLevelLoad)
                        {
                            health.LastAntidot = health.Antidots[i];
                            adotActive = true;
                        }
                    }
                    if (!adotActive)
                    {
                        health.LastAntidot = health.Antidots[0];
                    }
                }
                Gun g = null;
                Flamethrower f = null;
                if (Save.SI.Weapons != null && Save.SI.Weapons.Length > 0)
                {
                    // Saved ammo goes back to the weapon with the same name. A Gun takes priority
                    // over a Flamethrower on the same third-person object.
                    foreach (WeaponSaved saved in Save.SI.Weapons)
                    {
                        foreach (WeaponInList wep in weapons.weapons)
                        {
                            if (wep.Name == saved.Name)
                            {
                                g = wep.AllThird.GetComponent<Gun>();
                                f = wep.AllThird.GetComponent<Flamethrower>();
                                if (g)
                                {
                                    g.readyAmmo = saved.AmmoIn;
                                }
                                else if (f)
                                {
                                    f.AmmoIn = saved.AmmoIn;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        InNetwork = Virtual.InNetwork();
        // Each scanner is set up before its first Scan. Only inventory slot 0 is drawn here;
        // UpdateItem draws the rest every frame.
        ScanItem.Start(ref nullItem, ref ItemBase);
        ScanItem.Scan(ref Items[0], Cells[0]);
        scanCloth.Start(ref nullItem, ref ClothBase, ref ClothCells, View,ClothSync,PlayerCustoms,this);
        scanCloth.Scan(Cloths);
        // The cursor and the hotbar selection both start on inventory slot 0.
        CurItem = Items[0];
        curItemId = 0;
        curSelectItem = Items[0];
        selectItem = 0;
        UpdateSetItem();
        UpdateItem();
        // From here on UpdateCloth keeps rescheduling itself with Invoke.
        UpdateCloth();
        StartCoroutine(UpdateSave(0,0));
    }
    /// <summary>
    /// Runs until the player dies. Each pass copies slots, antidotes, position, vitals and weapon
    /// ammo into Save.SI, shows the save icon, writes the save at the end of the frame, hides the
    /// icon one second later and then waits 35 seconds.
    /// </summary>
    IEnumerator UpdateSave(int lastItem,int lastCloth)
    {
        WaitForSeconds wait = new WaitForSeconds(35);
        Gun g = null;
        Flamethrower f = null;
        List<WeaponSaved> Weapons = new List<WeaponSaved>(0);
        List<SaveAntidot> SaveAntiDot = new List<SaveAntidot>(0);
        while (!health.Death)
        {
            // The loop runs Items.Length times and wraps the cloth index. With 25 item slots and 8
            // cloth slots it copies cloths 0 to 7 three times and cloth 0 once more. lastItem is
            // then reset for the next pass.
            for (int i = 0; i < Items.Length; i++)
            {
                if (lastCloth >= Cloths.Length)
                {
                    lastCloth = 0;
                }
                Save.SI.Cloths[lastCloth] = Cloths[lastCloth];
                Save.SI.Items[lastItem] = Items[lastItem];
                lastCloth++;
                lastItem++;
            }
            // A SaveAntidot is built from each antidote. The list is cleared after ToArray so the
            // next pass starts empty.
            foreach(AntiDot antidot in health.Antidots)
            {
                SaveAntiDot.Add(new SaveAntidot(antidot));
            }
            Save.SI.SaveAnti = SaveAntiDot.ToArray();
            SaveAntiDot.Clear();
            lastItem = 0;
            Save.SI.position = tr.position;
            Save.SI.hp = health.Health;
            Save.SI.food = health.Food;
            Save.SI.water = health.Water;
            Save.SI.radiation = health.Radiation;
            Save.HasLastSave = true;
            SaveIcon.enabled = true;
            // The weapon list is reused between passes and cleared before it is refilled.
            Weapons.Clear();
            foreach (WeaponInList w in weapons.weapons)
            {
                g = w.AllThird.GetComponent<Gun>();
                f = w.AllThird.GetComponent<Flamethrower>();
                if (g)
                {
                    Weapons.Add(new WeaponSaved(w.Name, g.readyAmmo));
                }
                else if (f)
                {
                    Weapons.Add(new WeaponSaved(w.Name, f.AmmoIn));
                }
            }
            Save.SI.Weapons = Weapons.ToArray();
            // The write waits until the end of the frame, so the save icon is drawn before Save
            // runs.
            yield return new WaitForEndOfFrame();
            Save.Save();
            yield return new WaitForSeconds(1);
            SaveIcon.enabled = false;
            yield return wait;
        }
    }
    /// <summary>
    /// Removes itself from ActionGameSaveResult so it handles a single result for each
    /// subscription, then hides the save icon.
    /// </summary>
    void GameSaved(GP_SpanshotLoadResult result)
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= GameSaved;
        SaveIcon.enabled = false;
    }
    /// <summary>
    /// Every frame it updates the fuel bar, handles Escape, re-reads the cursor and hotbar items,
    /// redraws cells and highlights, and rebuilds the panels only when something they depend on has
    /// changed.
    /// </summary>
    void Update()
    {
        Fuel.value = Save.GarantedSave.Fuel.GetValue();
        // Escape switches between Menu and Game; from Shop, Inventory or any other screen it opens
        // Menu.
        if (Input.GetKeyDown(KeyCode.Escape) || mobile.GetKeyDown(KeyCode.Escape))
        {
            if (curMenu == "Menu")
            {
                curMenu = "Game";
            }
            else
            {
                curMenu = "Menu";
            }
        }
        
        // The check compares names, so a slot replaced by a different item with the same name does
        // not refresh CurItem here.
        if (SetWhere == SelectWhere.Inventory && CurItem.Name != Items[curItemId].Name)
        {
            CurItem = Items[curItemId];
        }
        else if (SetWhere == SelectWhere.Cloth && CurItem.Name != Cloths[curItemId].Name)
        {
            CurItem = Cloths[curItemId];
        }
        if (curSelectItem.Name != Items[selectItem].Name)
        {
            curSelectItem = Items[selectItem];
        }
        UpdateItem();
        UpdateSetItem();
        LoadingAsync.enabled = LoadingState;
        if (LoadingState)
        {
            // Spins the indicator at 300 degrees per second.
            LoadingAsyncRect.Rotate(0, 0, Time.deltaTime * 300);
        }
        // Panels are rebuilt only when the screen, tab or cursor item changes. During Loading they
        // are rebuilt every frame so the progress fill keeps moving.
        if (LastMenu != curMenu || curInv != LastCurInv || CurItem.Name != LastCurItem || curMenu == "Loading")
        {
            switch (curMenu)
            {
                
                case "Game":
                    OMenu.SetActive(false);
                    OGame.SetActive(true);
                    OInventory.SetActive(false);
                    LoadingAll.SetActive(false);
                    OSlots.SetActive(true);
                    OShop.SetActive(false);
                    break;
                case "Menu":
                    OMenu.SetActive(true);
                    OGame.SetActive(false);
                    OInventory.SetActive(false);
                    LoadingAll.SetActive(false);
                    OSlots.SetActive(false);
                    OShop.SetActive(false);
                    break;
                case "Shop":
                    OMenu.SetActive(false);
                    OGame.SetActive(false);
                    OInventory.SetActive(false);
                    LoadingAll.SetActive(false);
                    OSlots.SetActive(false);
                    OShop.SetActive(true);
                    break;
                case "Inventory":
                    OMenu.SetActive(false);
                    OGame.SetActive(false);
                    OInventory.SetActive(true);
                    LoadingAll.SetActive(false);
                    OSlots.SetActive(true);
                    OShop.SetActive(false);
                    // Action buttons appear only for a real item that is not already flagged for
                    // deletion.
                    if (!CurItem.Nulled && !CurItem.DeleteNext)
                    {
                        if (SetState == SelectState.Set)
                        {
                            DMove.SetActive(true);
                            if(SetWhere == SelectWhere.Inventory)
                            {
                                // These are the types EatItem has a case for. A selected clothing
                                // slot never shows Eat or Delete.
                                if(CurItem.ItemType == ItemType.Food ||
                                    CurItem.ItemType == ItemType.Health ||
                                    CurItem.ItemType == ItemType.AntiRad ||
                                    CurItem.ItemType == ItemType.AntiBio ||
                                    CurItem.ItemType == ItemType.AntiPoison ||
                                    CurItem.ItemType == ItemType.Water ||
                                    CurItem.ItemType == ItemType.Bandage ||
                                    CurItem.ItemType == ItemType.Painkiller)
                                {
                                    EatButton.SetActive(true);
                                }
                                else
                                {
                                    EatButton.SetActive(false);
                                }
                                DDelete.SetActive(true);
                            }
                            else
                            {
                                DDelete.SetActive(false);
                                EatButton.SetActive(false);
                            }
                            DStopMove.SetActive(false);
                        }
                        else if (SetState == SelectState.Transform)
                        {
                            // While a move is pending, only the button that cancels the move is
                            // shown.
                            DMove.SetActive(false);
                            DDelete.SetActive(false);
                            DStopMove.SetActive(true);
                            EatButton.SetActive(false);
                        }
                    }
                    else
                    {
                        DMove.SetActive(false);
                        DDelete.SetActive(false);
                        DStopMove.SetActive(false);
                        EatButton.SetActive(false);
                    }
                    // Unknown tab or craft values leave those widgets as they were.
                    switch (curInv)
                    {
                        case "Inventory":
                            IInventory.SetActive(true);
                            ICraftItem.SetActive(false);
                            break;
                        case "Craft":
                            IInventory.SetActive(false);
                            ICraftItem.SetActive(true);
                            break;
                        default:
                            break;
                    }
                    switch (curCraft)
                    {
                        case "Craft":
                            BCraft.SetActive(true);
                            BCraftNaw.SetActive(false);
                            break;
                        case "CraftNaw":
                            BCraft.SetActive(false);
                            BCraftNaw.SetActive(true);
                            break;
                        default:
                            break;
                    }
                    break;
                case "Loading":
                    Other.SetActive(false);
                    LoadingAll.SetActive(true);
                    OMenu.SetActive(true);
                    OGame.SetActive(false);
                    OInventory.SetActive(false);
                    OSlots.SetActive(false);
                    OShop.SetActive(false);
                    // LoadGame is set by WaitLoading, which LoadLevel starts in the same call that
                    // sets curMenu to Loading.
                    LoadImg.fillAmount = LoadGame.progress;
                    break;
                default:
                    break;
            }
            LastMenu = curMenu;
            LastCurInv = curInv;
            LastCurItem = CurItem.Name;
        }
    }
    /// <summary>
    /// Refreshes the clothing cells every 0.4 s while the inventory is open and every 5 s
    /// otherwise. The interval is chosen again on each call.
    /// </summary>
    void UpdateCloth()
    {
        scanCloth.Scan(Cloths);
        if(curMenu == "Inventory")
        {
            Invoke("UpdateCloth", 0.4f);
        }
        else
        {
            Invoke("UpdateCloth", 5);
        }
    }
    public Weapons weapons;
    public int[] LastCloth;
    /// <summary>
    /// Returns the index of the first Nulled slot, or -1 when every slot holds something.
    /// </summary>
    public int FindEmpty()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].Nulled)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Takes the amount across stacks with the given name in slot order. With stacks of 3 and 5 and
    /// an amount of 4, the first stack drops to 0 with 1 left to take, and the second stack drops
    /// to 4. Stacks emptied to 0 stay in their slots.
    /// </summary>
    public void Minus(string name, int howMuch)
    {
        foreach (var it in Items)
        {
            if (it.Name == name)
            {
                if (it.howMuch >= howMuch)
                {
                    it.howMuch -= howMuch;
                    break;
                }
                else
                {
                    howMuch -= it.howMuch;
                    it.howMuch = 0;
                }
            }
        }
    }
    /// <summary>
    /// Drops a copy of the item at ItemSpawnPos. Offline it is instantiated from the given prefab.
    /// In a room the master spawns it directly, and other clients send the request to the master by
    /// prefab name, with an empty name when no prefab is given.
    /// </summary>
    public void SpawnItem(GameObject item, Item it)
    {
        string GoName = string.Empty;
        if (item != null)
        {
            GoName = item.name;
        }
        if (InNetwork && !PhotonNetwork.isMasterClient)
        {
            View.RPC("Spawnitem", PhotonTargets.MasterClient, GoName, it.howMuch, ItemSpawnPos.position, ItemSpawnPos.rotation, it.Name, it.Health);
        }
        else if (InNetwork && PhotonNetwork.isMasterClient)
        {
            Spawnitem(GoName, it.howMuch, ItemSpawnPos.position, ItemSpawnPos.rotation, it.Name, it.Health);
        }
        else if (!InNetwork)
        {
            SpawnItemLocal(item, it.howMuch, ItemSpawnPos.position, ItemSpawnPos.rotation, it.Name, it.Health);
        }
    }
    /// <summary>
    /// Master-side spawn. It turns a prefab name into a networked object and then sends the stack
    /// data to it.
    /// </summary>
    [PunRPC]
    void Spawnitem(string name, int howMuch, Vector3 pos, Quaternion rot,string ObjectName,float hp)
    {
        GameObject Spawner = Instantiate(ObjectBase);
        SpawnThe spt = Spawner.GetComponent<SpawnThe>();
        GameObject resultItem = null;
        // The list of spawnable prefabs sits on a component of ObjectBase, so a temporary copy is
        // created, searched by object name and destroyed right away.
        foreach (GameObject go in spt.ObjectsBase)
        {
            if (go.name == name)
            {
                resultItem = go;
                break;
            }
        }
        Destroy(Spawner);
        // Names that are not in the list, including the empty name, fall back to StandartObject.
        if (resultItem == null)
        {
            resultItem = StandartObject;
        }
            GameObject g = PhotonNetwork.Instantiate(resultItem.name, pos, rot, 0);
        // The buffered RPC through the server gives the new object its count, item name and health
        // on every client, including clients that join later.
        g.GetComponent<PhotonView>().RPC("SetHowMuch", PhotonTargets.AllBufferedViaServer, howMuch, ObjectName, hp);
 
    }
    /// <summary>
    /// Offline counterpart of Spawnitem. It writes the stack data straight into the spawned
    /// object's ItemInfer.
    /// </summary>
    void SpawnItemLocal(GameObject go, int howMuch, Vector3 pos, Quaternion rot, string ObjectName, float hp)
    {
        if (go == null)
        {
            go = StandartObject;
        }
        GameObject spawned = Instantiate(go, pos, rot);
        ItemInfer info = spawned.GetComponent<ItemInfer>();
        info.howMuch = howMuch;
        info.Name = ObjectName;
        info.Health = hp;
    }
    /// <summary>
    /// Returns the display name for an item name, or an empty string when the catalogue has no such
    /// entry.
    /// </summary>
    public string GetShowName(string name)
    {
        foreach (var it in ItemBase)
        {
            if (it.Name == name)
            {
                return it.ShowName;
            }
        }
        return string.Empty;
    }
    public Sprite GetSprite(string name)
    {
        foreach (var it in ItemBase)
        {
            if (it.Name == name)
            {
                return it.Icon;
            }
        }
        return nullItem.Icon;
    }
    /// <summary>
    /// Drops the item from a slot into the world. A clone is spawned so the world object does not
    /// share the slot's Item, and the slot itself is only flagged with DeleteNext.
    /// </summary>
    public void Delete(int id, SelectWhere where)
    {
        if (where == SelectWhere.Inventory)
        {
            ItemBase itemBase = FindItemBase(Items[id].Name);
            SpawnItem(itemBase.SpawnObject, (Item)Items[id].Clone());
            Items[id].DeleteNext = true;
            if (id == curItemId)
            {
                // Re-reading CurItem picks up the flag, so the next rebuild hides the action
                // buttons.
                CurItem = Items[id];
            }
        }
        else
        {
            ItemBase itemBase = FindItemBase(Cloths[id].Name);
            SpawnItem(itemBase.SpawnObject,(Item)Cloths[id].Clone());
            Cloths[id].DeleteNext = true;
            // CurItem is updated only when the cursor is on the cloth list, because curItemId may
            // be an inventory index.
            if (id == curItemId && SetWhere == SelectWhere.Cloth)
            {
                CurItem = Cloths[id];
            }
        }
    }

    /// <summary>
    /// Sums the counts of every stack with the given name across all item slots; returns 0 when
    /// there is none.
    /// </summary>
    public int CountItem(string name)
    {
        int howMuch = 0;
        foreach (var it in Items)
        {
            if (it.Name == name)
            {
                howMuch += it.howMuch;
            }
        }
        return howMuch;
    }
    /// <summary>
    /// This overload starts addItem by its method name, so it can also be stopped by that name.
    /// </summary>
    public void AddItem(Item it)
    {
        StartCoroutine("addItem",it);
    }
    public void AddItem(Item it,int howMuch)
    {
        StartCoroutine(addItem1(it, howMuch));
    }
    public void AddItem(string name, int howMuch)
    {
        StartCoroutine(addItem2(name, howMuch));
    }
    /// <summary>
    /// Items of type Head go to SpearHeadSyncer instead of an inventory slot.
    /// </summary>
    public void AddItem(string name, int howMuch, float Health)
    {
        Item item = FindItem(name);
        if (item.ItemType == ItemType.Head)
        {
            SpearHeadSyncer.AddItem(item);
        }
        else
        {
            StartCoroutine(addItem3(name, howMuch, Health));
        }
    }
    /// <summary>
    /// Places a ready Item, treating a zero count as 1 and zero health as 100. An empty slot takes
    /// a clone of the whole remaining stack.
    /// </summary>
    IEnumerator addItem(Item newItem)
    {
        bool added = false;
        if (newItem.howMuch == 0)
        {
            newItem.howMuch = 1;
        }
        if (newItem.Health == 0)
        {
            newItem.Health = 100;
        }
        while (!added)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                Item slot = Items[i];
                if (slot.Nulled)
                {
                    Items[i] = (Item)newItem.Clone();
                    added = true;
                    break;
                
                }
                else if (newItem.CanStack && slot.Name == newItem.Name && newItem.maxHowMuch > slot.howMuch)
                {
                    // Partial fill: a slot holding 8 with 5 incoming and a maximum of 10 gives 13,
                    // which is not below 10, so the slot becomes 10 and the scan goes on with the
                    // remaining 3.
                    if (slot.howMuch + newItem.howMuch < newItem.maxHowMuch)
                    {
                        Items[i].howMuch += newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        int overflow = slot.howMuch + newItem.howMuch - newItem.maxHowMuch;
                        newItem.howMuch = overflow;
                        Items[i].howMuch = newItem.maxHowMuch;
                    }
                }
            }
            // If the slots cannot take everything, the whole scan repeats every two seconds with
            // whatever is still left.
            yield return new WaitForSeconds(2);
        }
    }
    /// <summary>
    /// Builds the item from the catalogue by name. A zero count or maximum becomes 1 and zero
    /// health becomes 100, and the entry's count is multiplied by the requested amount before
    /// placement.
    /// </summary>
    IEnumerator addItem2(string ItName,int howMuch)
    {
        Item newItem = FindItem(ItName);
        bool added = false;
        Item slot = new Item();
        if (newItem.howMuch == 0)
        {
            newItem.howMuch = 1;
        }
        if (newItem.maxHowMuch == 0)
        {
            newItem.maxHowMuch = 1;
        }
        if (newItem.Health == 0)
        {
            newItem.Health = 100;
        }
        // Example: an entry count of 1 times 30 with a maximum of 10 fills three empty slots with
        // 10 each. The third slot takes the branch where 10 is not more than 10, which ends the
        // loop.
        newItem.howMuch = newItem.howMuch * howMuch;
        while (!added)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                slot = Items[i];
                if (slot.Nulled)
                {
                    Items[i] = (Item)newItem.Clone();
                    if (newItem.howMuch <= newItem.maxHowMuch)
                    {
                        Items[i].howMuch = newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        Items[i].howMuch = newItem.maxHowMuch;
                        newItem.howMuch -= newItem.maxHowMuch;
                    }
                }
                else if (slot.Name == newItem.Name && newItem.CanStack)
                {
                    if (slot.howMuch + newItem.howMuch < newItem.maxHowMuch)
                    {
                        Items[i].howMuch += newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        int overflow = slot.howMuch + newItem.howMuch - newItem.maxHowMuch;
                        newItem.howMuch = overflow;
                        Items[i].howMuch = newItem.maxHowMuch;
                    }
                }
            }
            yield return new WaitForSeconds(2);
        }
    }
    /// <summary>
    /// Like addItem2, but the requested amount and health replace the entry's own values instead of
    /// multiplying them. A stack that is already full is skipped when stacking.
    /// </summary>
    IEnumerator addItem3(string ItName, int howMuch,float Health)
    {
        Item newItem = FindItem(ItName);
        newItem.howMuch = howMuch;
        newItem.Health = Health;
        bool added = false;
        Item slot = new Item();
        if (newItem.howMuch == 0)
        {
            newItem.howMuch = 1;
        }
        if (newItem.maxHowMuch == 0)
        {
            newItem.maxHowMuch = 1;
        }
        if (newItem.Health == 0)
        {
            newItem.Health = 100;
        }
        while (!added)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                slot = Items[i];
                if (slot.Nulled)
                {
                    Items[i] = (Item)newItem.Clone();
                    if (newItem.howMuch <= newItem.maxHowMuch)
                    {
                        Items[i].howMuch = newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        Items[i].howMuch = newItem.maxHowMuch;
                        newItem.howMuch -= newItem.maxHowMuch;
                    }
                }
                else if (newItem.CanStack && slot.Name == newItem.Name  && newItem.maxHowMuch > slot.howMuch)
                {
                    if (slot.howMuch + newItem.howMuch < newItem.maxHowMuch)
                    {
                        Items[i].howMuch += newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        int overflow = slot.howMuch + newItem.howMuch - newItem.maxHowMuch;
                        newItem.howMuch = overflow;
                        Items[i].howMuch = newItem.maxHowMuch;
                    }
                }
            }
            yield return new WaitForSeconds(2);
        }
    }
    /// <summary>
    /// Returns the catalogue entry cast to Item, or null for an unknown name. The adders change the
    /// returned object before they clone it into slots.
    /// </summary>
    public Item FindItem(string name)
    {
        foreach (ItemBase itemBase in ItemBase)
        {
            if(itemBase.Name == name)
            {
                return (Item)itemBase;
            }
        }
        return null;
    }
    public ItemBase FindItemBase(string name)
    {
        foreach (ItemBase itemBase in ItemBase)
        {
            if (itemBase.Name == name)
            {
                return itemBase;
            }
        }
        return null;
    }
    /// <summary>
    /// Variant for a ready Item. Counts, maximums and health at or below zero are replaced by 1, 1
    /// and 100, and the count is multiplied by the amount as in addItem2.
    /// </summary>
    IEnumerator addItem1(Item newItem, int howMuch)
    {
        bool added = false;
        if (newItem.howMuch <= 0)
        {
            newItem.howMuch = 1;
        }
        if (newItem.maxHowMuch <= 0)
        {
            newItem.maxHowMuch = 1;
        }
        if (newItem.Health <= 0)
        {
            newItem.Health = 100;
        }
        newItem.howMuch = newItem.howMuch * howMuch;
        while (!added)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                Item slot = Items[i];

                if (slot.Nulled)
                {
                    Items[i] = (Item)newItem.Clone();
                    if (newItem.howMuch <= newItem.maxHowMuch)
                    {
                        Items[i].howMuch = newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        Items[i].howMuch = newItem.maxHowMuch;
                        newItem.howMuch -= newItem.maxHowMuch;
                    }
                }
                else if (slot.Name == newItem.Name && newItem.CanStack)
                {
                    if (slot.howMuch + newItem.howMuch < newItem.maxHowMuch)
                    {
                        Items[i].howMuch += newItem.howMuch;
                        added = true;
                        break;
                    }
                    else
                    {
                        int overflow = slot.howMuch + newItem.howMuch - newItem.maxHowMuch;
                        newItem.howMuch = overflow;
                        Items[i].howMuch = newItem.maxHowMuch;
                    }
                }
            }
            yield return new WaitForSeconds(2);
        }
    }
    /// <summary>
    /// Inventory button. In the inventory on the Inventory tab it returns to Game; on another tab
    /// it switches back to the Inventory tab. Otherwise it opens the inventory on the Inventory
    /// tab.
    /// </summary>
    public void GoInv()
    {
        if (curMenu == "Inventory")
        {
            if (curInv == "Inventory")
            {
                curMenu = "Game";
            }
            else
            {
                curInv = "Inventory";
            }
        }
        else
        {
            curMenu = "Inventory";
            // Each time the inventory is opened, the craft amount resets to 1 and the craft button
            // matches CBook.CraftNaw.
            CBook.howMuchCraft = 1;
            curInv = "Inventory";
            if (CBook.CraftNaw)
            {
                curCraft = "CraftNaw";
            }
            else
            {
                curCraft = "Craft";
            }
        }
    }
    /// <summary>
    /// Toggles the shop; from any screen other than Shop it opens the shop.
    /// </summary>
    public void GoShop()
    {
        if (curMenu == "Shop")
        {
            curMenu = "Game";
        }
        else
        {
            curMenu = "Shop";
        }
    }
    /// <summary>
    /// Stores the ammo of each weapon in Save.SI before it leaves for the Menu scene.
    /// </summary>
    public void GoExit()
    {
        Gun g = null;
        Flamethrower f = null;
        List<WeaponSaved> Weapons = new List<WeaponSaved>(0);
        foreach (WeaponInList wep in weapons.weapons)
        {
            g = wep.AllThird.GetComponent<Gun>();
            f = wep.AllThird.GetComponent<Flamethrower>();
            if (g)
            {
                Weapons.Add(new WeaponSaved(wep.Name, g.readyAmmo));
            }
            else if (f)
            {
                Weapons.Add(new WeaponSaved(wep.Name, f.AmmoIn));
            }
        }
        Save.SI.Weapons = Weapons.ToArray();
        // A networked session leaves the room and loads the menu at once. Offline, time is frozen
        // and the menu loads asynchronously behind the loading screen.
        if (InNetwork)
        {
            PhotonNetwork.LeaveRoom();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        }
        else
        {
            Time.timeScale = 0;
            LoadLevel("Menu");
        }
    }
    public void GoGame()
    {
        curMenu = "Game";
    }
    public void GoMenu()
    {
        curMenu = "Menu";
    }
    public void GoPlayerLister()
    {
        curMenu = "PlayerList";
    }
    /// <summary>
    /// Shows the loading screen with a random picture and loads the scene in a coroutine.
    /// </summary>
    public void LoadLevel(string lvl)
    {
        curMenu = "Loading";
        // Random.Range with integer bounds excludes the upper bound, so the picture is one of L1
        // to L10 from Resources.
        LoadingImage.sprite = Resources.Load < Sprite > ("L" + Random.Range(1, 11));
        StartCoroutine("WaitLoading", lvl);
    }
    /// <summary>
    /// Starts the async load, which Update reads for the progress fill, and yields until it reports
    /// done.
    /// </summary>
    IEnumerator WaitLoading(string str)
    {
        LoadGame = Application.LoadLevelAsync(str);
        curMenu = "Loading";
        while (!LoadGame.isDone)
        {
            yield return LoadGame;
        }
        LoadGame.allowSceneActivation = true;
    }
    /// <summary>
    /// Slot click handler for inventory cells. In the inventory tab it selects the slot, or
    /// finishes a pending move. Elsewhere it changes the hotbar selection.
    /// </summary>
    public void SetCurItem(int id)
    {
        if (curMenu == "Inventory" && curInv == "Inventory")
        {
            if (SetState != SelectState.Transform)
            {
                SetWhere = SelectWhere.Inventory;
                CurItem = Items[id];
                curItemId = id;
            }
            else
            {
                if (SetWhere == SelectWhere.Inventory)
                {
                    // Moving inside the inventory swaps clones of the two slots, then goes back to
                    // Set with the cursor on the original index.
                    Item item1 = (Item)CurItem.Clone();
                    Item item2 = (Item)Items[id].Clone();
                    Items[curItemId] = item2;
                    Items[id] = item1;
                    SetState = SelectState.Set;
                    CurItem = Items[curItemId];
                }
                else if (Items[id].Nulled && ClothCells[curItemId].Type == Items[id].ItemType ||
                    (Items[id].ItemType == CurItem.ItemType && CurItem.ItemType == ClothCells[curItemId].Type || Items[id].Nulled))
                {
                    Item item1 = (Item)CurItem.Clone();
                    Item item2 = (Item)Items[id].Clone();
                    Cloths[curItemId] = item2;
                    Items[id] = item1;
                    SetState = SelectState.Set;
                    CurItem = Items[curItemId];
                    SetWhere = SelectWhere.Inventory;
                }
            }
        }
        else
        {
            selectItem = id;
            curSelectItem = Items[id];
        }
    }
    /// <summary>
    /// Returns the clothing catalogue entry with the given name, or null.
    /// </summary>
    ClothBase CBase(string name)
    {
        foreach (ClothBase C in ClothBase)
        {
            if (C.Name == name)
            {
                return C;
            }
        }
        return null;
    }
    /// <summary>
    /// Slot click handler for clothing cells. It selects the cloth slot unless a move is pending.
    /// </summary>
    public void SetCurCloth(int id)
    {
        if (SetState != SelectState.Transform)
        {
            SetWhere = SelectWhere.Cloth;
            CurItem = Cloths[id];
            curItemId = id;
        }
        else
        {
            if (SetWhere == SelectWhere.Inventory)
            {
                // An inventory item is put on only when the inventory slot is empty or its type
                // equals the cell's Type. Clones are swapped and the cursor returns to the
                // inventory slot.
                if (CurItem.Nulled || CurItem.ItemType == ClothCells[id].Type)
                {
                    Item item1 = (Item)CurItem.Clone();
                    Item item2 = (Item)Cloths[id].Clone();
                    Items[curItemId] = item2;
                    Cloths[id] = item1;
                    SetState = SelectState.Set;
                    SetWhere = SelectWhere.Inventory;
                    CurItem = Items[curItemId];
                }
            }
        }
    }
    public void StartTransform()
    {
        SetState = SelectState.Transform;
    }
    public void StopTransform()
    {
        SetState = SelectState.Set;
    }
    /// <summary>
    /// Drops whichever slot the cursor is on, in the list that SetWhere names.
    /// </summary>
    public void DeleteCurItem()
    {
        Delete(curItemId, SetWhere);
    }
    /// <summary>
    /// Redraws all 25 cells while the inventory is open. Otherwise only the first five are redrawn,
    /// the slot bar that stays visible in Game.
    /// </summary>
    void UpdateItem()
    {
        if (curMenu == "Inventory")
        {
            for (int i = 0; i < 25; i++)
            {
                ScanItem.Scan(ref Items[i], Cells[i]);
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                ScanItem.Scan(ref Items[i], Cells[i]);
            }
        }
    }
    
    /// <summary>
    /// Puts the highlight on the cursor cell, green when selecting and yellow during a move, but
    /// only in the inventory tab. In Game the hotbar cell is gray, and every other cell is turned
    /// off.
    /// </summary>
    void UpdateSetItem()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (i == curItemId && curMenu == "Inventory" && curInv == "Inventory" && SetWhere == SelectWhere.Inventory)
            {
                Cells[i].Set.enabled = true;
                if (SetState == SelectState.Set)
                {
                    Cells[i].Set.color = Color.green;
                }
                else if (SetState == SelectState.Transform)
                {
                    Cells[i].Set.color = Color.yellow;
                }
                else if (SetState == SelectState.Select)
                {
                    Cells[i].Set.color = Color.gray;
                }
            }
            else if(i == selectItem && curMenu == "Game")
            {
                Cells[i].Set.enabled = true;
                Cells[i].Set.color = Color.gray;
            }
            else
            {
                Cells[i].Set.enabled = false;
            }
        }
        // Clothing cells show only the cursor highlight, and only when the cursor is on the cloth
        // list.
        for (int i = 0; i < Cloths.Length; i++)
        {
            if (i == curItemId && curMenu == "Inventory" && curInv == "Inventory" && SetWhere == SelectWhere.Cloth)
            {
                ClothCells[i].Set.enabled = true;
                if (SetState == SelectState.Set)
                {
                    ClothCells[i].Set.color = Color.green;
                }
                else if (SetState == SelectState.Transform)
                {
                    ClothCells[i].Set.color = Color.yellow;
                }
            }
            else
            {
                ClothCells[i].Set.enabled = false;
            }
        }
    }
}
