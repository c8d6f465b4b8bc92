// Stand-in for the Android Native plugin's Google Play billing (AndroidInAppPurchaseManager and its templates) and its settings.
// Nothing is ever paid here: a purchase is answered as not paid unless the host completes it (Host.CompletePurchase).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BillingResult
{
    readonly int responseCode;
    readonly string responseMessage;
    readonly GooglePurchaseTemplate purchaseMade;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        responseCode = response;
        responseMessage = message;
        purchaseMade = purchase;
    }

    public bool isSuccess { get { return responseCode == AndroidInAppPurchaseManager.RESPONSE_OK; } }
    public int response { get { return responseCode; } }
    public string message { get { return responseMessage; } }
    public GooglePurchaseTemplate purchase { get { return purchaseMade; } }
}

public class GooglePurchaseTemplate
{
    public string SKU = string.Empty;
    public string developerPayload = string.Empty;
    // The store's record of a paid purchase; empty when nothing was paid.
    public string originalJson = string.Empty;
}

public class GoogleProductTemplate
{
    public string SKU = string.Empty;
    public string title = string.Empty;
    public float Price;
    public string PriceCurrencyCode = string.Empty;
    public string originalJson = string.Empty;
}

public class AndroidInventory
{
    public readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
    internal readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

    // The store details of a product, or null until retrieveProducDetails has listed it.
    public GoogleProductTemplate GetProductDetails(string SKU)
    {
        foreach (GoogleProductTemplate p in products) if (p.SKU == SKU) return p;
        return null;
    }
}

public class AndroidNativeSettings
{
    static AndroidNativeSettings instance;
    public static AndroidNativeSettings Instance { get { return instance ?? (instance = new AndroidNativeSettings()); } }

    public string base64EncodedPublicKey = string.Empty;

    internal static void HostReset() { instance = null; }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    internal const int RESPONSE_OK = 0, RESPONSE_USER_CANCELED = 1, RESPONSE_BILLING_UNAVAILABLE = 3;

    // The billing service answers a frame after each request, through these.
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;

    class OpenPurchase { public string sku, payload; public bool answered; }

    static AndroidInventory inventory = new AndroidInventory();
    internal static readonly List<string> addedSkus = new List<string>();
    internal static readonly Dictionary<string, GoogleProductTemplate> storeListing = new Dictionary<string, GoogleProductTemplate>();
    internal static readonly List<string> purchaseRequests = new List<string>();
    static readonly List<OpenPurchase> openPurchases = new List<OpenPurchase>();
    static readonly List<Action> answers = new List<Action>();
    internal static bool setupSucceeds = true;
    internal static bool connected;
    internal static string publicKey;
    static int orders;

    public AndroidInventory Inventory { get { return inventory; } }

    public void AddProduct(string SKU)
    {
        if (!addedSkus.Contains(SKU)) addedSkus.Add(SKU);
    }

    // Connects to the billing service (Host.BillingSetupSucceeds decides) and answers ActionBillingSetupFinished.
    public void LoadStore(string base64EncodedPublicKey)
    {
        publicKey = base64EncodedPublicKey;
        answers.Add(() =>
        {
            connected = setupSucceeds;
            Send(ActionBillingSetupFinished, connected
                ? new BillingResult(RESPONSE_OK, "Setup successful.", null)
                : new BillingResult(RESPONSE_BILLING_UNAVAILABLE, "Billing service unavailable on device.", null));
        });
    }

    // Lists the added products the store sells (Host.ListStoreProduct) and answers ActionRetrieveProducsFinished.
    public void retrieveProducDetails()
    {
        answers.Add(() =>
        {
            if (!connected)
            {
                Send(ActionRetrieveProducsFinished, new BillingResult(RESPONSE_BILLING_UNAVAILABLE, "Billing service is not connected.", null));
                return;
            }
            inventory.products.Clear();
            GoogleProductTemplate listed;
            foreach (string sku in addedSkus) if (storeListing.TryGetValue(sku, out listed)) inventory.products.Add(listed);
            Send(ActionRetrieveProducsFinished, new BillingResult(RESPONSE_OK, inventory.products.Count + " products loaded.", null));
        });
    }

