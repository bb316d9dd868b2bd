/*
 * Drives the coupon popup through GameHost clicks and typing, and enters My Room through
 * BCSceneManager. It then checks gold in DataTable, owned items, on-screen text and the server's
 * log file. Failure cases come from reusing or misusing codes, from emptying UNITY_HOST_MAP, from
 * replacing or deleting the stored user id, and from marking the network unreachable. Each change
 * is undone in finally or by GameServer.Start before the next case needs the server.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Coupons from the title, My Room's daily attendance and time events, against the server stand-in.
// The stand-in keeps used codes for the whole test run, so each test uses codes of its own.
public class CouponTests
{
	static int Gold { get { return DataTable.Instance.Gold.data; } }

	static void Enter(string code)
	{
		GameHost.Click("MainManager.CouponBtnClick");
		GameHost.Type("couponPopup.input", code);
		GameHost.Click("couponPopup.okBtnClick");
	}

	static void ToMyRoom()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, "main", "myroom");
		GameHost.Wait(3f);
	}

	[Fact]
	public void TitleCouponIsReformattedSentWithTheUserIdAndGivesItsGold()
	{
		TestSetup.ToTitle();
		string user = PlayerPrefs.GetString("BecomeUserID");
		Assert.NotEqual("", user);
		int gold = Gold;

		// A 12-character code without dashes is sent as GOLD-1000-0001, regrouped into fours, as
		// the server file line below shows.
		Enter("GOLD10000001");
		Assert.Equal(gold + 1000, Gold);
		Assert.Contains("goldLabel: +1000냥", GameHost.Screen());
		string server = Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")), "server.txt");
		Assert.Contains("used GOLD-1000-0001 " + user, File.ReadAllText(server));
	}

	[Fact]
	public void FirstMyRoomVisitGivesAttendanceThenTheTimeEventsRewards()
	{
		TestSetup.ToTitle();
		MyroomManager.isPremiumPop = false;
		int gold = Gold;
		ToMyRoom();
		Assert.Contains("reward: +200냥", GameHost.Screen());
		// All 500 gold and the item are already given on arrival, before any popup is clicked
		// through: 200 from attendance and 300 from the event.
		Assert.Equal(gold + 200 + 300, Gold);
		Assert.True(DataTable.Instance.ItemBuyList.ContainsItem("100012"));

		GameHost.Click("GoldRewardPopup.OKClick");
		Assert.Contains("titleText: 설날 이벤트", GameHost.Screen());
		Assert.Contains("goldLabel: +300냥", GameHost.Screen());
		GameHost.Click("okBtn");
		Assert.Contains("itemName: 연분홍 저고리", GameHost.Screen());
	}

	[Fact]
	public void EachFailureShowsItsMessage()
	{
		TestSetup.ToTitle();
		// This first use of GOLD-1000-0002 succeeds. That is why entering it again below gives the
		// already-registered message, and why GOLD-1000-0003 gives the one-per-person message.
		Enter("GOLD-1000-0002");
		GameHost.Click("okBtn");
		var cases = new[] {
			("NOPE-NOPE-NOPE", "쿠폰번호가 잘못 입력되었습니다."),
			("GOLD-1000-0002", "이미 등록된 쿠폰번호입니다."),
			("GOLD-1000-0003", "쿠폰은 1인당 1매 사용 가능합니다"),
			("OPEN-EVNT-2016", "만료된 쿠폰입니다."),
		};
		foreach (var (code, message) in cases)
		{
			Enter(code);
			Assert.Contains(message, GameHost.Screen());
			GameHost.Click("OkPopUpManager.OKClick");
		}

		// An empty UNITY_HOST_MAP maps no host, so WWW requests fail with an unresolved-host
		// error. GameServer.Start in finally runs before the assert, so the later cases reach the
		// server again.
		Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "");	// the coupon server unreachable
		try { Enter("GOLD-1000-0004"); }
		finally { GameServer.Start(); }
		Assert.Contains("서버가 원활하지 않습니다.", GameHost.Screen());
		GameHost.Click("OkPopUpManager.OKClick");

		PlayerPrefs.SetString("BecomeUserID", "stranger");
		// GOLD-1000-0004 can be entered again each time because none of the failed attempts used
		// it up.
		Enter("GOLD-1000-0004");
		Assert.Contains("등록된 유저가 아닙니다.", GameHost.Screen());
		GameHost.Click("OkPopUpManager.OKClick");

		CouponID.Instance.DeleteBecomeUserID();
		Enter("GOLD-1000-0004");
		Assert.Contains("통신이 실패 하였습니다.", GameHost.Screen());
		GameHost.Click("OkPopUpManager.OKClick");

		Application.internetReachability = NetworkReachability.NotReachable;
		try { Enter("GOLD-1000-0004"); }
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
		Assert.Contains("네트워크 환경이 원활하지 않습니다.", GameHost.Screen());
	}

	[Fact]
	public void ASuccessReplyWithoutARewardListGivesNoReward()
	{
		Assert.Empty(new CouponServerData(new JSONObject("{\"result\":\"S\",\"data\":null}")).data);
		Assert.Empty(new CouponServerData(new JSONObject("{\"result\":\"S\"}")).data);
	}

	[Fact]
	public void TheUserIdCallbackComesOnceTheIdIsStored_AlsoAfterAFailedFirstTry()
	{
		TestSetup.ToTitle();
		var seen = new System.Collections.Generic.List<string>();
		CouponID.Instance.DeleteBecomeUserID();
		CouponID.Instance.getUserID(() => seen.Add(CouponID.Instance.UserID));
		GameHost.Wait(1f);

		CouponID.Instance.DeleteBecomeUserID();
		Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "");	// the first try fails, the retry reaches the server
		// The map is empty only during the call itself. GameServer.Start runs as soon as getUserID
		// returns, so the retry during the one-second wait can reach the server.
		try { CouponID.Instance.getUserID(() => seen.Add(CouponID.Instance.UserID)); }
		finally { GameServer.Start(); }
		GameHost.Wait(1f);
		Assert.Equal(2, seen.Count);
		Assert.DoesNotContain("", seen);
	}

	[Fact]
	public void OnlyTwelveCharacterCodesAreReformatted()
	{
		TestSetup.FirstRun();
		var popup = new GameObject("coupon").AddComponent<couponPopup>();
		// Without its dashes AB-CDEFGH1-234 has 12 characters and is regrouped as 4-4-4. ABCD-EFGH
		// has only 8, so it comes back unchanged.
		Assert.Equal("ABCD-EFGH-1234", popup.CodeCheck("AB-CDEFGH1-234"));
		Assert.Equal("ABCD-EFGH", popup.CodeCheck("ABCD-EFGH"));
	}

	[Fact]
	public void PreOrderGivesItsItemOrItsPrice_ItemCodeGivesItsItem()
	{
		TestSetup.ToTitle();
		int gold = Gold;
		Enter("PREO-RDER-0001");
		Assert.True(DataTable.Instance.ItemBuyList.ContainsItem("100024"));
		Assert.Equal(gold + 2000, Gold);
		GameHost.Click("okBtn");

		Enter("ITEM-DDGI-0001");
		Assert.True(DataTable.Instance.ItemBuyList.ContainsItem("100011"));
		Assert.Contains("itemName: 연분홍 댕기", GameHost.Screen());

		TestSetup.ToTitle();
		DataTable.Instance.ItemBuyList.addItem("100024");
		gold = Gold;
		Enter("PREO-RDER-0002");
		// With item 100024 already owned, the pre-order coupon adds 150 gold on top of its 2000
		// instead of giving the item.
		Assert.Equal(gold + 2000 + 150, Gold);
	}

	[Fact]
	public void AttendanceAndEventsComeOncePerServerDay()
	{
		TestSetup.ToTitle();
		ToMyRoom();
		int gold = Gold;
		GameHost.Click("GoldRewardPopup.OKClick");
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
		ToMyRoom();
		Assert.Equal(gold, Gold);
		Assert.DoesNotContain("reward: +200냥", GameHost.Screen());

		// Moving the last attendance time back one day brings attendance again. The gold rises by
		// 200 only, without the event's 300, so events stay claimed.
		DataTable.Instance.DailyGoldTime.data = TimeManager.Instance.Now.AddDays(-1).ToString();
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
		ToMyRoom();
		Assert.Equal(gold + 200, Gold);
	}
}
