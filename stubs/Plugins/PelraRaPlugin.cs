// Stand-in for the publisher's PelraRa ad plug-in: ad codes and timers come from pelrara_settings.json (copied beside the stubs); banners and installs are logged.
using System;
using System.IO;
using UnityEngine;

public class PelraRaPlugin : MonoBehaviour
{
	static readonly JSONObject settings = new JSONObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pelrara_settings.json")));

	public bool isInitSuccess = true;

	public bool getAdFree() => false;
	public bool isUsePelraRa() => true;
	public float dpToPixel(int dp) => dp;	// density 1
	public string getCPMData() => settings["cpm"].ToString();
	public string getLiveCPMData() => settings["liveCpm"].ToString();
	public string getAlertData() => settings["alert"].ToString();
	public string getAppsData() => settings["apps"].ToString();
	public string getAppCode() => settings["appCode"].str;
	public float getCPMTimer() => settings["cpmTimer"].n;
	public float getLiveCPMTimer() => settings["liveCpmTimer"].n;

	public void showBannerMain(bool closedFront, bool midActive) => Debug.Log("[PelraRa] banner main");
	public void showBannerInGame(bool closedFront, bool midActive) => Debug.Log("[PelraRa] banner in game");
	public void hideBanner() => Debug.Log("[PelraRa] banner hidden");
	public void appInstallReady(string code, string package, string stType) => Debug.Log("[PelraRa] install ready " + code + " " + package + " " + stType);
}