    // Opens the purchase flow; unless the host completes it first, it is answered next frame as not paid.
    public void Purchase(string SKU, string DeveloperPayload)
    {
        purchaseRequests.Add(SKU);
        GooglePurchaseTemplate unpaid = new GooglePurchaseTemplate { SKU = SKU, developerPayload = DeveloperPayload ?? string.Empty };
        if (!connected)
        {
            answers.Add(() => Send(ActionProductPurchased, new BillingResult(RESPONSE_BILLING_UNAVAILABLE, "Billing service is not connected.", unpaid)));
            return;
        }
        OpenPurchase open = new OpenPurchase { sku = SKU, payload = unpaid.developerPayload };
        openPurchases.Add(open);
        answers.Add(() =>
        {
            openPurchases.Remove(open);
            if (open.answered) return;
            open.answered = true;
            Send(ActionProductPurchased, new BillingResult(RESPONSE_USER_CANCELED, "Purchase not paid.", unpaid));
        });
    }

    // Uses up an owned product so it can be bought again.
    public void Consume(string SKU)
    {
        for (int i = 0; i < inventory.purchases.Count; i++)
        {
            if (inventory.purchases[i].SKU != SKU) continue;
            inventory.purchases.RemoveAt(i);
            return;
        }
    }

    // Pays the oldest open purchase flow of this product at once and reports it through ActionProductPurchased.
    internal static bool Complete(string sku)
    {
        OpenPurchase open = openPurchases.Find(o => o.sku == sku && !o.answered);
        if (open == null) return false;
        open.answered = true;
        openPurchases.Remove(open);
        orders++;
        GooglePurchaseTemplate paid = new GooglePurchaseTemplate { SKU = sku, developerPayload = open.payload };
        paid.originalJson = "{\"orderId\":" + Json("GPA." + orders.ToString("D4")) + ",\"productId\":" + Json(sku)
            + ",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0"
            + ",\"developerPayload\":" + Json(open.payload) + ",\"purchaseToken\":" + Json("token." + orders + "." + sku) + "}";
        inventory.purchases.Add(paid);
        Send(ActionProductPurchased, new BillingResult(RESPONSE_OK, "Purchase successful.", paid));
        return true;
    }

    internal static GoogleProductTemplate List(string sku, string title, float price, string currencyCode)
    {
        GoogleProductTemplate p = new GoogleProductTemplate { SKU = sku, title = title ?? string.Empty, Price = price, PriceCurrencyCode = currencyCode ?? string.Empty };
        p.originalJson = "{\"productId\":" + Json(sku) + ",\"type\":\"inapp\",\"price_amount_micros\":" + (long)Math.Round(price * 1000000.0)
            + ",\"price_currency_code\":" + Json(p.PriceCurrencyCode) + ",\"title\":" + Json(p.title) + "}";
        storeListing[sku] = p;
        return p;
    }

    static string Json(string s)
    {
        StringBuilder b = new StringBuilder("\"");
        foreach (char c in s ?? string.Empty)
        {
            if (c == '"' || c == '\\') b.Append('\\').Append(c);
            else if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
            else b.Append(c);
        }
        return b.Append('"').ToString();
    }

    static void Send(Action<BillingResult> handler, BillingResult result)
    {
        if (handler != null) handler(result);
    }

    void Update()
    {
        if (answers.Count == 0) return;
        Action[] now = answers.ToArray();
        answers.Clear();
        foreach (Action answer in now) answer();
    }

    internal static void HostReset()
    {
        ActionBillingSetupFinished = null; ActionRetrieveProducsFinished = null; ActionProductPurchased = null;
        inventory = new AndroidInventory();
        addedSkus.Clear(); storeListing.Clear(); purchaseRequests.Clear(); openPurchases.Clear(); answers.Clear();
        setupSucceeds = true; connected = false; publicKey = null; orders = 0;
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Whether connecting to the billing service succeeds (default true).</summary>
        public static bool BillingSetupSucceeds { get { return AndroidInAppPurchaseManager.setupSucceeds; } set { AndroidInAppPurchaseManager.setupSucceeds = value; } }
        /// <summary>The public key the game last loaded the store with.</summary>
        public static string BillingPublicKey { get { return AndroidInAppPurchaseManager.publicKey; } }
        /// <summary>Puts a product on sale in the store, so the game's product details list it.</summary>
        public static GoogleProductTemplate ListStoreProduct(string sku, string title, float price, string currencyCode) { return AndroidInAppPurchaseManager.List(sku, title, price, currencyCode); }
        /// <summary>Pays the game's open purchase of this product now (before the next frame answers it unpaid); false if none is open.</summary>
        public static bool CompletePurchase(string sku) { return AndroidInAppPurchaseManager.Complete(sku); }
        /// <summary>Every product the game asked to buy, in order.</summary>
        public static IReadOnlyList<string> BillingPurchaseRequests { get { return AndroidInAppPurchaseManager.purchaseRequests; } }
    }
}
