/*
 * Redeems coupon codes. After checking the network and a non-empty CouponID user, the code is
 * normalised by CodeCheck and sent to CouponManager. Results arrive through OnReward and OnFailed,
 * which are subscribed only while enabled. Rewards are applied one by one with queued popups, and
 * failure codes are mapped to messages. Both paths end the layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;
using SimpleJSON;

public class couponPopup : mLayer
{
	public InputField input;

	void OnEnable()
	{
		Singleton<CouponManager>.Instance.OnReward += getReward;
		Singleton<CouponManager>.Instance.OnFailed += Onfailed;
	}

	void OnDisable()
	{
		// Unsubscribing is skipped when the singleton instance is null.
		if (Singleton<CouponManager>.Instance != null) {
			Singleton<CouponManager>.Instance.OnReward -= getReward;
			Singleton<CouponManager>.Instance.OnFailed -= Onfailed;
		}
	}

	public void okBtnClick()
	{
		string couponCode = input.text;
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (Singleton<CouponID>.Instance.UserID == string.Empty) {
				string msg = "통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.";
				Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup(msg));
			}
			else {
				Singleton<CouponManager>.Instance.CouponCheck(CodeCheck(couponCode));
			}
		}
		else {
			string msg = "네트워크 환경이 원활하지 않습니다.";
			Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup(msg));
		}
        // The button sound plays on every path, including the error popups.
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }

	/// <summary>
	/// Removes all dashes, then re-groups a 12-character result into 4-4-4, so "ABCD12345678" and
	/// "AB-CD1234-5678" both become "ABCD-1234-5678". Any other length returns the input unchanged,
	/// dashes included, such as "abc-def".
	/// </summary>
	public string CodeCheck(string code)
	{
		string inputCode = string.Empty;

		if (code.Contains("-")) {
			string[] cCode = code.Split ('-');

			System.Text.StringBuilder sb = new System.Text.StringBuilder (string.Empty);
			for (int i = 0; i < cCode.Length; ++i) {
				sb.Append (cCode [i]);
			}

			inputCode = sb.ToString ();
		}
		else {
			inputCode = code;
		}

		if (inputCode.Length == 12) {
			string[] xCode = new string[3];
			xCode [0] = inputCode.Substring (0, 4);
			xCode [1] = inputCode.Substring (4, 4);
			xCode [2] = inputCode.Substring (8, 4);

			System.Text.StringBuilder sb = new System.Text.StringBuilder (string.Empty);
			for (int i = 0; i < xCode.Length; ++i) {
				sb.Append (xCode [i]);
				if( i < xCode.Length - 1 )
				{
					sb.Append ('-');
				}
			}
			inputCode = sb.ToString ();

			return inputCode;
		}
		else {
			return code;
		}  
	}

	void getReward(CouponServerData.Reward[] rewards)
	{
		for (int i = 0; i < rewards.Length; ++i) {
			getReward (rewards [i]);
		}

		// The layer ends only after every reward in the array has been applied.
		EndLayer ();
	}

	void getReward(CouponServerData.Reward reward)
	{
		int idx = reward.compIdx;

		string itemID = string.Empty;
		int getGold = 0;

		switch (idx) {
		//gold
		case 0x0000:
			// For gold rewards, compCnt is the gold amount.
			getGold = reward.compCnt;

			GoldManager.gainGold (getGold, true);

			Singleton<MasterPopUpManager>.Instance.waitPopUp(
				Singleton<MasterPopUpManager>.Instance.setCouponRewardPopup("쿠폰 보상", CouponRewardPopup.RewardType.GoldReward, "축하합니다!\n보상이 지급되었습니다.", getGold.ToString()));
			break;
		//pre order
		case 0x0001:
			itemID = "100024";
			getGold = 2000;

			// The pre-order reward is fixed at 2000 gold plus item 100024. If the item is already
			// owned, its price is added as gold instead; for example, a price of 500 gives 2500.
			int getAll = getGold;

			if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID)) {
				Singleton<ShopManager>.Instance.BuyItem(itemID);
			}
			else {
				getAll += Singleton<ShopManager>.Instance.getItemData (itemID).getPrice;
			}

			GoldManager.gainGold (getAll, true);
			Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setCouponRewardPopup("사전예약 보상", CouponRewardPopup.RewardType.PreOrderReward, "축하합니다!\n보상이 지급되었습니다.", string.Empty));
			break;
		//item
		default:
			// Any other index is looked up in the XML table, and an unknown index logs an error
			// and grants nothing.
			itemID = getItemID (idx);

			if (itemID != string.Empty) {
				if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem (itemID)) {
					Singleton<ShopManager>.Instance.BuyItem (itemID);
				}

				ShopManager.ITEMTYPE type = Singleton<ShopManager>.Instance.getItemType (itemID);

				// Items of type premium_gold get no reward popup here.
				if (type != ShopManager.ITEMTYPE.premium_gold) {
					Singleton<MasterPopUpManager>.Instance.waitPopUp (
						Singleton<MasterPopUpManager>.Instance.setCouponRewardPopup ("쿠폰 보상", CouponRewardPopup.RewardType.ItemReward, "축하합니다!\n보상이 지급되었습니다.", itemID));
				}
			}
			else {
				Debug.LogError ("couponPopup getReward itemID error. itemID : " + itemID + " rewardIdx : " + idx );
			}
			break;
		}

	}

	void Onfailed(string code, string des)
	{
		string msg = string.Empty;

		switch( code )
		{
		case "CUBU":
			msg = "쿠폰은 1인당 1매 사용 가능합니다";
			break;
		case "CUA":
			msg = "이미 등록된 쿠폰번호입니다.";
			break;
		case "CEA":
			msg = "만료된 쿠폰입니다.\n다른 코드를 입력해주세요";
			break;
		case "IC":
			msg = "쿠폰번호가 잘못 입력되었습니다.\n확인 후 다시 입력해주세요!";
			break;
		case "NEU":
			msg = "등록된 유저가 아닙니다.";
			break;
		case "N":
			msg = "서버가 원활하지 않습니다.\n잠시 후 다시 시도해 주세요.";
			break;

		default:
			// Unknown codes show the server description followed by the code in parentheses.
			msg = string.Format ("{0}\n({1})", des, code);
			break;
		}

		Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup(msg));

		EndLayer ();
	}

	string getItemID(int couponIdx)
	{
		// The table is read again on each call, and the first row with a matching couponIdx wins.
		List<CouponIndexMetaData> dataTable = XmlParser.Read<CouponIndexMetaData>( "xml/data/popup/coupon_idx_data" );
		for( int i = 0; i < dataTable.Count; ++i )
		{
			if( dataTable[i].couponIdx == couponIdx )
			{
				return dataTable[i].itemID;
			}
		}
		return string.Empty;
	}

	public class CouponIndexMetaData
    {
        public int couponIdx;
        public string itemID = string.Empty;
    }
}
