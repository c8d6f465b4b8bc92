// Stand-in for the Android Native plugin's AdMob ads (AndroidAdMobController, GoogleMobileAdBanner, GADBannerSize).
// Banners and interstitials load a frame after they are asked for; what is shown is recorded in Host.AdsShown.
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize
{
    BANNER,
    SMART_BANNER,
    MEDIUM_RECTANGLE,
    FULL_BANNER,
    LEADERBOARD
}

// What every ad stand-in has put on screen, in order.
internal static class AdsRecord
{
    internal static readonly List<string> shown = new List<string>();

    internal static void HostReset() { shown.Clear(); }
}

public class GoogleMobileAdBanner
{
    readonly TextAnchor anchor;
    readonly GADBannerSize size;
    readonly string unitId;
    bool loaded, onScreen;

    internal GoogleMobileAdBanner(TextAnchor anchor, GADBannerSize size, string unitId)
    {
        this.anchor = anchor;
        this.size = size;
        this.unitId = unitId;
        ShowOnLoad = true;
    }

    public bool IsLoaded { get { return loaded; } }
    public bool IsOnScreen { get { return onScreen; } }
    // Whether the banner appears as soon as it has loaded.
    public bool ShowOnLoad { get; set; }

    // A banner still loading is shown once it loads.
    public void Show()
    {
        if (!loaded) { ShowOnLoad = true; return; }
        if (onScreen) return;
        onScreen = true;
        AdsRecord.shown.Add("AdMob banner " + unitId + " " + anchor + " " + size);
    }

    public void Hide()
    {
        onScreen = false;
    }

    internal void Load()
    {
        loaded = true;
        if (ShowOnLoad) Show();
    }
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    static bool inited;
    static string bannersUnitId = string.Empty, interstitialUnitId = string.Empty;
    static string interstitialLoading;
    internal static readonly List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();

    public bool IsInited { get { return inited; } }
    public string BannersUunitId { get { return bannersUnitId; } }
    public string InterstisialUnitId { get { return interstitialUnitId; } }

    // Sets one ad unit for both banners and interstitials.
    public void Init(string ad_unit_id)
    {
        inited = true;
        bannersUnitId = ad_unit_id;
        interstitialUnitId = ad_unit_id;
    }

    public void SetBannersUnitID(string ad_unit_id) { bannersUnitId = ad_unit_id; }
    public void SetInterstisialsUnitID(string ad_unit_id) { interstitialUnitId = ad_unit_id; }

    // Loads an interstitial and shows it once loaded; a request while one is loading joins it.
    public void StartInterstitialAd()
    {
        if (!inited) { Debug.LogWarning("StartInterstitialAd should be called only after Init. Call ignored"); return; }
        if (interstitialLoading == null) interstitialLoading = interstitialUnitId;
    }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        if (!inited) { Debug.LogWarning("CreateAdBanner should be called only after Init. Call ignored"); return null; }
        GoogleMobileAdBanner banner = new GoogleMobileAdBanner(anchor, size, bannersUnitId);
        banners.Add(banner);
        return banner;
    }

    void Update()
    {
        if (interstitialLoading != null)
        {
            AdsRecord.shown.Add("AdMob interstitial " + interstitialLoading);
            interstitialLoading = null;
        }
        foreach (GoogleMobileAdBanner banner in banners.ToArray()) if (!banner.IsLoaded) banner.Load();
    }

    internal static void HostReset()
    {
        inited = false;
        bannersUnitId = string.Empty; interstitialUnitId = string.Empty;
        interstitialLoading = null;
        banners.Clear();
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Every ad put on screen, in order: "AdMob banner unit anchor size", "AdMob interstitial unit",
        /// "AdBuddiz interstitial", "AdBuddiz rewarded video".</summary>
        public static IReadOnlyList<string> AdsShown { get { return AdsRecord.shown; } }
    }
}
