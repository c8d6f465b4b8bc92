// Stand-in for the AdBuddiz SDK's Unity binding: interstitials and rewarded videos (AdBuddizBinding, AdBuddizRewardedVideoManager, ABLogLevel).
// A rewarded video plays until the host says it completed (Host.CompleteRewardedVideo).
using System;
using UnityEngine;

public enum ABLogLevel
{
    Info,
    Error,
    Silent
}

public static class AdBuddizRewardedVideoManager
{
    public static event Action didComplete;
    public static event Action<string> didFail;

    internal static void Complete() { if (didComplete != null) didComplete(); }
    internal static void Fail(string error) { if (didFail != null) didFail(error); }

    internal static void HostReset() { didComplete = null; didFail = null; }
}

public static class AdBuddizBinding
{
    static string androidKey, iosKey;
    static bool cached;
    static ABLogLevel logLevel = ABLogLevel.Info;

    public static void SetAndroidPublisherKey(string publisherKey) { androidKey = publisherKey; }
    public static void SetIOSPublisherKey(string publisherKey) { iosKey = publisherKey; }
    public static void SetLogLevel(ABLogLevel level) { logLevel = level; }

    // Keeps interstitials ready to show.
    public static void CacheAds()
    {
        cached = true;
        Info("caching ads");
    }

    // Shows an interstitial if a publisher key for this platform is set and ads are cached.
    public static void ShowAd()
    {
        if (string.IsNullOrEmpty(PublisherKey)) { Error("no publisher key set, ad not shown"); return; }
        if (!cached) { Error("no ad ready, call CacheAds first"); return; }
        AdsRecord.shown.Add("AdBuddiz interstitial");
        Info("ad shown");
    }

    static string PublisherKey { get { return Application.platform == RuntimePlatform.IPhonePlayer ? iosKey : androidKey; } }

    static void Info(string message) { if (logLevel == ABLogLevel.Info) Debug.Log("[AdBuddiz] " + message); }
    static void Error(string message) { if (logLevel != ABLogLevel.Silent) Debug.LogWarning("[AdBuddiz] " + message); }

    public static class RewardedVideo
    {
        internal static bool fetched, playing;

        public static void Fetch()
        {
            fetched = true;
            Info("rewarded video fetched");
        }

        // Plays the fetched video; without a key or a fetched video, didFail is sent at once.
        public static void Show()
        {
            if (playing) return;
            if (string.IsNullOrEmpty(PublisherKey)) { Error("no publisher key set, video not shown"); AdBuddizRewardedVideoManager.Fail("NO_PUBLISHER_KEY"); return; }
            if (!fetched) { Error("no rewarded video fetched"); AdBuddizRewardedVideoManager.Fail("NO_MORE_AVAILABLE_ADS"); return; }
            fetched = false;
            playing = true;
            AdsRecord.shown.Add("AdBuddiz rewarded video");
            Info("rewarded video shown");
        }

        internal static bool Complete()
        {
            if (!playing) return false;
            playing = false;
            Info("rewarded video completed");
            AdBuddizRewardedVideoManager.Complete();
            return true;
        }

        internal static void HostReset() { fetched = false; playing = false; }
    }

    internal static void HostReset() { androidKey = null; iosKey = null; cached = false; logLevel = ABLogLevel.Info; }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Whether an AdBuddiz rewarded video is playing, waiting for CompleteRewardedVideo.</summary>
        public static bool RewardedVideoPlaying { get { return AdBuddizBinding.RewardedVideo.playing; } }
        /// <summary>Finishes the playing rewarded video and sends didComplete; false if none is playing.</summary>
        public static bool CompleteRewardedVideo() { return AdBuddizBinding.RewardedVideo.Complete(); }
    }
}
