/*
 * Handles Play Games and billing as a single instance. Awake destroys any second copy before it
 * registers, then subscribes Auth to connection results, publishes itself as Virtual.GController,
 * shows the Amazon sign-in page and schedules a Play connection attempt two seconds later. A
 * once-a-minute loop submits the seconds since startup as a leaderboard score and unlocks
 * achievements by elapsed minutes. The Show methods connect first if needed and then open their
 * UI, and other classes unlock achievements through OpenAchivement.
 */
using UnityEngine;
using ru.lorlania.itut;
using System.Security.Cryptography;
using System;

public class GoogleControler : MonoBehaviour
{
    public bool Authericated;
    public byte[] Buffer;
    bool Save;
    public bool GameLoaded;
    public SaveSystem SS;
    public long LastTime;
    public bool AllProductsAdded = false;
    static Shop shop;
    public GameType Game;
    public StoreType Store;

    void Awake()
    {
        if (FindObjectsOfType<GoogleControler>().Length > 1)
        {
            DestroyImmediate(gameObject);
            // Returning here keeps the duplicate from subscribing or replacing
            // Virtual.GController. Its OnDestroy still runs, and removing a handler that was never
            // added has no effect.
            return;
        }
        GooglePlayConnection.ActionConnectionResultReceived += Auth;
        Virtual.GController = this;
        AMN_Singleton<SA_AmazonGameCircleManager>.instance.ShowSignInPage();
        Invoke("TryAuth", 2f);

        NoUpdate();
    }
    void OnDestroy()
    {
        GooglePlayConnection.ActionConnectionResultReceived -= Auth;
    }
    void NoUpdate()
    {
        // Elapsed minutes. At 1500 s this is 25, so the first two thresholds pass. Each later
        // minute repeats the unlocks for thresholds already passed. The first run happens from
        // Awake at about zero.
        float time = Time.time / 60;
        SubmitLeaderBoardProgress("LEADERBOARD_ID_PLACEHOLDER", (long)Time.time);
        if (time > 9)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_1");
        }
        if (time > 19)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_2");
        }
        if (time > 29)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_3");
        }
        if (time > 39)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_4");
        }
        if (time > 49)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_5");
        }
        if (time > 59)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_6");
        }
        Invoke("NoUpdate", 60f);
    }

    public void TryAuth()
    {
        if (!GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayConnection.Instance.Connect();
        }
    }
    void OnInitializeResult(AMN_InitializeResult result)
    {
        if (result.isSuccess)
        {
            this.Authericated = true;
            OpenAchivement("FirstStart");
        }
    }
    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        if (NoSecurity.CheckKey(purchase.developerPayload))
        {
            AndroidInAppPurchaseManager.Instance.Consume(purchase.SKU);
        }
    }

    void Auth(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_SIGNIN");
            Authericated = true;
            // The store is loaded only after a successful connection.
            AndroidInAppPurchaseManager.Instance.LoadStore("BILLING_PUBLIC_KEY_PLACEHOLDER");
            OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER_SIGNIN");
        }
        else
        {
            Authericated = false;
        }
    }
    public void ShowAchivement()
    {
        if (!GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayConnection.Instance.Connect();
        }
        GooglePlayManager.Instance.ShowAchievementsUI();
    }
    public void ShowLeaderboard()
    {
        if (!GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayConnection.Instance.Connect();
        }
        GooglePlayManager.Instance.ShowLeaderBoardById("LEADERBOARD_ID_PLACEHOLDER");
    }
    public void ShowAllLeaderboard()
    {
        if (!GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayConnection.Instance.Connect();
        }
        GooglePlayManager.Instance.ShowLeaderBoardsUI();
    }
    public void SubmitLeaderBoardProgress(string Id, long howmuch)
    {
        GooglePlayManager.Instance.SubmitScoreById(Id, howmuch);
    }
    public void IncrementAchivement(string ID, int howmuch)
    {
        GooglePlayManager.Instance.IncrementAchievementById(ID, howmuch);
    }
    public void OpenAchivement(string ID)
    {
        GooglePlayManager.Instance.UnlockAchievementById(ID);
    }
}
