/*
 * Keeps the player's gold balance in DataTable and turns ad and purchase rewards into gold.
 * gainGold and loseGold each read the balance, write the new value, cloud-save all data and pass
 * the new total to goldUIset listeners. While the component is enabled, it handles offerwall
 * completions, video-ad completions and in-app purchase successes. Each handler credits gold and
 * then opens a gold reward popup through MasterPopUpManager. A purchase also grants shop items for
 * two product ids, reports the product id through SendBuy, and sends a revenue event to Adjust.
 * That event uses a product-to-code table read from XML on the first purchase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using com.adjust.sdk;

public class GoldManager : MonoBehaviour
{
	public const int vLimit = 5; //비디오 광고 횟수 제한

	private const string adjustPath = "xml/data/adjust_data/adjust_IAP";

    bool isUseAd;

    public static UnityAction videoUIChange;

    /// <summary>
    /// Every event handler is added here and removed in OnDisable, so each enable leaves exactly
    /// one subscription per event.
    /// </summary>
    void OnEnable()
    {
        BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished     += rewardVideo;

		BecomeInappManager.PurchaseSucceedEvent += OnPurchaseSucceed;
    }

    void OnDisable()
    {
        BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished     -= rewardVideo;

		BecomeInappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
	}

	void Start()
	{
		// The in-app manager is initialised in Start, after OnEnable has already subscribed to its
		// PurchaseSucceedEvent.
		Singleton<BecomeInappManager>.Instance.Init();
	}

	/**오퍼월 완료시 호출*/
	private void OfferwallSuccess(int point)
	{
        Debug.Log("give point : " + point);

        gainGold(point);

        StartCoroutine(OfferwallSuccessUI(point));
	}
    /// <summary>
    /// The popup opens only after WaitForEndOfFrame, so gainGold has already stored and saved the
    /// new balance when it shows.
    /// </summary>
    private IEnumerator OfferwallSuccessUI(int point)
    {   yield return new WaitForEndOfFrame();
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldRewardPopup(point));
    }

    /**비디오뷰 완료시 호출*/
    private void rewardVideo()
    {
        // Video rewards are a fixed 150 gold with the coin sound turned off. rewardVideoUI shows
        // the same literal 150, so the two values must change together.
        gainGold(150, false);

        StartCoroutine(rewardVideoUI());  
    }
    private IEnumerator rewardVideoUI()
    {   yield return new WaitForEndOfFrame();
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldRewardPopup(150));
    }

	//인앱프로세싱 끝날때 호출
	private void OnPurchaseSucceed(BecomeInappManager.Product product)
	{
		gainGold(product.product_give_cash);

		switch (product.product_id)
		{
			case "chunghak_dress":
				Singleton<ShopManager>.Instance.BuyItem("600010", null);
				break;
			case "chunghak_gold":
				Singleton<ShopManager>.Instance.BuyItem("600100", null);
				break;
		}

		// Products with a product_give_cash of zero or less get no popup, although gainGold above
		// has already run with that amount.
		if (product.product_give_cash > 0)
		{
			Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldRewardPopup(product.product_give_cash), Singleton<MasterPopUpManager>.Instance.UIroot);
		}

		BecomeOfferwallAds.Instance.SendBuy(product.product_id);

		// The table is built once, keyed by productID. Dictionary.Add throws if the XML holds the
		// same productID twice.
		if (adjustIAPTable == null)
		{
			List<adjustIAP> list = XmlParser.Read<adjustIAP>(adjustPath, false, false);
			if (list != null)
			{
				adjustIAPTable = new Dictionary<string, adjustIAP>();
				for (int i = 0; i < list.Count; i++)
				{
					adjustIAPTable.Add(list[i].productID, list[i]);
				}
			}
		}

		if (adjustIAPTable.ContainsKey(product.product_id))
		{
			AdjustEvent adjustEvent = new AdjustEvent(adjustIAPTable[product.product_id].code);
			// product_cost is reported as revenue with the ISO currency code KRW.
			adjustEvent.setRevenue(product.product_cost, "KRW");
			Adjust.trackEvent(adjustEvent);
		}
	}

    /// <summary>
    /// Listeners receive the new total balance, not the amount that changed.
    /// </summary>
    public static event Action<int> goldUIset;

    /**골드획득*/
    public static void gainGold(int gold, bool isSound = true)
    {
        // Read, add, write: with 100 held, gainGold(150) stores 250 and passes 250 to goldUIset. A
        // negative amount lowers the balance and is not clamped here.
        int readHaveGold = Singleton<DataTable>.Instance.Gold.data;

        readHaveGold += gold;

        Singleton<DataTable>.Instance.Gold.data = readHaveGold;

        commonMethod.CloudSaveAllData();

		if (goldUIset != null)
		{
			goldUIset(readHaveGold);
		}

        if (isSound)
        {
            AudioController.Play("money");
        }
    } 

    /**골드감소*/
    public static void loseGold(int gold, UnityAction callback, bool isSound = true)
    {
        int readHaveGold = Singleton<DataTable>.Instance.Gold.data;

        //필요한 Gold가 현재 보유중 Gold보다 크면  
        if (gold > readHaveGold)
        {
            mLayer layer = Singleton<MasterPopUpManager>.Instance.setOkPopup("엽전이 부족합니다.\n무료 충전소로 이동합니다.", ()=>
            {
                Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldChargePopup(0));
            });
            layer.popSound = "money_low";
            Singleton<MasterPopUpManager>.Instance.openPopUp(layer);
        }
        else
        {
            if (callback != null)
            {
                // The callback runs before the deduction, so during it DataTable still holds the
                // old balance.
                callback();
            }

            readHaveGold -= gold;
            if (readHaveGold < 0) readHaveGold = 0;

            Singleton<DataTable>.Instance.Gold.data = readHaveGold;
            commonMethod.CloudSaveAllData();

            if (goldUIset != null)
            {
                goldUIset(readHaveGold);
            }

            if (isSound)
            {
                AudioController.Play("money");
            }
        }
    }

    /// <summary>
    /// One row of the Adjust table: productID is the lookup key and code is the token given to
    /// AdjustEvent.
    /// </summary>
    public class adjustIAP
	{
		public string productID = string.Empty;
		public string productName = string.Empty;
		public string code = string.Empty;
	}

	/// <summary>
	/// Stays null until the first successful purchase triggers loading.
	/// </summary>
	private Dictionary<string, adjustIAP> adjustIAPTable = null;
}
