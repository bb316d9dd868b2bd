/*
 * Drives the my-room hub scene. On Start it grants a once-per-day attendance gold reward and
 * checks time events. It then runs queued one-shot work and popups and plays a staged intro
 * animation. Buttons lead to the story flow, the date and album scenes, the like-check layer and
 * the premium package popup. Purchase and time-event callbacks are subscribed only while enabled.
 * A successful purchase refreshes the premium button, and each reward in a time event grants gold
 * or an item and queues a coupon popup. The static fields let other code queue work for the next
 * Start, and each is cleared after use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MyroomManager : mScene {
	/// <summary>
	/// Invoked once at the next Start and then set to null, so assigning it queues a single action
	/// for the scene's arrival.
	/// </summary>
	public static UnityEngine.Events.UnityAction OnStart_singleUse;
	/// <summary>
	/// When true, the next Start queues the like-check popup and resets this flag.
	/// </summary>
	public static bool isLikeCheck = false;
	public LikeCheckPopup likeCheckPop;
	/// <summary>
	/// Starts true, so only the first Start considers the premium offer; Start clears it whether or
	/// not the popup was queued.
	/// </summary>
	public static bool isPremiumPop = true;
	public Text goBtnText;
	
	public MyroomShop shop;
	public Animator shopAnim;
	public Animator rightUIAnim;
	public GameObject likeCheckBtn;

	public GameObject premiumBtn;

	void OnEnable()
	{
		BecomeInappManager.PurchaseSucceedEvent += OnPurchaseSucceed;

		TimeEventManager.Instance.OnHasEvent += OnHasTimeEvent;
	}
	void OnDisable()
	{
		BecomeInappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;

		// The null check keeps teardown from touching a manager instance that no longer exists.
		if( Singleton<TimeEventManager>.Instance != null )
			Singleton<TimeEventManager>.Instance.OnHasEvent -= OnHasTimeEvent;
	}

	// Use this for initialization
	void Start () 
	{
		BaseManager.ActiveBanner(true);
		BC21ADLib.HideADIcon();
		
		if(FlowManager.Instance.getCurStoryType() == FlowManager.STORYTYPE.Ending)
			goBtnText.text = "마지막 촬영가기";
		else 
			goBtnText.text = "촬영가기";

        // Clearing DailyCheckBoxs drops per-day markers such as premium_2. Storing the current
        // time in DailyGoldTime makes AttendRewardCheck return false for the rest of that day.
        if ( AttendRewardCheck() )
        {
			Singleton<DataTable>.Instance.DailyCheckBoxs.delete();
			int gold = 200;
			Singleton<DataTable>.Instance.DailyGoldTime.data = Singleton<TimeManager>.Instance.Now.ToString();
			GoldManager.gainGold( gold , true );
			Singleton<MasterPopUpManager>.Instance.openPopUp( Singleton<MasterPopUpManager>.Instance.setAttendPopup( gold , string.Empty) , null );
        }

        TimeEventManager.Instance.CheckEvent(); // 이벤트 확인

		if( OnStart_singleUse != null )
		{
			OnStart_singleUse();
			OnStart_singleUse = null;
		}

		if( isLikeCheck )
		{
			AddWaitLayer( likeCheckPop );
			isLikeCheck = false;
		}
		if( isPremiumPop )
		{
			// The premium_2 daily marker suppresses the offer. Otherwise the offer is queued only
			// while at least one premium package item is missing from ItemBuyList.
			if( !Singleton<DataTable>.Instance.DailyCheckBoxs.ContainsItem("premium_2") )
			{
				var metaData = Singleton<ShopManager>.Instance.premiumPackageData;
				bool isAllPurchase = true;
				for( int i = 0; i < metaData.Count; i++ )
				{
					if( !Singleton<DataTable>.Instance.ItemBuyList.ContainsItem( metaData[i].item.ID ) )
					{
						isAllPurchase = false;
						break;
					}
				}
				if( !isAllPurchase )
					Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setPremiumPackagePopup(2) , ScenePopupRoot );
			}
			isPremiumPop = false;
		}
		
		// Hides the premium button once every premium package item is owned.
		premiumCheck();
		
		// The intro waits half of the fade duration before its first step.
		StartCoroutine( IntroAni_Process(Singleton<baseObj>.Instance.fadeDuration * 0.5f) );
		
		Singleton<baseObj>.Instance.playMusic("main_bgm");
	}
	
	public void goStoryBtnClick()
	{
		// On the Ending step with no event flow playing, the main flow continues only if at least
		// one boy's like score reaches his ending threshold. Otherwise the normal-ending popup
		// opens and the flow is not started.
		if( (FlowManager.Instance.getCurStoryType() == FlowManager.STORYTYPE.Ending) && ( Singleton<DataTable>.Instance.EventFlow.State != DataTable.mEventFlow.FlowState.play ) )
		{
			bool isClear	= false;
			// Checks exactly five entries. For example, scores 40 and 20 against thresholds 50 and
			// 20 clear on the second boy, and one cleared boy is enough.
			for( int i = 0; i < 5; i++ )
			{
				int likeScore = Singleton<DataTable>.Instance.BoyLikeScores[i];
				int needScore = int.Parse( Singleton<DataTable>.Instance.EndingScore[i] );
				bool isLikeClear = likeScore >= needScore;
				if( isLikeClear )
					isClear = true;
			}
			
			//노말엔딩조건이 못되면 팝업띄우고 끝남
			if( !isClear )
			{
				Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setNormalEndingPopup("<color=#BA3A55><노멀엔딩></color>\n\n오늘은 촬영 마지막 날입니다.\n단 한 사람의 마음은 얻지 못했지만,\n수고한 모두와 마지막을 함께합니다."),null);
			}
			else 
			{
				FlowManager.Instance.StartMainFlow();
			}
		}
		else 
		{
			FlowManager.Instance.StartMainFlow();
		}
		// The button sound plays on every path, including when the normal-ending popup opens.
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}
	
	public void goDateBtnClick()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.date.ToString() );
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}
	
	public void albumBtnClick()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.album.ToString() );
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	public void likeCheckBtnClick()
	{
		AddLayer(likeCheckPop);
	}

	/// <summary>
	/// Uses the same all-owned test as Start: any premium item missing from ItemBuyList keeps the
	/// button visible, and an empty package list hides it.
	/// </summary>
	private void premiumCheck()
	{
		var metaData = Singleton<ShopManager>.Instance.premiumPackageData;
		bool isAllPurchase = true;
		for( int i = 0; i < metaData.Count; i++ )
		{
			if( !Singleton<DataTable>.Instance.ItemBuyList.ContainsItem( metaData[i].item.ID ) )
			{
				isAllPurchase = false;
				break;
			}
		}

		premiumBtn.SetActive( !isAllPurchase );
	}

	public void packageBtnClick()
	{
		Singleton<MasterPopUpManager>.Instance.openPopUp( Singleton<MasterPopUpManager>.Instance.setPremiumPackagePopup(2) , ScenePopupRoot);
	}

	/// <summary>
	/// Returns true only when the time source succeeded and now falls on a later calendar day than
	/// the stored DailyGoldTime. An empty stored value becomes the default date in year 1, so the
	/// first run qualifies.
	/// </summary>
	public bool AttendRewardCheck()
	{
        if (Singleton<TimeManager>.Instance.isSuccess)
		{
	
            string time = Singleton<DataTable>.Instance.DailyGoldTime.data;
			System.DateTime getTime  = ( time != string.Empty ) ? System.DateTime.Parse(time): default (System.DateTime);
            System.DateTime todayTime = Singleton<TimeManager>.Instance.Now;

            if ((todayTime.Year > getTime.Year))
            {
				return true;
            }
            else if (todayTime.Year == getTime.Year)
            {
                // Day of year is compared only within the same year. For example, a stored day 365
                // and now day 1 of the next year passes the year test. A stored date later than
                // now falls through to false.
                if (todayTime.DayOfYear > getTime.DayOfYear)
                    return true;
            }

            return false;
        }
        else
            return false;
    }
	
	/// <summary>
	/// Staged intro with fixed delays: right-side UI animation, then first shop tab selected, then
	/// shop animation, then the like-check button appears.
	/// </summary>
	IEnumerator IntroAni_Process( float startDelay )
	{
		yield return new WaitForSeconds( startDelay );
		
		rightUIAnim.SetTrigger( "play" );
		
		yield return new WaitForSeconds( 0.4f );
		
		shop.categoryGroup.selectToggle( 0 );
		
		yield return new WaitForSeconds( 0.5f );
		
		shopAnim.SetTrigger( "play" );
		
		yield return new WaitForSeconds( 1.0f );
		
		likeCheckBtn.SetActive( true );
	}


	/// <summary>
	/// Only the listed product ID grants a set here, but every purchase re-evaluates the premium
	/// button.
	/// </summary>
	void OnPurchaseSucceed( BecomeInappManager.Product product )
	{
		switch(product.product_id)
		{
			case "chunghak_dress":
			g1SetInventoryPremium.OnBuySet("600010");
			break;
		}

		premiumCheck();
	}
	/// <summary>
	/// Each completion reward in the event is granted separately under the same event name.
	/// </summary>
	void OnHasTimeEvent( DataServerEvent eventData )
	{
		string eventName = eventData.evtName;
		for( int i = 0; i < eventData.compList.Length; i++ )
		{
			TimeEventReward( eventData.compList[i] , eventName);
		}
	}

	/// <summary>
	/// compIdx picks the reward kind. Zero grants compCnt gold, one is logged as an error and
	/// grants nothing, and any other value is a coupon index resolved to an item ID.
	/// </summary>
	void TimeEventReward(DataServerEvent.Reward reward , string eventName)
	{
		int rewardIdx = reward.compIdx;
		if( rewardIdx == 0 )
		{
			int gold = reward.compCnt;
			// 보상 주기
			GoldManager.gainGold(gold, true);			
			// 쿠폰 팝업 띄우기
			Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setCouponRewardPopup(eventName, CouponRewardPopup.RewardType.GoldReward, reward.compDesc, gold.ToString()) , null);

		}
		else if( rewardIdx == 1 )
		{
			Debug.LogError("이건 사전예약 이라구. TimeEventReward reward.compIdx error. reward.compIdx : " + rewardIdx);
		}
		else
		{
			string item = getItemID(rewardIdx);
			if( item != string.Empty )
			{
				ShopManager.ITEMTYPE itemType = Singleton<ShopManager>.Instance.getItemType(item);
				// Premium set and premium gold items are refused with only a log, and no coupon
				// popup follows.
				if( itemType == ShopManager.ITEMTYPE.gHanbokPremium_set || itemType == ShopManager.ITEMTYPE.premium_gold )
				{
					Debug.LogError("이건 프리미엄 인데...? TimeEventReward ITEMTYPE error. ITEMTYPE : " + itemType.ToString());
					return;
				}
				// Owned items are not bought again, yet the coupon popup still shows.
				if( !Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(item) )
					Singleton<ShopManager>.Instance.BuyItem(item, null);
				// 쿠폰 팝업 띄우기
				Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setCouponRewardPopup(eventName, CouponRewardPopup.RewardType.ItemReward, reward.compDesc, item) , null);
			}
			else 
			{
				Debug.LogError("TimeEventReward itemID error. itemID : " + item + " rewardIdx : " +rewardIdx);
			}
		}
	}

	/// <summary>
	/// Reads the coupon index XML on every call and returns the first matching item ID, or an empty
	/// string, which the caller logs as an error.
	/// </summary>
	string getItemID( int couponIdx )
	{
		var fileDatas = XmlParser.Read<couponPopup.CouponIndexMetaData>("xml/data/popup/coupon_idx_data");
		for( int i = 0; i < fileDatas.Count; i++ )
		{
			if( fileDatas[i].couponIdx == couponIdx )
			{
				return fileDatas[i].itemID;
			}
		}

		return string.Empty;
	}
}
