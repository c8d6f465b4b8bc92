/*
 * Runs the store: builds the offers in Items as UI rows, takes payment and hands out what was
 * bought. Coins are deducted at once. Real-money purchases go through AndroidInAppPurchaseManager
 * and come back through the static billing handlers. Rewarded AdBuddiz videos grant 100 coins.
 * Each paid path ends in AddItem, which turns an item key into ad removal, fuel, inventory items,
 * a menu change or coins. The static shop field lets the static purchase handler reach the
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Shop : MonoBehaviour {
    public ItemInShop[] Items;
    private Category curCategory;
    public  CategoryButton[] Categories;

    #region Prefabs And Reverence
    public RectTransform ChildHere;
    /// <summary>
    /// Row template: SetCategory fills its fields, then copies its All object once per shown offer.
    /// </summary>
    public ItemShopReady ItemReady;
    #endregion

    #region CacheVariables
    private Vector3 listSize;
    private Vector3 one = Vector3.one;
    #endregion
    #region CacheComponents
    private GoogleControler GC;
    #endregion
    #region CacheData
    public ShopBuy ReadyBuyKey;
    public ShopBuy ReadyBuyKey2;
    private SaveSystem Save;
    private MenuModel MM;
    #endregion
    private List<ReadyItem> ReadyItems = new List<ReadyItem>(0);
    public Inventory Inv;

    /// <summary>
    /// Set to the last Shop to run Awake; the static purchase handler calls AddItem on it.
    /// </summary>
    public static Shop shop;

    /// <summary>
    /// Chooses the item source: the in-game Inventory while true, and MenuModel with Save.SI.Items
    /// while false.
    /// </summary>
    public bool InGame;

    public Text Coins;

    public MainMenu Menu;

    public Translator FreeText;

    /// <summary>
    /// Detaches the reward handlers, which OnEnable attaches again. Removing a handler that is not
    /// attached does nothing, so running both OnDisable and OnDestroy is harmless.
    /// </summary>
    private void OnDisable()
    {
        // Unsubscribe from rewarded video events
        AdBuddizRewardedVideoManager.didComplete -= DidComplete;
        AdBuddizRewardedVideoManager.didFail -= DidFail;
    }

    void OnDestroy()
    {
        // Unsubscribe from rewarded video events
        AdBuddizRewardedVideoManager.didComplete -= DidComplete;
        AdBuddizRewardedVideoManager.didFail -= DidFail;
    }

    void OnEnable()
    {
        // Subscribe to rewarded video events
        AdBuddizRewardedVideoManager.didComplete += DidComplete;
        AdBuddizRewardedVideoManager.didFail += DidFail;
    }

    /// <summary>
    /// Rewarded video finished: grants 100 coins and fetches the next video, so one is ready for
    /// the following TryBuy.
    /// </summary>
    private void DidComplete()
    {
        Save.GarantedSave.Coins += 100;
        AdBuddizBinding.RewardedVideo.Fetch();
    }

    private void DidFail(string info)
    {
        AdBuddizBinding.CacheAds();
        AdBuddizBinding.RewardedVideo.Fetch();
    }


    /// <summary>
    /// Sets up ads and billing before Start builds the list. Each Money offer's store key is
    /// registered with the purchase manager under the GC.AllProductsAdded guard, so a later Awake
    /// that finds the same GoogleControler skips this. The static billing handlers are attached
    /// here, and OnBillingConnected detaches itself after the first setup result.
    /// </summary>
    private void Awake()
    {
        // Fetch a rewarded video on start
        AdBuddizBinding.RewardedVideo.Fetch();

        // Enable cache of regular interstitial ads

        AdBuddizBinding.CacheAds();
                                                                 
        AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");

        shop = this;
        Save = FindObjectOfType<SaveSystem>();
        MM = FindObjectOfType<MenuModel>();
        NoSecurity.Init();
        GC = FindObjectOfType<GoogleControler>();
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
        string Key = string.Empty;
        if (!GC.AllProductsAdded)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                var ready = Items[i];
                ReadyBuyKey.id = i;
                ReadyBuyKey2.id = i;
                if (ready.BuyType == BuyItemType.Money)
                {

                    if (ready.BuyType == BuyItemType.Money)
                        Key = ready.GetKey();
                    else
                        Key = ready.GetNoneKey();
                    SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(Key);

                }
            }
            GC.AllProductsAdded = true;

        }

        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
    }

    void Start()
    {
        SetCategory(Category.All);
    }

    #region Events
    /// <summary>
    /// Grants the item whose key matches the returned Sku through AddItem.
    /// </summary>
    private void OnPurchaseProductReceived(AMN_PurchaseResponse result)
    {

        AddItem(result.Sku);
    }

    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.isSuccess)
        {
            Debug.Log("Loaded products names");

            foreach (GoogleProductTemplate p in SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.products)
            {
                Debug.Log(p.title);
                Debug.Log(p.originalJson);
            }
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Runs once after billing setup. On success it asks for product details, which later let
    /// SetCategory show store prices, and waits for them in OnRetrieveProductsFinised.
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {

            SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();
                AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Grants a purchase only when it succeeded and carries the same developer payload that TryBuy
    /// passes to Purchase; other results are only logged.
    /// </summary>
    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            if ("qwerty" == result.purchase.developerPayload)
            {
                OnProcessingPurchasedProduct(result.purchase);
            }

        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
        Debug.Log(result.purchase.originalJson);
    }

    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        shop.AddItem(purchase.SKU);
    }


    #endregion
    /// <summary>
    /// Turns a key into its reward, so Key must equal some offer's key, since FindItem returns null
    /// otherwise. "delete_ads" turns ads off; a Coins offer other than ChangeView gives fuel or an
    /// item; ChangeView switches Menu to CurMenu.CustomPlayer. Anything else, such as a real-money
    /// or video offer, adds its AddCoins to the saved total.
    /// </summary>
    public void AddItem(string Key)
    {
        ItemInShop ReadyItem = FindItem(Key);
        string NeedKey = string.Empty;
        if (ReadyItem.BuyType == BuyItemType.Money)
            NeedKey = ReadyItem.GetKey();
        else
            NeedKey = ReadyItem.GetNoneKey();


        if (Key == "delete_ads")
        {
            Save.GarantedSave.AdDisabled = true;
        }

        else if (ReadyItem.BuyType == BuyItemType.Coins && NeedKey != "ChangeView")
        {
            // The item data comes from MenuModel in the menu and from the in-game Inventory,
            // looked up by the offer's key.
            Item ReadyIt = null;
            if (!InGame)
                ReadyIt = (Item)MM.FindItemBase(NeedKey);
            else
                ReadyIt = (Item)Inv.FindItemBase(NeedKey);
            // Fuel is not stored as an item: buying it refills Fuel to 100.
            if (ReadyIt.ItemType == ItemType.Fuel)
            {
                Save.GarantedSave.Fuel = new SafeFloat(100);
                Save.Save();
            }
            else
            {
                // Places the item in the first empty slot, topping up matching stacks on the way.
                // Example: a stack holds 8 of max 10 and the item brings 5, so next is 2. The
                // stack becomes 10, howMuch drops to 3, and the scan goes on to the next stack or
                // empty slot.
                Item Isdoing = null;
                if (!InGame)
                {
                    for (int i = 0; i < Save.SI.Items.Length; i++)
                    {
                        Isdoing = Save.SI.Items[i];
                        if (Isdoing.Nulled)
                        {
                            Save.SI.Items[i] = (Item)ReadyIt.Clone();
                            // A count of zero or less is stored as 1.
                            if (ReadyIt.howMuch <= 0)
                            {
                                ReadyIt.howMuch = 1;
                            }

                            Save.SI.Items[i].howMuch = ReadyIt.howMuch;

                            break;

                        }

                        else
                        if (ReadyIt.CanStack && Isdoing.howMuch < ReadyIt.maxHowMuch && Isdoing.Name == ReadyIt.Name)
                        {
                            int next = Isdoing.maxHowMuch - Isdoing.howMuch;
                            if (next >= ReadyIt.howMuch)
                            {
                                Save.SI.Items[i].howMuch += ReadyIt.howMuch;
                                break;
                            }
                            else
                            {
                                Save.SI.Items[i].howMuch = Isdoing.maxHowMuch;
                                ReadyIt.howMuch -= next;
                            }
                        }
                    }
                }
                else
                {
                    // Same placement as above, applied to the live inventory instead of the saved
                    // item array.
                    for (int i = 0; i < Save.SI.Items.Length; i++)
                    {
                        Isdoing = Inv.Items[i];
                        if (Isdoing.Nulled)
                        {
                            Inv.Items[i] = (Item)ReadyIt.Clone();
                            if (ReadyIt.howMuch <= 0)
                            {
                                ReadyIt.howMuch = 1;
                            }

                            Inv.Items[i].howMuch = ReadyIt.howMuch;

                            break;

                        }

                        else
                        if (ReadyIt.CanStack && Isdoing.howMuch < ReadyIt.maxHowMuch && Isdoing.Name == ReadyIt.Name)
                        {
                            int next = Isdoing.maxHowMuch - Isdoing.howMuch;
                            if (next >= ReadyIt.howMuch)
                            {
                                Inv.Items[i].howMuch += ReadyIt.howMuch;
                                break;
                            }
                            else
                            {
                                Inv.Items[i].howMuch = Isdoing.maxHowMuch;
                                ReadyIt.howMuch -= next;
                            }
                        }
                    }
                }

                Save.Save();
            }
        }
        else if (NeedKey == "ChangeView")
        {
            Menu.ChangeMenu(CurMenu.CustomPlayer.ToString());
        }
        else
        {
            Virtual.SaveSystem.GarantedSave.Coins += ReadyItem.AddCoins;
            Virtual.SaveSystem.Save();
        }
    }




    /// <summary>
    /// Starts buying the offer at index id. Money offers open the store purchase with the payload
    /// that OnProductPurchased checks, and the item arrives later through AddItem. Coin offers are
    /// paid and granted only if the balance covers Price: with Price 250 and 300 coins, 250 is
    /// taken, 50 remain, and the save is written before AddItem runs. Video offers show an ad and a
    /// rewarded video, and DidComplete grants the reward.
    /// </summary>
    public void TryBuy(int id)
    {
        ItemInShop ReadyItem = Items[id];

        string NeedKey = string.Empty;
        if (ReadyItem.BuyType == BuyItemType.Money)
            NeedKey = ReadyItem.GetKey();
        else
            NeedKey = ReadyItem.GetNoneKey();

        if (ReadyItem.BuyType == BuyItemType.Money)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(NeedKey, "qwerty");
        }
        else if (ReadyItem.BuyType == BuyItemType.Coins)
        {
            if (ReadyItem.Price <= Save.GarantedSave.Coins.GetValue())
            {
                // Price is a float; the cast drops any fraction, so a Price of 99.9 costs 99
                // coins.
                Save.GarantedSave.Coins -= (int)ReadyItem.Price;
                Save.Save();
                AddItem(NeedKey);
            }
        }
        else if (ReadyItem.BuyType == BuyItemType.Video)
        {
            AdBuddizBinding.ShowAd();
            AdBuddizBinding.RewardedVideo.Show();
        }


    }

    /// <summary>
    /// Rebuilds the offer list for one category, with All showing every category. Old rows are
    /// destroyed, then each shown offer fills the ItemReady template, which is copied under
    /// ChildHere. In game the ChangeView offer is left out; in the menu every offer is shown.
    /// </summary>
    public void SetCategory(Category ct)
    {
        
        curCategory = ct;
        if (ReadyItems.Count > 0)
        {
            foreach (ReadyItem r in ReadyItems)
            {
                Destroy(r.Spawned);
            }
            ReadyItems.Clear();
            listSize = ChildHere.sizeDelta;
            listSize.y = 0;

        }
        // itemId counts every offer, shown or not, so it stays equal to the index TryBuy reads
        // from Items; row counts only the rows placed.
        int itemId = 0;
        int row = 0;
        RectTransform rect;
        Vector3 pos = new Vector3(0, 0);
        string NeedKey = string.Empty;
        foreach (var item in Items)
        {
            if(item.HideInRageIsland || !item.HideInRageIsland)
            {
                if (item.BuyType == BuyItemType.Money)
                    NeedKey = item.GetKey();
                else
                    NeedKey = item.GetNoneKey();

                if (NeedKey != "ChangeView" && InGame || !InGame)
                {
                    if (item.Category == ct || ct == Category.All)
                    {
                        ReadyItem ready = new ReadyItem();
                        ItemReady.Icon.sprite = item.Icon;
                        ItemReady.Name.text = item.Name;
                        ItemReady.Price.text = "" + item.Price;
                        if (item.BuyType == BuyItemType.Money)
                        {
                            ItemReady.Coins.enabled = false;
                            ItemReady.Other.enabled = true;
                            GoogleProductTemplate product = null;
                            // Store details exist only after OnRetrieveProductsFinised has loaded
                            // them. Until then the row keeps Price from Items and the template's
                            // Other text.
                            product = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails(NeedKey);
                            if (product != null)
                            {
                                ItemReady.Price.text = "" + product.Price;
                                ItemReady.Other.text = "" + product.PriceCurrencyCode;
                            }

                        }
                        if (item.BuyType == BuyItemType.Coins)
                        {
                            ItemReady.Coins.enabled = true;
                            ItemReady.Other.enabled = false;
                        }
                        // Video offers show the translated FreeText instead of a price.
                        if (item.BuyType == BuyItemType.Video)
                        {
                            ItemReady.Other.enabled = false;
                            ItemReady.Coins.enabled = false;
                            ItemReady.Price.text = FreeText.LastText;
                        }
                        // Written before the copy is made, so the id is in place when the template
                        // is copied.
                        ReadyBuyKey2.id = itemId;
                        ReadyBuyKey.id = itemId;
                        if (item.BuyKey == ShopBuyKeyType.Buy)
                        {
                            ItemReady.BuyKey.SetActive(true);
                            ItemReady.TakeKey.SetActive(false);
                        }
                        else
                        {
                            ItemReady.BuyKey.SetActive(false);
                            ItemReady.TakeKey.SetActive(true);
                        }
                        var Spawned = Instantiate(ItemReady.All);
                        rect = Spawned.GetComponent<RectTransform>();
                        Spawned.transform.SetParent(ChildHere.transform);
                        // Rows stack downward 100 units apart, starting 50 below the top: row 0 at
                        // -50, row 2 at -250.
                        pos.y = -50 - 100 * row;
                        pos.z = 0;
                        rect.localScale = one;
                        rect.anchoredPosition3D = pos;
                        rect.rotation = ChildHere.rotation;
                        ready.Keys = item.Keys;
                        ready.Name = item.Name;
                        ready.Spawned = Spawned;
                        ReadyItems.Add(ready);
                        row++;
                    }
                }
            }
            itemId++;
        }
        // The content height is 100 per row, so five rows give 500.
        listSize = ChildHere.sizeDelta;
        listSize.y = 100 * row;
        ChildHere.sizeDelta = listSize;
    }

    /// <summary>
    /// Every frame, shows the saved coin total and paints the current category's label yellow and
    /// the rest white.
    /// </summary>
    void LateUpdate()
    {
        Coins.text = "" + Save.GarantedSave.Coins;
        foreach (var item in Categories)
        {
            if (item.category == curCategory)
                item.Categoty.color = Color.yellow;
            else
                item.Categoty.color = Color.white;
        }
    }

    /// <summary>
    /// Returns the first offer whose chosen key equals Key, using the same Money-or-other key
    /// choice as TryBuy and SetCategory, or null if none matches.
    /// </summary>
    private ItemInShop FindItem(string Key)
    {
        string NeedKey = string.Empty;
        foreach (var item in Items)
        {
            if (item.BuyType == BuyItemType.Money)
                NeedKey = item.GetKey();
            else
                NeedKey = item.GetNoneKey();
            if (NeedKey == Key)
                return item;
        }
        return null;
    }
}
/// <summary>
/// One key for an offer, tagged with the game variant and store it belongs to; GetKey and
/// GetNoneKey choose among them.
/// </summary>
[System.Serializable]
public class ItemKey
{
    public string Key;
    public GameType GameType;
    public StoreType StoreType;

    public ItemKey(GameType g, StoreType s, string Key)
    {
        GameType = g;
        StoreType = s;
        this.Key = Key;
    }
}
/// <summary>
/// Record of one spawned row: the offer's name and keys, and the row object that SetCategory
/// destroys on the next rebuild.
/// </summary>
[System.Serializable]
public class ReadyItem
{
    public string Name;
    public ItemKey[] Keys;
    public GameObject Spawned;
    /// <summary>
    /// Returns the first key tagged Free game and Free store. Otherwise it logs an error and
    /// returns the first key; an empty Keys array throws.
    /// </summary>
    public string GetNoneKey()
    {
        foreach (var item in Keys)
        {
            if (item.GameType == GameType.Free && item.StoreType == StoreType.Free)
                return item.Key;
        }
        Debug.LogError("No keys");
        return Keys[0].Key;
    }
    public string GetKey()
    {
        string a = string.Empty;
        foreach (var item in Keys)
        {
            if (item.StoreType == StoreType.GooglePlay && item.GameType == GameType.Free)
            {
                a = item.Key;
                break;
            }
        }
        if (a == string.Empty)
        {
            Debug.LogError("KeyEmpty");
            a = Keys[0].Key;
        }
        return Keys[0].Key;
    }
}
[System.Serializable]
public class ItemInShop
{
    public string Name;
    public ItemKey[] Keys;
    public Category Category;
    public int howMuch = 1;
    public BuyItemType BuyType;
    public float Price;
    public Sprite Icon;
    /// <summary>
    /// Coins granted by AddItem's last branch, for offers that are not ad removal, coin-bought
    /// items or ChangeView.
    /// </summary>
    public int AddCoins;
    public ShopBuyKeyType BuyKey;
    public bool HideInRageIsland;
    /// <summary>
    /// Builds a coin offer from an item with a single key tagged None/None holding the item's Name,
    /// so GetNoneKey falls back to it. Price starts at 100 and the category follows the item type;
    /// types not listed keep the default Category value, Melee.
    /// </summary>
    public ItemInShop(ItemBase item)
    {
        Name = item.ShowName;
        List<ItemKey> keys = new List<ItemKey>(0);
        keys.Add(new ItemKey(GameType.None, StoreType.None, item.Name));
        Keys = keys.ToArray();
        Price = 100;
        Icon = item.Icon;
        BuyType = BuyItemType.Coins;
        switch (item.ItemType)
        {
            case ItemType.Axe:
                Category = global::Category.Melee;
                break;
            case ItemType.Sword:
                Category = global::Category.Melee;
                break;
            case ItemType.PickAxe:
                Category = global::Category.Melee;
                break;
            case ItemType.BackPack:
                Category = global::Category.Cloth;
                break;
            case ItemType.Bag:
                Category = global::Category.Cloth;
                break;
            case ItemType.Bronik:
                Category = global::Category.Cloth;
                break;
            case ItemType.Glass:
                Category = global::Category.Cloth;
                break;
            case ItemType.Kaska:
                Category = global::Category.Cloth;
                break;
            case ItemType.Plant:
                Category = global::Category.Cloth;
                break;
            case ItemType.Shirt:
                Category = global::Category.Cloth;
                break;
            case ItemType.Shoe:
                Category = global::Category.Cloth;
                break;
            case ItemType.Weapon:
                Category = global::Category.Weapon;
                break;
            case ItemType.Spawn:
                Category = global::Category.Other;
                break;
            case ItemType.NoUse:
                Category = global::Category.Other;
                break;
            case ItemType.Spear:
                Category = global::Category.Melee;
                break;
            case ItemType.Food:
                Category = global::Category.Consumables;
                break;
            case ItemType.Health:
                Category = global::Category.Consumables;
                Price = 200;
                break;
            case ItemType.AntiRad:
                Category = global::Category.Consumables;
                Price = 300;
                break;
            case ItemType.Water:
                Category = global::Category.Consumables;
                Price = 250;
                break;
            case ItemType.Painkiller:
                Category = global::Category.Consumables;
                Price = 250;
                break;
                
        }
        // Checked after the switch, so an item named Arrow costs 50 whatever price its type set.
        if(item.Name == "Arrow")
            Price = 50;
    }

    /// <summary>
    /// First key tagged Free game and Free store, else the first key; an empty Keys array throws.
    /// </summary>
    public string GetNoneKey()
    {
        foreach (var item in Keys)
        {
            if (item.GameType == GameType.Free && item.StoreType == StoreType.Free)
                return item.Key;
        }
        return Keys[0].Key;
    }
    public string GetKey()
    {
        string a = string.Empty;
        foreach (var item in Keys)
        {
            if (item.StoreType == StoreType.GooglePlay && item.GameType == GameType.Free)
            {
                a = item.Key;
                break;
            }
        }
        if (a == string.Empty)
        {
            a = Keys[0].Key;
        }
        return Keys[0].Key;
    }
}
[System.Serializable]
public class CategoryButton
{
    public Text Categoty;
    public Category category;
}

/// <summary>
/// Parts of the row template that SetCategory fills before copying All: price, coin icon, currency
/// text, and which of the Buy or Take buttons shows.
/// </summary>
[System.Serializable]
public class ItemShopReady
{
    public GameObject All;
    public Text Name;
    public Image Icon;
    public Text Price;
    public Button button;
    public Image Coins;
    public Text Other;
    public GameObject BuyKey;
    public GameObject TakeKey;
}
