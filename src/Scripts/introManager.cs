/*
 * Runs the intro scene. Start initializes the ad libraries and the Twitter manager, and the scene
 * waits for the ad-init event. When that event arrives, it optionally shows the main banner and
 * then, after waitSec, routes by the stored cloud-login flag. With no choice recorded it shows a
 * login popup. A Google user goes to the main scene, logging in first if needed, and a guest goes
 * straight to main. An unknown flag is logged and also goes to main.
 */
using System.Collections;
using UnityEngine;
using BC21Lib;
using UnityEngine.UI;
using System.Collections.Generic;

public class introManager : mScene
{
	public float waitSec = 1f;

	void Start()
	{
		BC21ADLib.Init(BC21ADLib.Domain._7DAY, BC21ADLib.Orientation.portrait, new Vector2(720, 1280), true, true);

		BecomeAdPlugin.Instance.initAd(BecomeAdPlugin.DOMAIN_7DAY);

		SA_Singleton<AndroidTwitterManager>.Instance.Init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

	}
	IEnumerator intro_process(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		int cloudFlag = PlayerPrefs.GetInt("PlPrf_Data_CloudLogin_Flag",0);
		// Flag values are written elsewhere: 1 after a cloud login or load, 2 after choosing
		// guest.
		switch(cloudFlag)
		{
			case 0://not login
				MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setLoginPopup());

				break;
			case 1://google login
				if(CloudSaveManager.Instance.IsLogin())
				{
					// auto login
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
				}
				else
				{
					// OnLogin removes itself when called, so this subscription covers a single
					// login attempt.
					CloudSaveManager.ActionLogin += OnLogin;
					CloudSaveManager.Instance.Login();
				}

				break;
			case 2://withOUT login
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
				break;
			default:
				Debug.LogError("[dev] introManager intro_process cloudFlag error. unknown flag");
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
				break;
		}

	}

	void OnEnable()
	{
		BecomeAdPlugin.InitAdComplete += initAdComplete;
	}

	void OnDisable()
	{
		BecomeAdPlugin.InitAdComplete -= initAdComplete;
	}

	void initAdComplete(bool flag)
	{
		if(flag)BecomeAdPlugin.Instance.showBannerMain(BC21ADLib.IsClosedADFront,BC21ADLib.IsActiveADMid);
		// Runs on success and on failure, so routing does not depend on ads initializing. Only the
		// banner is skipped on failure.
		StartCoroutine(intro_process(waitSec));
	}

	void OnLogin(bool result)
	{
		Debug.Log("OnLogin");
		CloudSaveManager.ActionLogin -= OnLogin;
		if(result)
		{
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
		}
		else
		{
			string mmt = "로그인에 실패 하였습니다.";
			// A failed login still continues to the main scene once the popup is confirmed.
			MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopupCloud(mmt	,
				delegate {
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
				}));
		}
	}
}
