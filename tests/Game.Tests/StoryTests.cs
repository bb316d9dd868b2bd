/*
 * Plays the story from the title: the prologue, the main chapters with their covers and choices,
 * boy select and the endings, his interview, dates, the album and the review popup. MyRoom skips
 * the prologue and can place the save at a chapter and checkpoint. FlowManager.setCurData then
 * reloads them, so the next "goBtn" in My Room follows them. Most steps click a named button and
 * wait, then check the scene stack, the current dialogue line, and DataTable values such as like
 * scores, chapter keys and unlocked illustrations.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The prologue, the main story, boy select and endings, his interview, dates, the album, the review.
public class StoryTests
{
	static DataTable Data { get { return DataTable.Instance; } }
	/// <summary>
	/// Joins the stack bottom to top, such as "main &gt; myroom &gt; cover".
	/// </summary>
	static string Scenes() { return string.Join(" > ", BCSceneManager.Instance.SceneNames()); }
	static void Click(string what, params string[] args) { GameHost.Click(what, args); }
	static T Open<T>() where T : Component { return Object.FindObjectsOfType<T>().FirstOrDefault(); }

	// A new player on the title.
	static void Title()
	{
		TestSetup.ToTitle();
		GameHost.Wait(2);
	}

	// A new player who skipped the prologue, in My Room; with a chapter, the save data sits at its first checkpoint.
	static void MyRoom(string chapter = null, string checkPoint = "0")
	{
		Title();
		Click("MainManager.StartBtnClick");
		// Two Backs and the confirmation skip the prologue. This marks it complete and sets the
		// chapter to normalEp_1, as SkipPaths checks.
		GameHost.Back();
		GameHost.Back();
		Click("OkCancelPopUp.okBtn");
		GameHost.Wait(3);
		if (chapter == null) return;
		Data.MainChapterKey.data = chapter;
		Data.MainCheckPointKey.data = checkPoint;
		// The save values are written after arrival, so this reload is what makes the next story
		// follow them.
		FlowManager.Instance.setCurData();
	}

	static void Next(int lines)
	{
		// Each click advances one dialogue line, and the wait afterwards lets the following scene
		// or popup appear.
		for (int i = 0; i < lines; i++) Click("nextBtn");
		GameHost.Wait(1);
	}

	static void Choose(string button)
	{
		Click(button);
		GameHost.Wait(1);
	}

	/// <summary>
	/// Text of the first dialogue object found. It throws if no dialogue is open.
	/// </summary>
	static string Line() { return Open<DialogueObject>().lineText.text; }

	[Fact]
	public void PrologueAsksTheNamePlaysItsCutsAndStoriesAndArrivesInMyRoom()
	{
		Title();
		Click("MainManager.StartBtnClick");
		Assert.Equal("main > prologue", Scenes());
		Click("okBtn");
		// Empty name fields are refused with a popup before any name is saved.
		Assert.Contains("성, 이름 모두 입력해 주세요!", GameHost.Screen());
		Click("OkPopUpManager.OKClick");
		GameHost.Type("insertNamePopup.lastNameInput", "홍");
		GameHost.Type("insertNamePopup.NameInput", "길순");
		Click("okBtn");
		Click("OkCancelPopUp.okBtn");
		// Only the given name is stored as UserName, and it is the one used in the first story
		// line.
		Assert.Equal("길순", Data.UserName.data);

		GameHost.Wait(4);
		Assert.Equal("main > prologue > story", Scenes());
		Assert.Equal("청학동에 오신 걸 환영합니다, 길순 씨!", Line());
		Next(2);
		// The long wait lets the prologue's cut scenes play through to the next story.
		GameHost.Wait(15);
		Assert.Equal("새로 온 출연자구나? 반가워!", Line());
		Next(3);
		GameHost.Wait(5);
		Assert.Equal("main > myroom", Scenes());
		Assert.True(Data.IsCompletePrologue.data);
		Assert.Equal("normalEp_1", Data.MainChapterKey.data);
	}

	[Fact]
	public void MainStoryPlaysChapterAfterChapterAndQueuesTheMyRoomPopups()
	{
		MyRoom();
		Click("goBtn");
		Assert.Equal("main > myroom > cover", Scenes());
		Click("CoverManager.ScreenTouch");
		Assert.Equal("서당 구경은 처음이지? 내가 안내해 줄게.", Line());
		Choose("choice1");
		// choice1 gives boy 0 five like points before the story continues.
		Assert.Equal(5, Data.BoyLikeScores[0]);
		Assert.Equal("좋아! 따라와.", Line());
		Next(2);
		// Finishing the chapter's first part saves checkpoint 1 and returns to a cover that
		// announces the player's interview.
		Assert.Equal("1", Data.MainCheckPointKey.data);
		Assert.Equal("main > myroom > cover", Scenes());
		Assert.Contains("나의 인터뷰", GameHost.Screen());

		Click("CoverManager.ScreenTouch");
		Next(2);
		Assert.Equal("main > myroom", Scenes());
		// After the second part, the flow returns to My Room at normalEp_3 and the review popup is
		// waiting there.
		Assert.Equal("normalEp_3", Data.MainChapterKey.data);
		Assert.NotNull(Open<reviewPopup>());

		// a cover without its optional caption object; a step queued while the flow's UI ends runs at the next end
		CoverManager.setCover(FlowManager.STORYTYPE.NmEpisode, 3, SceneList.story);
		CoverManager cover = new GameObject("cover").AddComponent<CoverManager>();
		cover.titleText = new GameObject("titleText").AddComponent<UnityEngine.UI.Text>();
		cover.coverImg = new GameObject("coverImg").AddComponent<UnityEngine.UI.Image>();
		GameHost.Wait(0.1f);
		Assert.Equal("서당의 비밀", cover.titleText.text);
		bool next = false;
		// The first EndUI runs this handler, which only appends the inner one. The second EndUI
		// runs the inner one, so next is true only after two ends.
		FlowManager.Instance.OnEndUI = () => FlowManager.Instance.OnEndUI += () => next = true;
		FlowManager.Instance.EndUI();
		FlowManager.Instance.EndUI();
		Assert.True(next);
	}

	[Fact]
	public void BoySelectPlaysThePickedBoysStory_TheEndingOnlyForBoysAtTheirScore()
	{
		MyRoom("specialEp_1");
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		Next(2);
		// This chapter's end leads to boy select rather than back to My Room.
		Assert.Equal("main > myroom > boyselect", Scenes());
		Click("boy3");
		Click("goBtn");
		Assert.Equal("브이! 잘 나왔지?", Line());
		Next(2);
		Assert.Equal("specialEp_2", Data.MainChapterKey.data);

		Data.MainChapterKey.data = "ending";
		FlowManager.Instance.setCurData();
		// Only boy 1 reaches his ending score. Boy 1 maps to ending 2, the "사백" ending.
		Data.BoyLikeScores.addPoint(1, 100);
		Click("goBtn");
		Assert.Equal("main > myroom > boyselect", Scenes());
		BoySelectManager select = Open<BoySelectManager>();
		// Only boys at their ending score can be picked.
		Assert.Equal(new[] { false, true, false, false, false }, select.boyToggles.toggles.Select(t => t.isEnable).ToArray());
		Click("goBtn");
		Assert.Contains("사백과 마지막 촬영을", GameHost.Screen());
		Click("EndingSelectPopup.okBtn");
		Assert.Equal("이제야 말하오. 그대를 연모하오.", Line());
		Next(2);
		Assert.True(Data.IsCompleteEnding[2]);
		Assert.Equal("illust_end_2", Open<illustSharePopup>().IllustName);
		Click("closeBtn");
		GameHost.Wait(1);
		Assert.Equal("main > myroom", Scenes());
		Assert.Equal("prologue", Data.MainChapterKey.data);
		// The finished ending starts a new round: the chapter returns to prologue and boy 1's
		// score is back to 0.
		Assert.Equal(0, Data.BoyLikeScores[1]);
	}

	[Fact]
	public void HisInterviewPlaysTheChosenOneAndMovesTheFlowOn()
	{
		MyRoom("normalEp_3", "1");
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		GameHost.Wait(1);
		Assert.Equal("main > myroom > his_interview", Scenes());
		Click("interview_btns2");
		Assert.Contains("사계의 인터뷰를", GameHost.Screen());
		Click("OkCancelPopUp.okBtn");
		Assert.StartsWith("사계 씨,", Line());
		Next(2);
		Assert.Equal("main > myroom", Scenes());
		// Playing the chosen interview moves the flow on to normalEp_4 and announces the next
		// date.
		Assert.Equal("normalEp_4", Data.MainChapterKey.data);
		Assert.Contains("스승과 마실을 갈 수 있습니다.", GameHost.Screen());
	}

	[Fact]
	public void DatesAddLikeTheFirstTime_SpecialDateNeedsTheCoupleOutfit()
	{
		MyRoom("normalEp_3", "1");
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		// Back on the interview choice asks to skip it, and confirming leads on to the date offer.
		GameHost.Back();
		Click("OkCancelPopUp.okBtn");
		Click("datePopup.goBtnClick");
		GameHost.Wait(1);
		Assert.Equal("main > myroom > date", Scenes());
		// The date shop belongs to boy index 3.
		Assert.Equal(3, Open<DateManager>().dateCShop.BIdx);

		Click("DateManager.DateBtnClick");
		Click("CoverManager.ScreenTouch");
		Choose("choice1");
		Next(1);
		Assert.Contains("호감도가 +10 상승했습니다.", GameHost.Screen());
		// The first date gives 5 for the choice plus a 10 first-date bonus: 0 + 5 + 10 = 15.
		Assert.Equal(15, Data.BoyLikeScores[3]);
		Click("LikeUpPopup.OKClick");
		GameHost.Wait(1);
		Assert.Equal("main > myroom > date", Scenes());

		Click("DateManager.SpDateBtnClick");
		// Without the couple outfit worn, the special date is refused with a message.
		Assert.Contains("짝꿍차림을 맞춰 입어야만", GameHost.Screen());
		Click("OkPopUpManager.OKClick");
		Data.Gold.data = 1000;
		Click("couple_buy");
		Click("ItemBuyPopup.okBtn");
		while (Open<mLayer>() != null) GameHost.Back();
		Click("DateManager.SpDateBtnClick");
		Click("CoverManager.ScreenTouch");
		Next(2);
		// The special date adds 45: 15 + 45 = 60. It also marks the date done and unlocks
		// illust_sp_4, numbered one above the boy index.
		Assert.Equal(60, Data.BoyLikeScores[3]);
		Assert.True(Data.IsCompleteSpDate[3]);
		Click("LikeUpPopup.OKClick");
		Assert.Equal("illust_sp_4", Open<illustSharePopup>().IllustName);
		Assert.True(Data.UnlockIllustList.ContainsItem("illust_sp_4"));
		Click("closeBtn");
		GameHost.Wait(1);
		Assert.Equal("main > myroom > date", Scenes());
	}

	[Fact]
	public void AlbumShowsProfilesAndUnlockedIllustrations_SharesOnce_ReplaysEndingAndSecretInterview()
	{
		Title();
		Data.UnlockIllustList.addItem("illust_nm_1");
		Data.UnlockIllustList.addItem("illust_end_1");
		Data.IsOpenSecretInterview[0] = true;
		Click("MainManager.AlbumBtnClick");
		AlbumManager album = Open<AlbumManager>();
		Assert.Equal("SASA", album.EngName.text);
		// Slots 0 and 2 are unlocked by the two added illustrations; slot 1 stays locked and shows
		// its lock sprite.
		Assert.Equal(new[] { false, true, false }, album.illustLocks.Select(l => l.activeSelf).ToArray());
		Assert.Equal("picture_p16_1_1_lock", album.illustImgs[1].overrideSprite.name);
		Click("boy2");
		Assert.Equal("사백", album.Name.text);
		Click("boy1");

		int gold = Data.Gold.data;
		Click("AlbumManager.IllustClick", "0");
		// The first twitBtn click only shows a popup, and the post and its 30 gold come on the
		// second click after the wait.
		Click("twitBtn");
		Click("OkPopUpManager.OKClick");
		GameHost.Wait(1);
		Click("twitBtn");
		Assert.Equal(gold + 30, Data.Gold.data);
		Assert.True(Data.SharedIllustList.ContainsItem("illust_nm_1"));
		while (Open<mLayer>() != null) GameHost.Back();
		Click("AlbumManager.IllustClick", "0");
		// An illustration that has been shared once hides its share button.
		Assert.False(Open<illustSharePopup>().twitBtn.activeSelf);
		GameHost.Back();

		Click("AlbumManager.IllustClick", "2");
		Click("replayBtn");
		// The unlocked ending illustration replays its ending, and the album is still on the stack
		// when it ends.
		Assert.Equal("끝까지 네 옆은 내 자리야.", Line());
		Next(2);
		Assert.Equal("main > album", Scenes());

		Click("secretBtn");
		Assert.Equal("미공개 인터뷰입니다.", Line());
		Next(2);
		Assert.Equal("main > album", Scenes());

		// opened by name from another controller in a new session: the share posts and gives its reward
		Title();
		// Logs in to Twitter before opening, so the first twitBtn posts at once.
		AndroidTwitterManager.Instance.AuthenticateUser();
		gold = Data.Gold.data;
		// Single throws unless the pool holds exactly one share popup, and that popup is filled
		// and opened directly here.
		illustSharePopup share = MasterPopUpManager.Instance.popupPool.OfType<illustSharePopup>().Single();
		share.setIllustSharePopup("illust_sp_2", "#청학동청년들", 30);
		MasterPopUpManager.Instance.openPopUp(share);
		Click("twitBtn");
		Assert.Equal(gold + 30, Data.Gold.data);
	}

	[Fact]
	public void ReviewPopupAsksOnceAndItsButtonSavesIt()
	{
		MyRoom("normalEp_1", "1");
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		Next(2);
		// The review button saves that the review was done.
		Click("goReviewBtn");
		Assert.True(Data.IsCompleteReview.data);

		Data.MainChapterKey.data = "normalEp_1";
		Data.MainCheckPointKey.data = "1";
		FlowManager.Instance.setCurData();
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		Next(2);
		Assert.Equal("normalEp_3", Data.MainChapterKey.data);
		// Replaying the same chapter after the review no longer queues the popup.
		Assert.Null(Open<reviewPopup>());
	}

	[Fact]
	public void LikePointsOfADateChoiceCountOncePerLine_TheDateBonusOnlyTheFirstTime()
	{
		MyRoom();
		// The same date is played twice with the same choice.
		for (int i = 0; i < 2; i++)
		{
			Click("dateBtn");
			GameHost.Wait(1);
			Click("DateManager.DateBtnClick");
			Click("CoverManager.ScreenTouch");
			Choose("choice1");
			Next(1);
			while (Open<mLayer>() != null) GameHost.Back();
			GameHost.Wait(1);
			GameHost.Back();
		}
		// The choice's 5 and the first-date bonus of 10 count only once, so the score is 15 after
		// both dates rather than 30.
		Assert.Equal(15, Data.BoyLikeScores[0]);
		Assert.Equal("main > myroom", Scenes());
	}

	[Fact]
	public void LeavingACoverDropsWhatWaitedForItsStory()
	{
		MyRoom();
		Data.Gold.data = 1000;
		Click("dateBtn");
		GameHost.Wait(1);
		Click("couple_buy");
		Click("ItemBuyPopup.okBtn");
		while (Open<mLayer>() != null) GameHost.Back();
		Click("DateManager.SpDateBtnClick");
		// The special date's cover is left with Back before its story starts.
		GameHost.Back();
		GameHost.Wait(1);
		Click("DateManager.DateBtnClick");
		Click("CoverManager.ScreenTouch");
		Choose("choice1");
		Next(1);
		Click("LikeUpPopup.OKClick");
		GameHost.Wait(1);
		// The normal date's like popup returns to the date scene, so nothing queued for the
		// abandoned special date runs afterwards.
		Assert.Equal("main > myroom > date", Scenes());
	}

	[Fact]
	public void PaidChoiceGoesThroughGold_PlaysItsStoryAndUnlocksItsIllustration()
	{
		MyRoom("normalEp_3");
		Data.Gold.data = 30;
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		Assert.Contains("+10♥", Open<Choice>().payTipText.text);
		Click("choice2");
		// 30 gold is short of the choice's 50, so it is refused and 400001 stays unbought.
		Click("ItemBuyPopup.okBtn");
		Assert.Contains("엽전이 부족합니다.", GameHost.Screen());
		Assert.False(Data.ItemBuyList.ContainsItem("400001"));
		while (Open<mLayer>() != null) GameHost.Back();

		Data.Gold.data = 100;
		Choose("choice2");
		Click("ItemBuyPopup.okBtn");
		GameHost.Wait(1);
		// At 100 gold the choice costs 50 and gives boy 2 ten like points before its own story
		// plays.
		Assert.Equal(50, Data.Gold.data);
		Assert.Equal(10, Data.BoyLikeScores[2]);
		Assert.Equal("어, 어…? 손이 따뜻하네.", Line());
		Next(2);
		Assert.Equal("illust_nm_3", Open<illustSharePopup>().IllustName);
		Click("closeBtn");
		GameHost.Wait(1);
		Assert.Equal("main > myroom > cover", Scenes());
		// After its illustration, the flow returns to the cover with checkpoint 1 saved.
		Assert.Equal("1", Data.MainCheckPointKey.data);
	}

	[Fact]
	public void AnswerSheetLeavesOnlyTheBestChoiceClickable()
	{
		MyRoom("normalEp_4");
		Data.Gold.data = 100;
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		// Buying the answer sheet leaves only the first choice clickable and hides the sheet
		// button.
		Click("AnswerBtn");
		Click("ItemBuyPopup.okBtn");
		Choice choice = Open<Choice>();
		Assert.Equal(new[] { true, false, false }, choice.ChoiceBtns.Select(b => b.btn.interactable).ToArray());
		Assert.False(choice.AnswerBtn.activeSelf);

		// the sheet is owned: a choice without like points is never the answer
		choice.setChoice(new[] { new Choice.ChoiceMetaData(3, Choice.ChoiceType.NORMAL, "음…", 4, ""), new Choice.ChoiceMetaData(4, Choice.ChoiceType.NORMAL, "네!", 4, "5") });
		Assert.Equal(new[] { false, true, false }, choice.ChoiceBtns.Select(b => b.btn.interactable).ToArray());
	}

	[Fact]
	public void SkipPaths_PrologueAndHisInterviewAskThenMoveTheFlowOn()
	{
		MyRoom();
		Assert.Equal("main > myroom", Scenes());
		Assert.True(Data.IsCompletePrologue.data);
		Assert.Equal("normalEp_1", Data.MainChapterKey.data);

		Data.MainChapterKey.data = "normalEp_3";
		Data.MainCheckPointKey.data = "1";
		FlowManager.Instance.setCurData();
		Click("goBtn");
		Click("CoverManager.ScreenTouch");
		GameHost.Back();
		// Back on the interview choice warns that the interview will be skipped, and confirming
		// moves on to normalEp_4.
		Assert.Contains("<그의 인터뷰>를 보지 않고", GameHost.Screen());
		Click("OkCancelPopUp.okBtn");
		GameHost.Wait(1);
		Assert.Equal("main > myroom", Scenes());
		Assert.Equal("normalEp_4", Data.MainChapterKey.data);
	}

	[Fact]
	public void WithNoBoyAtHisScoreMyRoomOffersTheNormalEnding()
	{
		MyRoom("ending");
		Click("goBtn");
		// With no boy at his ending score, the normal ending is offered. It completes ending 0 and
		// shows illust_end_0.
		Assert.Contains("<노멀엔딩>", GameHost.Screen());
		Click("NormalEndingPopup.okBtn");
		Assert.Equal("마지막 촬영입니다. 모두 수고하셨어요!", Line());
		Next(3);
		Assert.True(Data.IsCompleteEnding[0]);
		Assert.Equal("illust_end_0", Open<illustSharePopup>().IllustName);
	}
}
