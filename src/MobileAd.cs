/*
 * Drives one ad placement: an AdMob interstitial, an AdMob banner, or AdBuddiz. Awake configures
 * AdBuddiz and, unless the save disables ads, prepares the AdMob controller for the chosen ad
 * kind. It then starts AutoUpdate, which runs NoStart every minute. NoStart shows the ad, or hides
 * the banner when ads are disabled. Banners live in a static dictionary keyed by scene and object
 * name, so instances reuse the same banner for one placement.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobileAd : MonoBehaviour
{
	public AdType AddType;
	[Header("Ключик на рекламу")]
	public string Key;
	public AdSocialType adType;
	[Header("Для банера")]
	public GADBannerSize size = GADBannerSize.SMART_BANNER;
	public TextAnchor anchor = TextAnchor.LowerCenter;
	/// <summary>
	/// Shared by all instances and kept across scene loads, so each placement id maps to a single
	/// banner.
	/// </summary>
	private static Dictionary<string, GoogleMobileAdBanner> _registerdBanners;
	private SaveSystem s;
	/// <summary>
	/// Finds the SaveSystem on first use and caches it; a failed lookup is retried on the next
	/// access.
	/// </summary>
	private SaveSystem GetSave
	{
		get
		{
			if (s != null)
			{
				return s;
			}
			s = Object.FindObjectOfType<SaveSystem>();
			return s;
		}
	}

	public static Dictionary<string, GoogleMobileAdBanner> registerdBanners
	{
		get
		{
			if (_registerdBanners == null)
			{
				_registerdBanners = new Dictionary<string, GoogleMobileAdBanner>();
			}
			return _registerdBanners;
		}
	}

	/// <summary>
	/// Identifies a placement by scene name and object name; for example, scene Menu with object Ad
	/// gives Menu_Ad.
	/// </summary>
	public string sceneBannerId
	{
		get
		{
			return Application.loadedLevelName + "_" + base.gameObject.name;
		}
	}

	private void Awake()
	{
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_ANDROID_PUBLISHER_KEY");
		AdBuddizBinding.SetIOSPublisherKey("TEST_PUBLISHER_KEY_IOS");
		AdBuddizBinding.CacheAds();
		AdBuddizBinding.SetLogLevel(ABLogLevel.Silent);
		// For both ad kinds, the AdMob controller is initialised with Key on first use; after
		// that, Key replaces the stored unit id only when they differ. Only the interstitial is
		// requested here; NoStart shows banners.
		if (!GetSave.GarantedSave.AdDisabled && adType == AdSocialType.GPadmob)
		{
			if (AddType == AdType.Interstitial)
			{
				if (SA_Singleton<AndroidAdMobController>.Instance.IsInited)
				{
					if (!SA_Singleton<AndroidAdMobController>.Instance.InterstisialUnitId.Equals(Key))
					{
						SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(Key);
					}
				}
				else
				{
					SA_Singleton<AndroidAdMobController>.Instance.Init(Key);
				}
				SA_Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
			}
			else if (SA_Singleton<AndroidAdMobController>.Instance.IsInited)
			{
				if (!SA_Singleton<AndroidAdMobController>.Instance.BannersUunitId.Equals(Key))
				{
					SA_Singleton<AndroidAdMobController>.Instance.SetBannersUnitID(Key);
				}
			}
			else
			{
				SA_Singleton<AndroidAdMobController>.Instance.Init(Key);
			}
		}
		AutoUpdate();
	}

	/// <summary>
	/// Runs NoStart now and schedules itself again every 60 seconds, which retries banners that had
	/// not loaded yet.
	/// </summary>
	private void AutoUpdate()
	{
		NoStart();
		Invoke("AutoUpdate", 60f);
	}

	private void Start()
	{
		NoStart();
	}

	private void NoStart()
	{
		if (!GetSave.GarantedSave.AdDisabled)
		{
			if (adType == AdSocialType.GPadmob)
			{
				if (AddType == AdType.Interstitial)
				{
					SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
				}
				else
				{
					ShowBanner();
				}
			}
			if (adType == AdSocialType.AdBuddiz)
			{
				AdBuddizBinding.ShowAd();
			}
		}
		else
		{
			HideBanner();
		}
	}

	private void OnDestroy()
	{
		// A banner placement hides its banner on destroy, whatever the ad setting.
		if (!Virtual.SaveSystem.GarantedSave.AdDisabled || AddType == AdType.Banner)
		{
			if (AddType == AdType.Banner)
			{
				HideBanner();
			}
			else
			{
				Object.Destroy(base.gameObject);
			}
		}
	}

	public void ShowBanner()
	{
		GoogleMobileAdBanner banner;
		if (registerdBanners.ContainsKey(sceneBannerId))
		{
			banner = registerdBanners[sceneBannerId];
		}
		else
		{
			banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(anchor, size);
			registerdBanners.Add(sceneBannerId, banner);
		}
		// An unloaded banner is left for a later pass, and Show is not called again while the
		// banner is on screen.
		if (banner.IsLoaded && !banner.IsOnScreen)
		{
			banner.Show();
		}
	}

	public void HideBanner()
	{
		if (registerdBanners.ContainsKey(sceneBannerId))
		{
			GoogleMobileAdBanner banner = registerdBanners[sceneBannerId];
			if (banner.IsLoaded)
			{
				if (banner.IsOnScreen)
				{
					banner.Hide();
				}
			}
			else
			{
				// A banner that is still loading has ShowOnLoad cleared instead of being hidden.
				banner.ShowOnLoad = false;
			}
		}
	}
}
