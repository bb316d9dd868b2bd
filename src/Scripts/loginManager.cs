/*
 * Handles the login choice screen. Login goes through CloudSaveManager, and the result of the load
 * that follows decides what happens. Existing cloud data can be applied or ignored, and no data
 * simply continues. Either way the cloud flag is set to 1 and the main scene replaces this one.
 * The guest path sets the flag to 2 after a warning popup. Handlers are bound only while the scene
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class loginManager : BCScene
{
	void OnEnable()
	{
		// Unlike MainManager, these handlers stay subscribed for the scene's whole enabled
		// lifetime, not just one attempt.
		CloudSaveManager.ActionLogin += OnLogin;

		CloudSaveManager.ActionGameLoadSuccess += OnLoad;
		CloudSaveManager.ActionGameLoadFail += OnLoadFailed;
		CloudSaveManager.ActionGameLoadEmpty += OnEmptyData;
	}

	void OnDisable()
	{
		CloudSaveManager.ActionLogin -= OnLogin;
		CloudSaveManager.ActionGameLoadSuccess -= OnLoad;
		CloudSaveManager.ActionGameLoadFail -= OnLoadFailed;
		CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;
	}

	public void loginBtnClick()
	{
		if(CloudSaveManager.Instance.IsLogin())
		{
			CloudSaveManager.Instance.Logout();
		}

		CloudSaveManager.Instance.Login();
	}

	public void guestLoginBtnClick()
	{
		string mmt = "게스트로 시작하시면 \n게임 및 데이터를 삭제하실 때,\n구매 내역 등 게임과 관련된 모든 정보가\n함께 <color=red>삭제</color>되어 복구할 수 없습니다.";
		string btnStr = "구글로 시작하기";

		// The popup's OK button runs the Google login and its cancel button runs guestLogin.
		MasterPopUpManager.Instance.openPopUp(
			MasterPopUpManager.Instance.setOkCancelPopup(loginBtnClick,mmt,btnStr,"게스트로 시작하기",guestLogin));

	}

	void guestLogin()
	{
		PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 2 );
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
	}

	void OnLogin(bool result)
	{
		Debug.Log("loginManager OnLogin");
		if(result)
		{
			// A successful login leads straight into a load, and the result arrives in OnLoad,
			// OnLoadFailed or OnEmptyData.
			CloudSaveManager.Instance.Load();

		}
		else
		{
			string mmt = "로그인에 실패 하였습니다.\n다시 시도해 주세요.";
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				mmt = "로그인에 실패 하였습니다.\n다시 시도해 주세요.";

			MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopup(mmt,null,string.Empty));
		}
	}

	void OnLoad(string stringData, string Description, long LastModifiedTimestamp)
	{
		Debug.Log("loginManager OnLoad");
		string str = Description;
		string mmt = string.Format("{0}\n위 시간에 저장된 게임 데이터가 있습니다.\n데이터를 불러 오시겠습니까?\n\n<size=18>(아니오 선택 시, 저장된 데이터를 초기화 하고 새로 시작합니다)</size>", str);

		MasterPopUpManager.Instance.openPopUp(
			MasterPopUpManager.Instance.setOkCancelPopup(
				delegate {
					// Only "yes" replaces the local data with the cloud string. Both choices mark
					// the account as cloud-linked.
					Singleton<DataTable>.Instance.setAllData(stringData);
					PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag",1);
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
				}, mmt, "예", "아니오",
				delegate {
					PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag",1);
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
				}));
	}

	void OnLoadFailed()
	{
		Debug.Log("loginManager OnLoadFailed");

		string mmt = "통신에 실패 하였습니다.\n다시 시도해 주세요.";

		// A failed load also ends the session, so a retry begins logged out.
		CloudSaveManager.Instance.Logout();
		
		MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopupCloud(mmt,null,string.Empty));
	}

	void OnEmptyData()
	{
		PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag",1);
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
	}
}
