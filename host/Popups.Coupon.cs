using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The coupon popup (code field, OK and close) and the coupon reward popup: a prefab instantiated per reward
// (the game queues several at once), with its item-pool templates.
public static partial class Popups
{
	static partial void CouponPopups(Dictionary<string, mLayer> pool)
	{
		var coupon = (couponPopup)pool["couponpopup"];
		global::Build.Comp<Text>("title", coupon.transform).text = "쿠폰 번호를 입력해 주세요";
		global::Build.Button("okBtn", coupon.transform, coupon.okBtnClick);
		global::Build.Button("closeBtn", coupon.transform, coupon.EndLayer);

		Object.DestroyImmediate(pool["couponrewardpopup"].gameObject);
		pool.Remove("couponrewardpopup");
		Resources.RegisterPrefab("popup/couponrewardpopup", CouponRewardPrefab);
	}

	static GameObject CouponRewardPrefab()
	{
		var reward = global::Build.Comp<CouponRewardPopup>("couponrewardpopup", null);
		reward.gameObject.SetActive(false);
		Transform templates = reward.itemPool.transform;
		global::Build.Comp<Text>("label", global::Build.Obj("PreOrderReward", templates, false).transform).text = "사전예약 한복 + 2000냥";
		global::Build.Comp<GoldReward>("GoldReward", templates).gameObject.SetActive(false);
		global::Build.Comp<ItemReward>("ItemReward", templates).gameObject.SetActive(false);
		global::Build.Comp<Text>("Text", templates).gameObject.SetActive(false);
		global::Build.Button("okBtn", reward.transform, reward.EndLayer);
		return reward.gameObject;
	}
}
