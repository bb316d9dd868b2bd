/*
 * Builds the base scene's object tree under a root that starts inactive, adds each manager as a
 * child in a fixed order, and activates the root last, so every component is in place before it
 * becomes active.
 */
using UnityEngine;

// The base scene Unity loads first: BaseManager, baseObj, MasterPopUpManager with its popups, GoldManager, BC21ADLib.
public static partial class BaseScene
{
	public static void Build()
	{
		GameObject root = global::Build.Obj("Base", null, false);
		baseObj b = global::Build.Comp<baseObj>("baseObj", root.transform);
		global::Build.Anim(b.fadeAnim, "fadein", "fadeout");
		MasterPopUpManager popups = global::Build.Comp<MasterPopUpManager>("MasterPopUpManager", root.transform);
		popups.SceneUIRoot = null;
		// The popups are built under the manager's UIroot and handed back as its pool.
		popups.popupPool = Popups.Build(popups.UIroot);
		global::Build.Comp<GoldManager>("GoldManager", root.transform);
		global::Build.Comp<CouponID>("CouponID", root.transform);
		// Ads looks up baseObj among root's children, so it has to run after baseObj is built.
		Ads(root.transform);
		global::Build.Comp<BaseManager>("BaseManager", root.transform);
		root.SetActive(true);
	}

	static partial void Ads(Transform root);
}
