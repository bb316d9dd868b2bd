/*
 * Tests the path from app start to the title scene "main": the permission screen, the intro's
 * login popup, and the cloud-login flag in PlayerPrefs, which reads 0 when unset, 1 after a cloud
 * login and 2 after choosing guest. The login tests plant a 500-gold cloud backup while the game
 * holds 10, so whether the backup was loaded, kept or overwritten shows in the game's gold and in
 * the gold read back from the cloud. The last tests cover the title buttons, settings that persist
 * across a restart, and language switching.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start, the login, the title screen, localisation and the animation/UI helpers.
public class StartTests
{
	/// <summary>
	/// Scene stack from bottom to top, such as main, album.
	/// </summary>
	static string[] Scenes() { return BCSceneManager.Instance.SceneNames(); }
	static int Flag() { return PlayerPrefs.GetInt("PlPrf_Data_CloudLogin_Flag", 0); }
	static T Open<T>() where T : mLayer { return Object.FindObjectsOfType<T>().FirstOrDefault(); }

	// A backup of 500 gold in the cloud while the game holds 10.
	static void BackupOf500()
	{
		DataTable.Instance.Gold.data = 500;
		CloudSaveManager.Instance.Save(DataTable.Instance.getAllData());
		// Differs from the backup so that loading it (500) and keeping the game's data (10) can be
		// told apart.
		DataTable.Instance.Gold.data = 10;
	}

	[Fact]
	public void FirstRunAsksPermissionThenLogin_LaterStartsGoStraightToTheTitle()
	{
		TestSetup.FirstRun();
		Assert.Equal(new[] { "permission" }, Scenes());
		GameHost.Click("permissionManager.ScreenTouch");
		GameHost.Wait(2f);
		Assert.Equal(new[] { "intro" }, Scenes());
		Assert.NotNull(Open<LoginPopup>());

		GameHost.Click("LoginPopup.guestLoginBtnClick");
		Assert.Contains("게스트로 시작하시면", GameHost.Screen());
		// In this guest warning, cancelBtn is the answer that goes on as guest, setting flag 2 and
		// opening the title.
		GameHost.Click("ChoicePopup.cancelBtn");
		Assert.Equal(2, Flag());
		Assert.Equal(new[] { "main" }, Scenes());

		// Later starts with flag 2 and then flag 1 skip permission and login. With flag 1 the
		// start also logs in to the cloud.
		GameHost.Start();
		GameHost.Wait(2f);
		Assert.Equal(new[] { "main" }, Scenes());

		PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);
		GameHost.Start();
		GameHost.Wait(2f);
		Assert.Equal(new[] { "main" }, Scenes());
		Assert.True(CloudSaveManager.Instance.IsLogin());
	}

	[Fact]
	public void GoogleLoginLoadsTheCloudSaveOnlyWhenThePlayerSaysYes()
	{
		foreach (string answer in new[] { "okBtn", "cancelBtn" })
		{
			TestSetup.ToLogin();
			BackupOf500();

			GameHost.Click("LoginPopup.loginBtnClick");
			Assert.Contains("위 시간에 저장된 게임 데이터가 있습니다", GameHost.Screen());
			GameHost.Click("ChoicePopup." + answer);
			// Either answer completes a cloud login (flag 1), but only okBtn replaces the game's
			// 10 gold with the backup's 500.
			Assert.Equal(answer == "okBtn" ? 500 : 10, DataTable.Instance.Gold.data);
			Assert.Equal(1, Flag());
			Assert.Equal(new[] { "main" }, Scenes());
		}

		TestSetup.ToLogin();
		// No backup is planted on this pass, and the click is asserted to reach the title with
		// flag 1 without any choice being clicked.
		GameHost.Click("LoginPopup.loginBtnClick");
		Assert.Equal(1, Flag());
		Assert.Equal(new[] { "main" }, Scenes());
	}

	// The gold in the cloud backup.
	static string CloudGold()
	{
		string data = "";
		System.Action<string, string, long> load = (d, desc, ts) => data = d;
		CloudSaveManager.ActionGameLoadSuccess += load;
		CloudSaveManager.Instance.Load();
		CloudSaveManager.ActionGameLoadSuccess -= load;
		// The save is entries joined by "#s3#", each a key and value joined by "#s4#". "Gold#s4#"
		// is eight characters long, so "Gold#s4#500" yields "500". If there is no gold entry, or
		// no load result left data at "", it returns null.
		return data.Split("#s3#").Where(e => e.StartsWith("Gold#s4#")).Select(e => e.Substring(8)).FirstOrDefault();
	}

	// The legacy login scene, where one is built, answers like the login popup.
	[Fact]
	public void LoginSceneStartsAsGuestOrLoadsTheCloudSave()
	{
		TestSetup.FirstRun();
		// Builds the login scene by name and opens it directly, bypassing the normal start.
		loginManager login = global::Scenes.Scene<loginManager>("login");
		global::Scenes.Open(login);
		login.guestLoginBtnClick();
		Assert.Contains("게스트로 시작하기", GameHost.Screen());
		GameHost.Click("OkCancelPopUp.cancelBtn");
		Assert.Equal(2, Flag());
		Assert.Equal(new[] { "main" }, Scenes());

		TestSetup.FirstRun();
		BackupOf500();
		login = global::Scenes.Scene<loginManager>("login");
		global::Scenes.Open(login);
		login.loginBtnClick();
		GameHost.Click("OkCancelPopUp.okBtn");
		Assert.Equal(500, DataTable.Instance.Gold.data);
		Assert.Equal(1, Flag());
		Assert.Equal(new[] { "main" }, Scenes());
	}

	[Fact]
	public void TitleLoginOffersToLoadTheBackup_KeepUploadsTheCurrentData_GuestIsWarned()
	{
		foreach (string choice in new[] { "loadBtn", "continueBtn", "guestBtn" })
		{
			TestSetup.ToTitle();
			BackupOf500();

			GameHost.Click("MainManager.loginBtnClick");
			Assert.Contains("위 시간에 저장된 백업 데이터가 있습니다", GameHost.Screen());
			GameHost.Click(choice);
			// loadBtn takes the backup's 500, while continueBtn and guestBtn keep 10. continueBtn
			// uploads the current data, so the cloud then reads 10. guestBtn leaves the cloud at
			// 500, sets flag 2, keeps the title's login button visible and shows a warning.
			Assert.Equal(choice == "loadBtn" ? 500 : 10, DataTable.Instance.Gold.data);
			Assert.Equal(choice == "guestBtn" ? 2 : 1, Flag());
			Assert.Equal(choice == "guestBtn", Object.FindObjectOfType<MainManager>().loginBtn.activeSelf);
			Assert.Equal(choice == "continueBtn" ? "10" : "500", CloudGold());
			if (choice == "guestBtn") Assert.Contains("WARNING", GameHost.Screen());
		}

		TestSetup.ToTitle();
		// With no planted backup, the login uploads the current gold straight away and hides the
		// login button.
		GameHost.Click("MainManager.loginBtnClick");
		Assert.Equal(1, Flag());
		Assert.False(Object.FindObjectOfType<MainManager>().loginBtn.activeSelf);
		Assert.Equal(DataTable.Instance.Gold.data.ToString(), CloudGold());
	}

	[Fact]
	public void TitleButtons_SoundIsSavedAndApplied_PopupsAndAlbumOpen_SecretInterviewIsAnnounced()
	{
		TestSetup.ToTitle();
		MainManager main = Object.FindObjectOfType<MainManager>();
		GameHost.Click("MainManager.SoundBtnClick");
		// Turning sound off updates the saved setting, the volume and the button sprite together.
		Assert.False(DataTable.Instance.IsSound.data);
		Assert.Equal(0f, AudioController.Instance.Volume);
		Assert.Equal("btn_main_1_off", main.soundBtnImage.overrideSprite.name);

		GameHost.Click("MainManager.CouponBtnClick");
		Assert.NotNull(Open<couponPopup>());
		GameHost.Back();
		GameHost.Click("MainManager.ChargeBtnClick");
		Assert.NotNull(Open<GoldChargePopup>());
		GameHost.Back();

		// Completed ending 2 opens secret interview 1 on the next start. That interview belongs to
		// BoyNames[1], and its opening is announced.
		DataTable.Instance.IsCompleteEnding[2] = true;
		GameHost.Start();
		GameHost.Wait(2f);
		// The muted volume survives the restart, so the sound setting is reapplied at start.
		Assert.Equal(0f, AudioController.Instance.Volume);
		Assert.True(DataTable.Instance.IsOpenSecretInterview[1]);
		Assert.Contains(DataTable.Instance.BoyNames[1] + "의 미공개 인터뷰가 열렸습니다", GameHost.Screen());
		GameHost.Click("OkPopUpManager.OKClick");

		GameHost.Back();
		// The first Back on the title shows the ad library's exit layer while the scene stays
		// main; the second Back is pressed before the album is opened.
		Assert.True(Object.FindObjectOfType<BC21ADLib>().end[0].activeSelf);
		Assert.Equal(new[] { "main" }, Scenes());
		GameHost.Back();

		GameHost.Click("MainManager.AlbumBtnClick");
		Assert.Equal(new[] { "main", "album" }, Scenes());
	}

	[Fact]
	public void TitleLabelsFollowTheChosenLanguage()
	{
		TestSetup.ToTitle();
		Assert.Contains("label: 시작하기", GameHost.Screen());
		// The labels change as soon as the language is set, with no restart.
		TransLanguageManager.Instance.GlobalLanguage = TransLanguage.LanguageType.ENG;
		Assert.Contains("label: Start", GameHost.Screen());
		Assert.Contains("label: Album", GameHost.Screen());
	}
}
