/*
 * Drives the My Room shop through GameHost clicks on named buttons and checks the result in
 * DataTable: gold, the bought-item list, each character's row of the equip table, and the screen
 * text and open popup layers. Every test starts from the title through TestSetup. EnterMyRoom
 * pushes My Room onto the scene stack, waits for its arrival layers and closes them. ToMyRoom then
 * sets the gold, so a test's starting gold overwrites whatever arrival did. In every Hanbok row,
 * slot 0 holds the couple look and slots 1 to 5 hold the single parts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The closet, the couple shop, purchases, free gold, the like check and the outfits, from My Room reached from the title as a guest, then the rules they rest on.
public class ShopTests
{
	static DataTable Data { get { return DataTable.Instance; } }
	/// <summary>
	/// Row of the equip table for character ch. Index 0 is the girl and 2 is the boy behind the
	/// "boy2" tab. Slot 0 holds a couple set id or "", and slots 1 to 5 hold part ids.
	/// </summary>
	static string[] Hanbok(int ch) { return Data.EquipTableHanbok[ch]; }
	/// <summary>
	/// Returns null when no instance exists, so tests use it both to read an open popup and to
	/// assert that one is closed.
	/// </summary>
	static T Layer<T>() where T : Component { return Object.FindObjectsOfType<T>().FirstOrDefault(); }
	/// <summary>
	/// GameObject.Find returns only active objects, so this is true only while a button of that
	/// name is visible.
	/// </summary>
	static bool Shown(string button) { return GameObject.Find(button) != null; }

	// My Room with its arrival popups (attendance, time events) closed and the given gold.
	static void ToMyRoom(int gold)
	{
		TestSetup.ToTitle();
		EnterMyRoom();
		Data.Gold.data = gold;
	}

	static void EnterMyRoom()
	{
		// Reset before the scene is inserted, because a value set afterwards would come too late
		// for anything My Room reads while it opens.
		MyroomManager.isPremiumPop = false;
		// Pushes myroom on top of main, giving the stack main > myroom that later assertions
		// extend, such as main, myroom, date.
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, "main", "myroom");
		// The wait lets the arrival popups open first, so CloseAll can catch them; closing earlier
		// would leave popups that open late on screen.
		GameHost.Wait(4f);
		CloseAll();
	}

	static void CloseAll() { BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().CloseAllLayers(); }

	/// <summary>
	/// Confirms without checking the outcome, so the too-little-gold test uses it as well.
	/// </summary>
	static void Buy(string button)
	{
		GameHost.Click(button);
		GameHost.Click("ItemBuyPopup.okBtn");
	}

	/// <summary>
	/// Two taps on "touch" dismiss the charisma-up popup that follows the share popup after a
	/// first-time look.
	/// </summary>
	static void CloseCharismaUp()
	{
		GameHost.Click("touch");
		GameHost.Click("touch");
	}

	[Fact]
	public void ClosetBuysAPartAndASetForGoldWearsThemAndShowsCharismaAndShare()
	{
		// Starts with 1000 gold. The hair costs 100 (1000 → 900), and the set costs 600 of its
		// listed 750 (900 → 300).
		ToMyRoom(1000);
		int charisma = ShopManager.Instance.nowCharisma;
		GameHost.Click("set1_hair_buy");
		Assert.Equal("100", Layer<ItemBuyPopup>().item.PriceLabel.text);
		GameHost.Click("ItemBuyPopup.okBtn");
		Assert.Equal(900, Data.Gold.data);
		Assert.True(Data.ItemBuyList.ContainsItem("100011"));
		// The bought hair lands in slot 1 of the girl's row and is worn at once, which the screen
		// line below confirms.
		Assert.Equal("100011", Hanbok(0)[1]);
		Assert.Contains("ch0 wears hair=g1_hair_1, top=g1_top_0", GameHost.Screen());
		Assert.True(Shown("set1_hair_unequip"));
		// A look worn for the first time opens the share popup with a 50-gold reward; the set
		// below offers 100.
		Assert.Equal("+50", Layer<lookchangesharepopup>().twitGoldLabel.text);
		GameHost.Click("lookchangesharepopup.EndLayer");
		Assert.Equal("매력도가 20 상승했습니다.", Layer<CharismaUpPopup>().messageLabel.text);
		CloseCharismaUp();
		Assert.Equal(charisma + 20, ShopManager.Instance.nowCharisma);
		// The label is the rounded charisma divided by 4.8. For example, if charisma were 100, the
		// +20 gives 120, and 120 / 4.8 = 25, shown as "매력도 25%".
		Assert.Equal("매력도 " + Mathf.Round((charisma + 20) / 4.8f) + "%", Layer<Charisma>().percent.text);

		GameHost.Click("set2_buy");
		Assert.Equal("600", Layer<ItemBuyPopup>().setItem.PriceLabel.text);
		Assert.Equal("750", Layer<ItemBuyPopup>().setItem.OrigPrice.text);
		GameHost.Click("ItemBuyPopup.okBtn");
		Assert.Equal(300, Data.Gold.data);
		// A set empties the couple slot and fills all five part slots with its own ids, 100021 to
		// 100025.
		Assert.Equal(new[] { "", "100021", "100022", "100023", "100024", "100025" }, Hanbok(0));
		Assert.Equal("+100", Layer<lookchangesharepopup>().twitGoldLabel.text);
		GameHost.Click("lookchangesharepopup.EndLayer");
		Assert.Equal("매력도가 150 상승했습니다.", Layer<CharismaUpPopup>().messageLabel.text);
		CloseCharismaUp();

		// Re-equipping an owned part puts it back in slot 1 and opens no share popup a second
		// time.
		GameHost.Click("set1_hair_equip");	// worn again: the share popup came only the first time
		Assert.Null(Layer<lookchangesharepopup>());
		Assert.Equal("100011", Hanbok(0)[1]);
	}

	[Fact]
	public void CoupleLookDressesTheGirlAndTheBoyRaisesHisLikeAndOffersTheSpecialDate()
	{
		// The couple set costs 300, so 500 leaves 200.
		ToMyRoom(500);
		GameHost.Click("coupleTab");
		GameHost.Click("boy2");
		Assert.Contains("couple: 사백 커플 한복", GameHost.Screen());
		// Selecting the "boy2" tab previews the couple set on character 2 before anything is
		// bought.
		Assert.Contains("ch2 wears set=b2_set_c", GameHost.Screen());
		Buy("couple_buy");
		Assert.Equal(200, Data.Gold.data);
		Assert.Equal("200002", Hanbok(0)[0]);
		// One purchase writes the same couple id into slot 0 of both the girl's row and character
		// 2's row.
		Assert.Equal("200002", Hanbok(2)[0]);
		Assert.Contains("ment: 같은 옷을 입으니 왠지 쑥스럽구먼.", GameHost.Screen());
		GameHost.Click("lookchangesharepopup.EndLayer");
		Assert.Contains("호감도가 +10 상승했습니다.", GameHost.Screen());
		// Score index 1 belongs to the boy behind the "boy2" tab, while his equip row is index 2.
		Assert.Equal(10, Data.BoyLikeScores[1]);
		GameHost.Click("LikeUpPopup.OKClick");
		Assert.Contains("특별하게 마실가기 장소가 열렸습니다.", GameHost.Screen());
		GameHost.Click("OkCancelPopUp.okBtn");
		// Confirming the special-date offer pushes the date scene on top of My Room.
		Assert.Equal(new[] { "main", "myroom", "date" }, BCSceneManager.Instance.SceneNames());

		GameHost.Back();
		GameHost.Click("coupleTab");
		GameHost.Click("boy2");
		GameHost.Click("couple_unequip");
		Assert.Equal("", Hanbok(0)[0]);
		// Taking the couple look off empties the girl's slot 0 and gives the boy his own 500002
		// back.
		Assert.Equal("500002", Hanbok(2)[0]);
		Assert.True(Shown("couple_equip"));
	}

	[Fact]
	public void PurchasesAnswerUnpaidUntilTheStoreSucceedsThenGrantOnceAndWearThePremiumSet()
	{
		// With no gold and no store success, both the package and the gold pack must leave data
		// untouched.
		ToMyRoom(0);
		GameHost.Click("premiumBtn");
		GameHost.Click("package1_buy");
		GameHost.Click("GoldBar.chargeBtnClick");
		GameHost.Click("goldTab");
		GameHost.Click("IAPGoldBtn0");
		// Both purchases are only logged as unpaid; nothing is granted until a success callback
		// arrives.
		Assert.Contains(Debug.lines, l => l.Contains("chunghak_dress: the billing stand-in answers unpaid"));
		Assert.Contains(Debug.lines, l => l.Contains("chunghak_3000: the billing stand-in answers unpaid"));
		Assert.False(Data.ItemBuyList.ContainsItem("600010"));
		Assert.Equal(0, Data.Gold.data);
		GameHost.Click("GoldChargePopup.EndLayer");

		// Simulates the store's success callback for the package. The short wait lets the grant
		// run before the checks.
		BecomeInappManager.TestPurchaseSucceed(new BecomeInappManager.Product { product_id = "chunghak_dress" });
		GameHost.Wait(0.1f);
		Assert.True(Data.ItemBuyList.ContainsItem("600010") && Data.ItemBuyList.ContainsItem("600015"));
		// 600010 is recorded as bought but is not worn; its parts 600011 to 600015 fill slots 1 to
		// 5, and slot 0 is emptied.
		Assert.Equal(new[] { "", "600011", "600012", "600013", "600014", "600015" }, Hanbok(0));
		Assert.True(Shown("package1_sold"));
		Assert.True(Shown("premium_unequip"));
		// Single, rather than Contains, proves the retention log fires once per grant.
		Assert.Single(Debug.lines, l => l.Contains("retention 궁중 예복 패키지"));

		// The gold pack adds product_give_cash as gold (0 → 1000) and also records 600100 as
		// bought.
		BecomeInappManager.TestPurchaseSucceed(new BecomeInappManager.Product { product_id = "chunghak_gold", product_give_cash = 1000 });
		GameHost.Wait(0.1f);
		Assert.Equal(1000, Data.Gold.data);
		Assert.True(Data.ItemBuyList.ContainsItem("600100"));
		Assert.Contains("reward: +1000냥", GameHost.Screen());
		Assert.Null(Layer<premiumPopUp>());	// all sold: it closes itself
		// With every premium product owned, both the popup and its My Room button disappear.
		Assert.False(Shown("premiumBtn"));
	}

	[Fact]
	public void VideoOfferwallAndSnsEventsGiveTheirGold()
	{
		ToMyRoom(0);
		GameHost.Click("GoldBar.chargeBtnClick");
		GameHost.Click("videoBtn");
		// One video gives 150 gold and advances the daily counter to 1 of 5.
		Assert.Equal(150, Data.Gold.data);
		Assert.Contains("reward: +150냥", GameHost.Screen());
		Assert.Contains("videoBtn: 광고보고 엽전 충전 (1/5)", GameHost.Screen());
		GameHost.Click("GoldRewardPopup.OKClick");

		// Offerwall points arrive as gold one for one: 150 + 300 = 450.
		BecomeOfferwallAds.EarnPoints(300);
		GameHost.Wait(0.1f);
		Assert.Equal(450, Data.Gold.data);
		Assert.Contains("reward: +300냥", GameHost.Screen());
		GameHost.Click("GoldRewardPopup.OKClick");

		GameHost.Click("snsTab");
		GameHost.Click("SNSShareBtn2");
		// Pausing and resuming the app stands for leaving to post and coming back. The reward is
		// paid on resume, 450 + 150 = 600.
		GameHost.Pause(true);
		GameHost.Pause(false);
		Assert.Equal(600, Data.Gold.data);
		Assert.True(Data.IsCompleteSNSEvent[2]);
		GameHost.Click("GoldRewardPopup.OKClick");
		GameHost.Click("GoldChargePopup.EndLayer");
		GameHost.Click("GoldBar.chargeBtnClick");
		GameHost.Click("snsTab");
		// After reopening, a completed SNS event shows its complete button instead of the share
		// button.
		Assert.False(Shown("SNSShareBtn2"));
		Assert.True(Shown("completeBtn2"));
	}

	[Fact]
	public void LikeCheckShowsEachBoysScoreAgainstHisEndingScore()
	{
		ToMyRoom(0);
		// Both boys end up at half or more of an ending score of 50. Boy 0 has 50 of 50, shown as
		// 100% and complete. Boy 1 has 25 of 50, shown as 50% with the bar at 0.5 and "not
		// enough".
		Data.BoyLikeScores.addPoint(0, 50);
		Data.BoyLikeScores.addPoint(1, 25);
		GameHost.Click("likeCheckBtn");
		GameHost.Wait(2f);
		// FindObjectsOfType gives no fixed order, so the rows are sorted by boy index before they
		// are read by position.
		likeCheckItem[] rows = Object.FindObjectsOfType<likeCheckItem>().OrderBy(r => r.bIdx).ToArray();
		Assert.Equal("사사", rows[0].bName.text);
		Assert.True(rows[0].Complete.activeSelf && !rows[0].NotEnough.activeSelf);
		Assert.Equal("100%", rows[0].Percent.text);
		Assert.True(rows[1].NotEnough.activeSelf);
		Assert.Equal("50%", rows[1].Percent.text);
		Assert.Equal(0.5f, rows[1].ProgAni.bar.fillAmount);
		Assert.Equal("0%", rows[4].Percent.text);
		GameHost.Click("LikeCheckPopup.cancelBtn");
		// Cancelling the like check leaves the gold charge popup open.
		Assert.NotNull(Layer<GoldChargePopup>());
	}

	[Fact]
	public void CharactersWearWhatTheEquipTablesHold()
	{
		TestSetup.ToTitle();
		// Written before My Room opens, so the room dresses the characters from these values: slot
		// 1 = 100021 gives the set-2 hair, and 200001 in character 1's slot 0 gives his couple
		// set.
		Data.EquipTableHanbok[0, 1] = "100021";
		Data.EquipTableHanbok[1, 0] = "200001";
		EnterMyRoom();
		Assert.Contains("ch0 wears hair=g1_hair_2, top=g1_top_0, bottom=g1_bottom_0, acc=g1_acc_0", GameHost.Screen());
		GameHost.Click("coupleTab");
		GameHost.Click("boy3");
		// The "boy3" tab previews the couple look on both the girl and character 3, replacing her
		// parts on screen.
		Assert.Contains("ch0 wears hair=g1_hair_c3, set=g1_set_c3, face=g1_face_0_1", GameHost.Screen());
		Assert.Contains("ch3 wears set=b3_set_c", GameHost.Screen());
		GameHost.Click("boy1");
		Assert.Contains("ch1 wears set=b1_set_c", GameHost.Screen());
		// Unequipping the couple id returns character 1 to his default set.
		ShopManager.Instance.UnEquipItem("200001");
		Assert.Contains("ch1 wears set=b1_set_0", GameHost.Screen());
	}

	[Fact]
	public void TooLittleGoldLeadsToTheChargePopupAndGrantsNothing()
	{
		// 50 gold is short of the hair's price of 100, so the buy must stop before granting.
		ToMyRoom(50);
		Buy("set1_hair_buy");
		Assert.Contains("엽전이 부족합니다. / 무료 충전소로 이동합니다.", GameHost.Screen());
		Assert.Contains("♪ money_low", Debug.lines);
		// Confirming the shortage message opens the free charge popup, with gold and the bought
		// list unchanged.
		GameHost.Click("OkPopUpManager.OKClick");
		Assert.NotNull(Layer<GoldChargePopup>());
		Assert.Equal(50, Data.Gold.data);
		Assert.False(Data.ItemBuyList.ContainsItem("100011"));
	}

	[Fact]
	public void PartsOfAWornSetComeOffAndOnAndAPartTakesTheCoupleLookOff()
	{
		// Gold is enough for the set at 600 plus the couple look at 300: 900 − 600 − 300 = 0.
		ToMyRoom(900);
		Buy("set2_buy");
		GameHost.Click("lookchangesharepopup.EndLayer");
		CloseCharismaUp();
		Assert.True(Shown("set2_unequip"));
		GameHost.Click("set2_hair_unequip");
		// Taking off one part of a worn set puts that slot's default back and leaves the other set
		// parts on. Both the part equip and the whole-set equip buttons come back.
		Assert.Equal("100001", Hanbok(0)[1]);
		Assert.True(Shown("set2_hair_equip") && Shown("set2_equip"));
		GameHost.Click("set2_equip");
		Assert.Equal("100021", Hanbok(0)[1]);
		GameHost.Click("set2_unequip");
		// Unequipping the whole set restores all five defaults, 100001 to 100005.
		Assert.Equal(new[] { "", "100001", "100002", "100003", "100004", "100005" }, Hanbok(0));

		GameHost.Click("coupleTab");
		GameHost.Click("boy2");
		Buy("couple_buy");
		// Buying a couple look clears all part slots while slot 0 holds the couple id.
		Assert.Equal(new[] { "200002", "", "", "", "", "" }, Hanbok(0));
		CloseAll();
		GameHost.Click("closetTab");
		GameHost.Click("set2_top_equip");
		// Equipping a single part takes the couple look off both characters: defaults return, slot
		// 2 holds the chosen top, and the boy gets 500002 back.
		Assert.Equal(new[] { "", "100001", "100022", "100003", "100004", "100005" }, Hanbok(0));
		Assert.Equal("500002", Hanbok(2)[0]);
	}

	[Fact]
	public void VideoAdsStopAtFiveADayANewServerDayResetsTheCountAndNoVideoSaysSo()
	{
		ToMyRoom(0);
		// The day's five videos are used, and the last one is dated a day back, so only a working
		// server time can start a new day.
		Data.VideoCount.data = 5;
		Data.VideoTime.data = TimeManager.Instance.Now.AddDays(-1).ToString();
		// Without server time the day cannot be confirmed, so the count stays at 5/5 and the video
		// is refused.
		TimeManager.Instance.isSuccess = false;
		GameHost.Click("GoldBar.chargeBtnClick");
		Assert.Contains("(5/5)", GameHost.Screen());	// no server time: the count is kept
		GameHost.Click("videoBtn");
		Assert.Contains("오늘의 참여 가능 횟수가 끝났습니다.", GameHost.Screen());
		Assert.Equal(0, Data.Gold.data);
		// The wait lets the refusal popup finish opening before its OK is clicked.
		GameHost.Wait(0.5f);
		GameHost.Click("OkPopUpManager.OKClick");
		GameHost.Click("GoldChargePopup.EndLayer");

		TimeManager.Instance.isSuccess = true;
		GameHost.Click("GoldBar.chargeBtnClick");
		// With server time working, the day-old timestamp resets the count to 0/5.
		Assert.Contains("(0/5)", GameHost.Screen());
		BecomeVideoAds.videoAvailable = false;
		try
		{
			GameHost.Click("videoBtn");
			Assert.NotNull(Layer<NomoreVideoPopup>());
			Assert.Equal(0, Data.Gold.data);
		}
		finally { BecomeVideoAds.videoAvailable = true; }
	}

	[Fact]
	public void TheCloudSaveAfterABuyHoldsTheItemWithTheGoldLeft()
	{
		TestSetup.ToTitle();
		// Flag 1 is the logged-in state (2 is guest, as StartTests shows), so the cloud login
		// below takes effect.
		PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);
		CloudSaveManager.Instance.Login();
		EnterMyRoom();
		Data.Gold.data = 1000;
		Buy("set1_hair_buy");
		string saved = null;
		System.Action<string, string, long> loaded = (data, desc, time) => saved = data;
		// The load result comes only through this static event. It is read right after Load, which
		// assumes the handler has already run, and then it is detached so the handler does not
		// outlive the test.
		CloudSaveManager.ActionGameLoadSuccess += loaded;
		CloudSaveManager.Instance.Load();
		CloudSaveManager.ActionGameLoadSuccess -= loaded;
		// Replacing the in-memory data with the loaded save proves the save was written after the
		// buy: the item is held and 1000 − 100 = 900.
		Data.setAllData(saved);
		Assert.True(Data.ItemBuyList.ContainsItem("100011"));
		Assert.Equal(900, Data.Gold.data);
	}

	[Fact]
	public void AClosetBuyDoesNotKeepThePaidChoiceQuestion()
	{
		ToMyRoom(1000);
		// Opens the buy popup for a paid story choice, 400001, the id the story tests buy, which
		// fills in the choice question and its paid part.
		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setItemBuyPopup("400001"));
		Assert.Equal("이 선택지를 구매하시겠습니까?", Layer<ItemBuyPopup>().message.text);
		GameHost.Click("ItemBuyPopup.cancelBtn");
		GameHost.Click("set1_hair_buy");
		// A later closet buy must clear the question text and hide the paid-choice part that the
		// earlier popup left behind.
		Assert.Equal("", Layer<ItemBuyPopup>().message.text);
		Assert.False(Layer<ItemBuyPopup>().payChoice.activeSelf);
	}
}
