/*
 * Builds every pooled popup as an inactive child of the given root, keyed by its resource-style
 * name, then lets the story, shop and coupon parts complete them. Pop creates each layer with its
 * sized fields, hides it, and gives OkPopUpManager popups an okBtn. Those parts may remove entries
 * from the dictionary, so the returned array holds only the popups that remain afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The popups MasterPopUpManager keeps in its popupPool, built under UIroot as the base scene's prefab holds them.
public static partial class Popups
{
	public static mLayer[] Build(Transform root)
	{
		var pool = new Dictionary<string, mLayer>();
		Pop<OkPopUpManager>(pool, root, "okpopup");
		Pop<OkCancelPopUp>(pool, root, "okcancelpopup");
		Pop<ItemBuyPopup>(pool, root, "itembuypopup");
		Pop<GoldChargePopup>(pool, root, "goldchargepopup");
		Pop<CharismaUpPopup>(pool, root, "charismauppopup");
		Pop<lookchangesharepopup>(pool, root, "lookchangesharepopup", "particle1=1", "particle2=1");
		Pop<GoldRewardPopup>(pool, root, "goldrewardpopup");
		// GoldRewardPopup is built a second time here, as a separate instance under the key
		// attendrewardpopup.
		Pop<GoldRewardPopup>(pool, root, "attendrewardpopup");
		Pop<LikeUpPopup>(pool, root, "likeuppopup", "BoyIcons=5");
		Pop<NormalEndingPopup>(pool, root, "normalendingpopup");
		Pop<reviewPopup>(pool, root, "reviewpopup");
		Pop<datePopup>(pool, root, "datepopup");
		Pop<couponPopup>(pool, root, "couponpopup");
		Pop<insertNamePopup>(pool, root, "insertnamepopup");
		Pop<illustSharePopup>(pool, root, "illustsharepopup");
		Pop<CouponRewardPopup>(pool, root, "couponrewardpopup");
		Pop<NomoreVideoPopup>(pool, root, "nomorevideopopup");
		Pop<VideoAdPopup>(pool, root, "videoadpopup");
		Pop<ResourcePopup>(pool, root, "resourcepopup");
		Pop<premiumPopUp>(pool, root, "premiumpopup_2");
		// Cloud popups keep the slash in both their key and their object name.
		LoginPopup login = Pop<LoginPopup>(pool, root, "cloud/loginpopup");
		global::Build.Button(login.googleBtn, login.loginBtnClick);
		global::Build.Button("guestBtn", login.transform, login.guestLoginBtnClick);
		DataLoadCheckpopup check = Pop<DataLoadCheckpopup>(pool, root, "cloud/dataloadcheckpopup");
		global::Build.Button("loadBtn", check.transform, check.DataLoadBtnClick);
		global::Build.Button("continueBtn", check.transform, check.CloudSaveBtnClick);
		global::Build.Button("guestBtn", check.transform, check.CloseBtnClick);
		Pop<OkPopupCloud>(pool, root, "cloud/messagepopup");
		ChoicePopup choice = Pop<ChoicePopup>(pool, root, "cloud/choicepopup");
		Object.DestroyImmediate(choice.okBtn.gameObject);
		Object.DestroyImmediate(choice.okBtnLabel.gameObject);
		// These run after every Pop call because they index the dictionary by key, and a missing
		// key would throw KeyNotFoundException.
		StoryPopups(pool);
		ShopPopups(pool);
		CouponPopups(pool);
		return pool.Values.ToArray();
	}

	public static T Pop<T>(Dictionary<string, mLayer> pool, Transform root, string name, params string[] sizes) where T : mLayer
	{
		T layer = global::Build.Comp<T>(name, root, sizes);
		layer.gameObject.SetActive(false);
		// The type test also matches subclasses of OkPopUpManager.
		if (layer is OkPopUpManager ok) global::Build.Button("okBtn", ok.transform, ok.OKClick);
		// A repeated name overwrites the earlier entry, while the earlier object stays under root.
		pool[name] = layer;
		return layer;
	}

	static partial void StoryPopups(Dictionary<string, mLayer> pool);
	static partial void ShopPopups(Dictionary<string, mLayer> pool);
	static partial void CouponPopups(Dictionary<string, mLayer> pool);
}
