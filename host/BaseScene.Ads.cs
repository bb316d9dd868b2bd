using System;
using UnityEngine;
using UnityEngine.UI;

// BC21ADLib's canvas in the base scene as its prefab holds it: front, mid, alert, icon list and end popup, hidden
// until an ad shows. GAME_RESOURCE_FROM_BUNDLE=1 makes the run take its resources from the asset bundles.
public static partial class BaseScene
{
	public static bool FromBundle { get { return Environment.GetEnvironmentVariable("GAME_RESOURCE_FROM_BUNDLE") == "1"; } }

	static partial void Ads(Transform root)
	{
		root.GetComponentInChildren<baseObj>(true).IsResourceFromBundle = FromBundle;
		BC21ADLib ad = global::Build.Obj("BC21ADLib", global::Build.Obj("ADCanvas", root).transform).AddComponent<BC21ADLib>();
		ad.iconADPrefab = ad.end1secADPrefab = Engine.BuildAsset(ListItem);
		global::Build.Fill(ad, "icon=2", "end=1", "end1sec=1", "midImage=1", "alertImage=3", "iconImage=2", "endPortImage=3", "textAlert=2", "endGraphicImage=1", "endParent=1");

		Panel(ad.front, "frontAd", ad.OpenURLFrtMd);
		global::Build.Button("frontClose", ad.front.transform, ad.CloseADFront);
		Panel(ad.mid, "midAd", ad.OpenURLFrtMd);
		Put(ad.midImage[0], ad.mid, "midClose", ad.CloseADMid);

		Put(ad.alertImage[0], ad.alert, "alertBox", null);
		Panel(global::Build.Obj("frame", ad.alert.transform), "alertAd", null);
		Put(ad.textAlert[0], ad.alert, "alertName", null);
		Put(ad.textAlert[1], ad.alert, "alertContent", null);
		Put(ad.alertImage[1], ad.alert, "alertCancel", () => ad.alert.SetActive(false));
		Put(ad.alertImage[2], ad.alert, "alertOk", () => { ad.OpenURLAlert(); ad.alert.SetActive(false); });

		Put(ad.iconImage[0], ad.icon[0], "iconBox", null);
		Put(ad.iconImage[1], ad.icon[0], "iconBox2", null);
		ad.iconParent.SetParent(ad.icon[0].transform);
		Put(ad.endPortImage[0], ad.end[0], "endBox", null);
		Put(ad.endPortImage[1], ad.end[0], "endCancel", BC21ADLib.ReqADEnd);
		Put(ad.endPortImage[2], ad.end[0], "endQuit", ad.Quit);
		Put(ad.endGraphicImage[0], ad.end[0], "endGraphic", null).AddComponent<Button>();
		ad.endParent[0].SetParent(ad.end[0].transform);

		foreach (GameObject go in new[] { ad.front, ad.mid, ad.alert, ad.alert1sec, ad.icon[0], ad.icon[1], ad.end[0], ad.end1sec[0] }) go.SetActive(false);
	}

	// An ad panel: its image (child 0), which opens the ad's link.
	static void Panel(GameObject panel, string name, UnityEngine.Events.UnityAction open)
	{
		GameObject image = global::Build.Obj(name, panel.transform);
		image.AddComponent<RawImage>();
		if (open != null) global::Build.Button(image, open);
	}

	static GameObject Put(Component part, GameObject panel, string name, UnityEngine.Events.UnityAction click)
	{
		part.name = name;
		part.transform.SetParent(panel.transform);
		if (click != null) global::Build.Button(part.gameObject, click);
		return part.gameObject;
	}

	// An entry of the icon and end lists: 0 its image, 1 its name, 2 its content.
	static GameObject ListItem()
	{
		GameObject go = global::Build.Obj("app");
		go.AddComponent<Button>();
		global::Build.Obj("icon", go.transform).AddComponent<RawImage>();
		global::Build.Obj("name", go.transform).AddComponent<Text>();
		global::Build.Obj("content", go.transform).AddComponent<Text>();
		return go;
	}
}
