/*
 * Completes the shop popups already in the pool: labels move under the objects the game expects as
 * their parents, buttons are wired to the popups' handlers, and the gold-charge popup gets three
 * tab pages. In the look-change share popup the character objects Fill made are destroyed and
 * rebuilt as characters dressed in hanbok. The package popup is taken out of the pool and
 * registered as a prefab that PremiumPrefab builds when asked for.
 */
using System.Collections.Generic;
using UnityEngine;

// The shop's popups completed as their prefabs hold them: pages, cards, characters and buttons.
public static partial class Popups
{
	static partial void ShopPopups(Dictionary<string, mLayer> pool)
	{
		ItemBuyPopup buy = (ItemBuyPopup)pool["itembuypopup"];
		buy.PayChoiceLabel.transform.SetParent(buy.payChoice.transform, false);
		global::Build.Add<GoldBar>(buy.goldbar);

		GoldChargePopup charge = (GoldChargePopup)pool["goldchargepopup"];
		// The free page gathers the video label and the free button, so the first tab shows and
		// hides them together.
		GameObject free = global::Build.Obj("free", charge.transform);
		charge.videoLabel.transform.SetParent(free.transform, false);
		global::Build.Button(charge.videoLabel.gameObject, charge.videoBtnClick).name = "videoBtn";
		charge.freeBtn.transform.SetParent(free.transform, false);
		UnityEngine.Events.UnityAction[] walls = { charge.freeBtnClick_1, charge.freeBtnClick_2, charge.freeBtnClick_3, charge.freeBtnClick_4 };
		// This makes offerwall1 to offerwall4 under freeBtn, each tied to the handler at the same
		// index.
		for (int i = 0; i < 4; i++) global::Build.Button(global::Build.Obj("offerwall" + (i + 1), charge.freeBtn.transform), walls[i]);
		IAPGold gold = global::Build.Obj("IAPGold", charge.transform).AddComponent<IAPGold>();
		gold.rootPop = charge;
		// A size of 4 gives IAPGoldBtn0 to IAPGoldBtn3 with matching name and price labels; the
		// SNS part below gets 5 of each.
		global::Build.Fill(gold, "IAPGoldBtn=4", "IAPitemName=4", "priceLabel=4");
		SNSEvent sns = global::Build.Obj("SNSEvent", charge.transform).AddComponent<SNSEvent>();
		sns.rootPop = charge;
		global::Build.Fill(sns, "SNSShareBtn=5", "SNSRewardText=5", "completeBtn=5");
		// Pages follow toggle order: freeTab shows free, goldTab the IAPGold object and snsTab the
		// SNSEvent object.
		Scenes.Tabs(charge.toggle, charge.OnSelectToggle, new[] { free, gold.gameObject, sns.gameObject }, "freeTab", "goldTab", "snsTab");

		lookchangesharepopup share = (lookchangesharepopup)pool["lookchangesharepopup"];
		// The pool and heroines Fill made are destroyed and replaced by ones built from real
		// characters.
		Object.DestroyImmediate(share.chPool.gameObject);
		Object.DestroyImmediate(share.single_g1.gameObject);
		Object.DestroyImmediate(share.couple_g1.gameObject);
		share.chPool = Scenes.Pool(share.transform);
		// The heroine is built twice, once for the single view and once for the couple view, each
		// under its own parent.
		share.single_g1 = (g1Character)Scenes.Dress(Characters.Make(0, share.singleObj.transform));
		share.couple_g1 = (g1Character)Scenes.Dress(Characters.Make(0, share.coupleObj.transform));
		// The boy's object and his line move into the couple view beside the couple heroine.
		share.bCharObj.SetParent(share.coupleObj.transform, false);
		share.boyMent.transform.SetParent(share.coupleObj.transform, false);
		global::Build.Button(share.twitBtn, share.twitBtnClick);

		// My Room opens it under its own popup root, so it is a prefab instantiated each time, not a pooled one.
		Object.DestroyImmediate(pool["premiumpopup_2"].gameObject);
		pool.Remove("premiumpopup_2");
		// The prefab is registered under the path popup/premiumpopup_2, with PremiumPrefab as its
		// builder.
		Resources.RegisterPrefab("popup/premiumpopup_2", PremiumPrefab);

		CharismaUpPopup charisma = (CharismaUpPopup)pool["charismauppopup"];
		global::Build.Button("touch", charisma.transform, charisma.ScreenTouch);
		VideoAdPopup video = (VideoAdPopup)pool["videoadpopup"];
		global::Build.Button("showVideoBtn", video.transform, video.ShowVideoClick);
	}

	// The package popup: one row per premium package, with its buy and sold states, and the "not today" box.
	static GameObject PremiumPrefab()
	{
		premiumPopUp premium = global::Build.Comp<premiumPopUp>("premiumpopup_2", null);
		premium.gameObject.SetActive(false);
		premium.checkID = "premium_2";
		premium.checkBox.onValueChanged.AddListener(premium.OnToggleChange);
		global::Build.Button("closeBtn", premium.transform, premium.EndLayer);
		// There are two packages, giving rows package1 and package2 that carry these item IDs in
		// this order.
		string[] packages = { "600010", "600100" };
		premium.items = new packageItem[packages.Length];
		for (int i = 0; i < packages.Length; i++)
		{
			packageItem item = premium.items[i] = global::Build.Comp<packageItem>("package" + (i + 1), premium.transform);
			item.itemID = packages[i];
			// There are four state objects, all starting inactive: index 0, named like
			// package1_buy, carries the BuyBtnClick button, while indices 1 to 3 are all named
			// package1_sold and have no click.
			item.btns.stateBtns = new GameObject[4];
			for (int s = 0; s < 4; s++) item.btns.stateBtns[s] = global::Build.Obj(item.name + (s == 0 ? "_buy" : "_sold"), item.btns.transform, false);
			global::Build.Button(item.btns.stateBtns[0], item.BuyBtnClick);
		}
		return premium.gameObject;
	}
}
