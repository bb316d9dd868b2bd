/*
 * Drives the main menu: start, album, sound, coupon, gold charge and cloud login. Start and album
 * can be gated by needResBtnClick when resources come from bundles. That method blocks input,
 * stores the action and runs it once AdvancedBundleManager reports completion through
 * CompleteLoad. If bundle loading or initialization fails, the failure handlers turn input back on
 * and show an error popup. Cloud login chains CloudSaveManager events: login, then a load whose
 * success, failure or empty result each unsubscribes all three handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BC21Lib;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using System;
public class MainManager : mScene
{
	public ImagePool imgPool;

	public Image soundBtnImage;
	public Text loginBtnText;
	public GameObject loginBtn;
	public GameObject googleBtn;
	public GameObject iCloudBtn;

	Animator anim;

	public GameObject CouponBtn;

	/// <summary>
	/// Pending action to run after bundles load. It is set by needResBtnClick and invoked by
	/// CompleteLoad.
	/// </summary>
	UnityEngine.Events.UnityAction OnLoadComplete;

	void Awake()
	{
		anim = GetComponent< Animator >();
		OnLoadComplete = null;
	}

	void OnEnable()
	{
		// The bundle manager events are bound only while this menu is enabled, so load results
		// reach the menu that asked for them.
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad += CompleteLoad;
		Singleton<AdvancedBundleManager>.Instance.OnBundleLoadFailed += DLfailed;
		Singleton<AdvancedBundleManager>.Instance.OnInitFailed += InitFailed;
	}

	void OnDisable()
	{

		// Guards against the singleton already being gone, for example during shutdown.
		if(Singleton<AdvancedBundleManager>.Instance != null)
		{
			Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad -= CompleteLoad;
			Singleton<AdvancedBundleManager>.Instance.OnBundleLoadFailed -= DLfailed;
			Singleton<AdvancedBundleManager>.Instance.OnInitFailed -= InitFailed;
		}
	}

	void Start ()
	{

		if(BecomeAdPlugin.Instance.isInitSuccess && BecomeAdPlugin.Instance.isUseBecomeAd())
		{
			Debug.Log("DEV ReqADIcon");
			BC21ADLib.ReqADIcon(true);

			if(!BC21ADLib.IsClosedADFront)
			{
				BC21ADLib.ReqADFront(delegate{ BaseManager.ActiveBanner(true); },true);
			}
		}


		BaseManager.ActiveBanner(true);


		// The intro animation starts one second after the scene fade ends.
		StartCoroutine(startIntro(Singleton<baseObj>.Instance.fadeDuration + 1.0f));

		BecomeOfferwallAds.Instance.ShowPopup("lisa");

		SecretInterviewCheck();
		SoundBtnUpdate();
		loginBtnUpdate();

		Singleton<baseObj>.Instance.playMusic("intro_bgm");
	}

	IEnumerator startIntro(float waitTime = 1f)
	{
		yield return new WaitForSeconds(waitTime);
		anim.SetTrigger("play");
	}

	public void StartBtnClick()
	{
		// With bundled resources the action is deferred until the bundles are available. Otherwise
		// it runs at once.
		if(Singleton<baseObj>.Instance.IsResourceFromBundle)
		{
			needResBtnClick(StartRoutine);
		}
		else
		{
			StartRoutine();
		}
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	void StartRoutine()
	{
		FlowManager.STORYTYPE storyType = Singleton<FlowManager>.Instance.getStoryType( Singleton<FlowManager>.Instance.curData.StoryType );
		bool isPro = storyType == FlowManager.STORYTYPE.Prologue;
		bool isOffAir = storyType == FlowManager.STORYTYPE.OffAir;

		// Prologue and off-air stories go straight into the main flow. Every other story type
		// opens the room scene on top of the menu.
		if( isPro || isOffAir )
		{
			Singleton<FlowManager>.Instance.StartMainFlow();
		}
		else
		{
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.myroom.ToString());
		}
	}

	public void AlbumBtnClick()
	{
		if(Singleton<baseObj>.Instance.IsResourceFromBundle)
		{
			needResBtnClick(AlbumRoutine);
		}
		else
		{
			AlbumRoutine();
		}
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	void AlbumRoutine()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.album.ToString());
	}

	public void SoundBtnClick()
	{
		// Flips the stored sound flag, applies the volume and then refreshes the button sprite to
		// match.
		bool result = Singleton<DataTable>.Instance.IsSound.data;
		result = !result;
		Singleton<DataTable>.Instance.IsSound.data = result;
		BaseManager.UpdateAudioVolume();

		SoundBtnUpdate();
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	void SoundBtnUpdate()
	{
		string imgName = (Singleton<DataTable>.Instance.IsSound.data) ? "btn_main_1" : "btn_main_1_off";
		soundBtnImage.overrideSprite = imgPool.getImage(imgName);
	}


	public void CouponBtnClick()
	{
		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setCouponPopup());
	}

	public void ChargeBtnClick()
	{
		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setGoldChargePopup(0));
	}

	void SecretInterviewCheck()
	{
		// Ending index i+1 unlocks interview i. If ending 3 is complete and interview 2 is still
		// closed, interview 2 is opened and a popup with BoyNames[2] is queued. A flag that is
		// already open produces no popup.
		for(int i=0; i<5; i++)
		{
			if(Singleton<DataTable>.Instance.IsCompleteEnding[i+1] && !Singleton<DataTable>.Instance.IsOpenSecretInterview[i])
			{
				Singleton<DataTable>.Instance.IsOpenSecretInterview[i] = true;
				string boyName = Singleton<DataTable>.Instance.BoyNames[i];
				string mmt = string.Format("<size=26>{0}의 미공개 인터뷰가 열렸습니다.</size>\n그의 프로필에서 확인하실 수 있습니다.",boyName);
				MasterPopUpManager.Instance.waitPopUp(MasterPopUpManager.Instance.setOkPopup(mmt));
			}
		}
	}

	void needResBtnClick(UnityEngine.Events.UnityAction OnLoaded)
	{
		// Input is disabled until one of the paths below re-enables it: CompleteLoad, the no-cache
		// branch, DLfailed or InitFailed.
		Singleton<baseObj>.Instance.eventSystem.enabled = false;

		OnLoadComplete = OnLoaded;
		if(Singleton<AdvancedBundleManager>.Instance.nowState == AdvancedBundleManager.ProcessState.InitComplete)
		{
			// Bundles are already in memory, so the stored action runs immediately.
			if(Singleton<AdvancedBundleManager>.Instance.isAllBundleLoaded())
			{
				CompleteLoad();
			}
			else if(Singleton<AdvancedBundleManager>.Instance.CacheCheck())
			{
				Singleton<AdvancedBundleManager>.Instance.LoadAllBundles();
				MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setResourcePopup());
			}
			else
			{
				// Nothing is cached, so a download is needed. Input returns for the popup, and
				// confirming pushes the resource scene with the same action as its completion
				// callback.
				Singleton<baseObj>.Instance.eventSystem.enabled = true;
				string mmt = "진행에 필요한 리소스를 받습니다.\n\nwifi 연결을 확인해주세요.";
				MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopup(mmt,
					delegate {
						ResourceSceneManager.OnCompelte = OnLoaded;
						BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.resource.ToString());
					}, string.Empty));
			}
		}
		else
		{
			// The bundle manager is not initialized yet. Init runs first, then this method runs
			// again with the same action and takes one of the branches above.
			Singleton<AdvancedBundleManager>.Instance.InitData(delegate {
				needResBtnClick(OnLoaded);
			});

		}
	}

	void CompleteLoad()
	{
		Singleton<baseObj>.Instance.eventSystem.enabled = true;
		if(OnLoadComplete != null)OnLoadComplete();
	}

	public void DLfailed(string error)
	{
		Singleton<baseObj>.Instance.eventSystem.enabled = true;
		Debug.LogError("번들 로드 실패 : " + error);

		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopup("리소스를 로드 할 수 없습니다.\n잠시 후 다시 시도해 주세요.\n"+error, null, string.Empty));

	}
	public void InitFailed(string error)
	{
		Singleton<baseObj>.Instance.eventSystem.enabled = true;
		Debug.LogError("번들 정보 로드 실패 : " + error);
		// An error text containing "404" gets a popup asking for an update. Any other error text
		// shows a retry message with the error text.
		if(error.Contains("404"))
		{
			MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopup("리소스를 받을 수 없습니다.\n최신 업데이트를 확인해 주세요.", null, string.Empty));
		
		}
		else
		{
			MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopup("오류가 발생했습니다.\n잠시 후 다시 시도해 주세요.\n"+error, null, string.Empty));
		}
	}

	/** login **/
	public void loginBtnClick()
	{
		// Removing the handler before adding it keeps repeated clicks from subscribing OnLogin
		// more than once.
		CloudSaveManager.ActionLogin -= OnLogin;
		CloudSaveManager.ActionLogin += OnLogin;
		// An existing session is logged out first, so Login always starts a fresh sign-in.
		if(CloudSaveManager.Instance.IsLogin())
		{
			CloudSaveManager.Instance.Logout();
		}

		CloudSaveManager.Instance.Login();
	}

	void loginBtnUpdate()
	{
		// Flag 1 marks a cloud-login save, and with it the login button is hidden. Flags 0 and 2
		// keep it visible.
		int cloudFlag = PlayerPrefs.GetInt("PlPrf_Data_CloudLogin_Flag",0);
		loginBtn.SetActive(cloudFlag != 1);
		googleBtn.SetActive(false);
		iCloudBtn.SetActive(false);
		googleBtn.SetActive(true);
	}

	void OnLogin(bool result)
	{
		// One-shot handler: it detaches itself so later logins from other scenes do not reach this
		// menu.
		CloudSaveManager.ActionLogin -= OnLogin;
		Debug.Log("MainManager OnLogin");
		if(result)
		{
			// The three load outcomes are subscribed together, and each handler removes all three,
			// so only the first result of this load is handled.
			CloudSaveManager.ActionGameLoadSuccess += OnLoad;
			CloudSaveManager.ActionGameLoadFail += OnLoadFail;
			CloudSaveManager.ActionGameLoadEmpty += OnLoadEmpty;
			CloudSaveManager.Instance.Load();
		}
		else
		{
			string mmt = "로그인에 실패 하였습니다.\n다시 시도해 주세요.";
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				mmt = "로그인에 실패 하였습니다.\n다시 시도해 주세요.";

			MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopupCloud(mmt,null,string.Empty,string.Empty));
		}
	}

	void OnLoad(string stringData, string Description, long LastModifiedTimestamp)
	{
		Debug.Log("MainManager OnLoad");
		CloudSaveManager.ActionGameLoadSuccess -= OnLoad;
		CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
		CloudSaveManager.ActionGameLoadEmpty -= OnLoadEmpty;

		// The popup receives loginBtnUpdate so the button can refresh after the user decides about
		// the cloud data.
		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setDataLoadCheckpopup(stringData,Description,LastModifiedTimestamp,loginBtnUpdate));
	}

	void OnLoadFail()
	{
		string mmt = "통신에 실패 하였습니다.\n다시 시도해 주세요.";

		CloudSaveManager.ActionGameLoadSuccess -= OnLoad;
		CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
		CloudSaveManager.ActionGameLoadEmpty -= OnLoadEmpty;
		// A failed load also ends the session, so the next click starts from a logged-out state.
		CloudSaveManager.Instance.Logout();
		
		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopupCloud(mmt,null,string.Empty,string.Empty));
	}

	void OnLoadEmpty()
	{
		CloudSaveManager.ActionGameLoadSuccess -= OnLoad;
		CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
		CloudSaveManager.ActionGameLoadEmpty -= OnLoadEmpty;
		// No cloud save exists yet. The account is marked as cloud-linked and the local data is
		// uploaded as its first save.
		PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);
		commonMethod.CloudSaveAllData();
		loginBtnUpdate();
	}
}
