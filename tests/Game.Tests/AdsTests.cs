/*
 * Runs the title and My Room flows through GameHost and checks what the player sees: on-screen
 * text from GameHost.Screen, active ad objects, texture widths, scene stacks and log lines. The
 * bundle tests turn on GAME_RESOURCE_FROM_BUNDLE through ToTitle and clear it again in finally,
 * since environment variables are process-wide and would carry into later tests. Files in
 * Application.temporaryCachePath show whether a bundle or an ad image was saved.
 * Application.internetReachability is switched mid-flow, because WWW fails any request while it
 * reads NotReachable.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Resources from the asset bundles and the publisher's house ads (BC21ADLib).
public class AdsTests
{
	static string[] Scenes() { return BCSceneManager.Instance.SceneNames(); }
	static BC21ADLib Ads() { return UnityEngine.Object.FindObjectOfType<BC21ADLib>(); }
	static string Cache(string file) { return Path.Combine(Application.temporaryCachePath, file); }

	// A new player on the title; with bundles, none is in the cache yet.
	static void ToTitle(bool fromBundles = false)
	{
		// Passing null removes the variable, so a test that asks for no bundles gets none even
		// after a test that set it.
		Environment.SetEnvironmentVariable("GAME_RESOURCE_FROM_BUNDLE", fromBundles ? "1" : null);
		if (Directory.Exists(Cache("bundle"))) Directory.Delete(Cache("bundle"), true);
		TestSetup.ToTitle();
	}

	static void Restart()
	{
		// Tests that call this rely on save values and cached files carrying into the next launch:
		// the chapter key set before it decides the scene, and an icon written before it is shown.
		GameHost.Start();
		GameHost.Wait(2f);
	}

	[Fact]
	public void StartDownloadsTheBundlesFirst_LaterStartsLoadThemFromTheCache_CoversAndCharactersComeFromThem()
	{
		try
		{
			ToTitle(true);
			GameHost.Click("startBtn");
			Assert.Contains("진행에 필요한 리소스를 받습니다", GameHost.Screen());
			GameHost.Click("OkPopUpManager.OKClick");
			Assert.Equal(new[] { "main", "resource" }, Scenes());
			Assert.Contains("ProgressText: 적용중...", GameHost.Screen());
			Assert.Contains("Name: 사사", GameHost.Screen());
			Assert.Contains("번들 로드 : share (4 / 4)", Debug.lines);
			GameHost.Wait(2f);
			Assert.Equal(new[] { "main", "prologue" }, Scenes());
			Assert.True(File.Exists(Cache("bundle/bg_1")));

			// A save inside the first chapter makes the next start go to My Room rather than the
			// prologue, as the scene check after Restart shows.
			DataTable.Instance.MainChapterKey.data = "normalEp_1";
			DataTable.Instance.MainCheckPointKey.data = "0";
			Restart();
			GameHost.Click("startBtn");
			// The popup shows a load count out of 4 instead of the download prompt, so this start
			// reads the four bundles from the cache filled above.
			Assert.Matches(@"로드 중 \(\d / 4\)", MasterPopUpManager.Instance.popupPool.OfType<ResourcePopup>().Single().progressText.text);
			Assert.Equal(new[] { "main", "myroom" }, Scenes());
			Image hair = UnityEngine.Object.FindObjectOfType<g1Character>().parts.First(p => p.name == "hair");
			Assert.Equal(("g1_hair_0", 4), (hair.overrideSprite.name, hair.overrideSprite.texture.width));
			GameHost.Click("goBtn");
			Sprite cover = UnityEngine.Object.FindObjectOfType<CoverManager>().coverImg.overrideSprite;
			Assert.Equal(("bg_cover_1", 4), (cover.name, cover.texture.width));
		}
		finally { Environment.SetEnvironmentVariable("GAME_RESOURCE_FROM_BUNDLE", null); }
	}

	[Fact]
	public void TitleShowsTheFrontAdUntilItsTimerThenTheAlert_IconsFromTheServer_BackOpensTheExitPopup()
	{
		ToTitle();
		BC21ADLib ads = Ads();
		Assert.True(ads.front.activeSelf);
		Assert.Equal(8, ads.front.GetComponentInChildren<RawImage>().texture.width);
		Assert.Equal(new[] { "칠일의 연애", "아이돌 프로듀서", "궁중 요리사" }, ads.iconParent.GetComponentsInChildren<Text>().Where(t => t.name == "name").Select(t => t.text));
		Assert.True(File.Exists(Cache("front_f001.png")));

		GameHost.Click("frontClose");
		// The close click does not hide the front ad at once. It stays up for about half a second,
		// and the alert follows about 1.5 seconds after that.
		Assert.True(ads.front.activeSelf);
		GameHost.Wait(0.5f);
		Assert.False(ads.front.activeSelf);
		GameHost.Wait(1.5f);
		Assert.Contains("alertContent: 일주일 안에 그의 마음을 얻어라! / 지금 무료로 시작하세요.", GameHost.Screen());
		GameHost.Click("alertOk");
		Assert.Equal("https://play.example/apps/sevenlove", Application.openedURLs.Last());

		GameHost.Back();
		Assert.True(ads.end[0].activeSelf);
		GameHost.Back();
		Assert.False(ads.end[0].activeSelf);

		// the chapter before normalEp_5 ends (EndChapter moves the save on, then checks): the mid ad waits for My Room
		FlowManager flow = FlowManager.Instance;
		DataTable.Instance.MainChapterKey.data = "normalEp_5";
		DataTable.Instance.MainCheckPointKey.data = "0";
		flow.MidAdCheck();
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "myroom");
		GameHost.Wait(2f);
		Assert.True(ads.mid.activeSelf);
		Assert.Equal(8, ads.mid.GetComponentInChildren<RawImage>().texture.width);
		GameHost.Click("midClose");
		GameHost.Wait(0.5f);
		Assert.False(ads.mid.activeSelf);
		Assert.Contains("[PelraRa] banner in game", Debug.lines);
	}

	[Fact]
	public void BundleListAndDownloadFailuresShowTheirMessages()
	{
		try
		{
			ToTitle(true);
			Application.version = "0.9.0";
			GameHost.Click("startBtn");
			Assert.Contains("최신 업데이트를 확인해 주세요", GameHost.Screen());
			GameHost.Click("OkPopUpManager.OKClick");
			Application.version = "1.0.0";

			// With the network off, WWW fails before sending and sets its error to "Cannot connect
			// to destination host", which is why the shown message ends with Cannot connect.
			Application.internetReachability = NetworkReachability.NotReachable;
			GameHost.Click("startBtn");
			Assert.Contains("오류가 발생했습니다. / 잠시 후 다시 시도해 주세요. / Cannot connect", GameHost.Screen());
			GameHost.Click("OkPopUpManager.OKClick");

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// Start succeeds with the network on. Cutting it before the OK makes only the bundle
			// download fail, and the failure shows while the resource scene is open.
			GameHost.Click("startBtn");
			Application.internetReachability = NetworkReachability.NotReachable;
			GameHost.Click("OkPopUpManager.OKClick");
			Assert.Equal(new[] { "main", "resource" }, Scenes());
			Assert.Contains("리소스를 다운로드 할 수 없습니다.", GameHost.Screen());
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			GameHost.Click("OkPopUpManager.OKClick");
			Assert.Equal(new[] { "main" }, Scenes());
		}
		finally
		{
			Application.version = "1.0.0";
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Environment.SetEnvironmentVariable("GAME_RESOURCE_FROM_BUNDLE", null);
		}
	}

	[Fact]
	public void WithoutTheAdListOrAnAdImageNothingThrows()
	{
		GameHost.Log();
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			ToTitle();
			Assert.DoesNotContain("Exception", GameHost.Log());

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			ToTitle();
			File.Delete(Cache("mid_m001.png"));
			// Deleting the cached image forces a download, so the file check below shows that a
			// failed image request leaves no file behind.
			BC21ADLib.ReqADMid();
			Application.internetReachability = NetworkReachability.NotReachable;	// the list came, its image cannot
			GameHost.Wait(0.5f);
			Assert.DoesNotContain("Exception", GameHost.Log());
			Assert.False(File.Exists(Cache("mid_m001.png")));
		}
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	[Fact]
	public void AdImagesComeFromTheCacheOnceSaved_FrontAdsTakeTheirCodesInTurn()
	{
		ToTitle();
		// A 3-pixel cached icon, set against the 8-pixel one the server sends (as the second icon
		// shows), tells whether an image came from the cache.
		File.WriteAllBytes(Cache("icon_i001.png"), new Texture2D(3, 3).EncodeToPNG());
		Restart();
		Assert.Equal(3, Ads().iconParent.GetChild(0).GetComponentInChildren<RawImage>().texture.width);
		Assert.Equal(8, Ads().iconParent.GetChild(1).GetComponentInChildren<RawImage>().texture.width);
		// After the first restart the stored front value ends in F001_F002, and after the next
		// restart it is F001 alone, which is how the test follows the codes' turn.
		Assert.EndsWith("F001_F002", PlayerPrefs.GetString("front"));
		Restart();
		Assert.Equal("F001", PlayerPrefs.GetString("front"));
	}
}
