// Stand-in for the Become ad SDK (BecomeAdPlugin, BecomeOfferwallAds, BecomeVideoAds, BecomeSettings): ads are logged, a video always "plays" unless turned off.
using System;
using UnityEngine;

public class BecomeAdPlugin : MonoBehaviour
{
	public const string DOMAIN_7DAY = "7DAY";
	const string PermissionKey = "BecomeAdPlugin_Permission";

	public static event Action<bool> InitAdComplete;
	public static BecomeAdPlugin Instance => PluginObject.Get<BecomeAdPlugin>();

	public bool isInitSuccess;
	public string banner;	// "main", "ingame" or null when hidden

	public void initAd(string domain)
	{
		isInitSuccess = true;
		Debug.Log("[BecomeAd] init " + domain);
		InitAdComplete?.Invoke(true);
	}

	public bool checkPermission() => PlayerPrefs.GetInt(PermissionKey, 0) == 1;
	public void requestPermission() => PlayerPrefs.SetInt(PermissionKey, 1);
	public static bool useAd = true;	// the publisher's switch for its own ads
	public bool isUseBecomeAd() => useAd;

	public void showBannerMain(bool closedFront, bool midActive) => ShowBanner("main");
	public void showBannerInGame(bool closedFront, bool midActive) => ShowBanner("ingame");
	public void hideBanner() => ShowBanner(null);

	void ShowBanner(string kind)
	{
		banner = kind;
		Debug.Log("[BecomeAd] banner " + (kind ?? "hidden"));
	}
}

public class BecomeOfferwallAds
{
	public static readonly BecomeOfferwallAds Instance = new BecomeOfferwallAds();
	public static event Action<int> Event_OfferwallSuccess;

	// Stands in for the offerwall's callback: the user earned points.
	public static void EarnPoints(int points) => Event_OfferwallSuccess?.Invoke(points);

	public void ShowPopup(string name) => Debug.Log("[Offerwall] popup " + name);
	public void ShowOfferwall1() => Debug.Log("[Offerwall] offerwall 1");
	public void ShowOfferwall2() => Debug.Log("[Offerwall] offerwall 2");
	public void ShowOfferwall3() => Debug.Log("[Offerwall] offerwall 3");
	public void ShowOfferwall4() => Debug.Log("[Offerwall] offerwall 4");
	public void SendBuy(string productId) => Debug.Log("[Offerwall] buy " + productId);
	public void SendRetention(string itemName) => Debug.Log("[Offerwall] retention " + itemName);
	public void SendFirstTimeExperience(string label) => Debug.Log("[Offerwall] first time experience " + label);
}

public class BecomeVideoAds
{
	public static readonly BecomeVideoAds Instance = new BecomeVideoAds();
	public static bool videoAvailable = true;
	public static event Action BecomeVideoAdsFinished;

	public bool ShowVideo()
	{
		if (!videoAvailable) return false;
		Debug.Log("[VideoAd] video played");
		BecomeVideoAdsFinished?.Invoke();
		return true;
	}
}

public class BecomeSettings
{
	public static readonly BecomeSettings Instance = new BecomeSettings();
	public bool BannerAdmobAPI;
}
