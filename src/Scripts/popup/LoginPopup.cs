/*
 * Runs the cloud login screen and subscribes to CloudSaveManager events only while the popup is
 * enabled. A login click ends any current session and logs in again. A successful login loads the
 * cloud save, and a failed one shows an error. After loading, the player is asked whether to
 * restore the save, sent straight to main when the cloud is empty, or logged out with an error on
 * failure. Before every move to the main scene, the PlayerPrefs flag is set to 1 for cloud use or
 * 2 for guest.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using SimpleJSON;

public class LoginPopup : mLayer
{
    public GameObject googleBtn;		//프리팹에 구글용 iOS용 두개의 버튼이 존재
    public GameObject iOSBtn;

    /// <summary>
    /// Each subscription is paired with a removal in OnDisable, so handlers do not pile up when the
    /// popup is enabled again.
    /// </summary>
    void OnEnable()
    {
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

    public override void StartLayer()
    {
        // Both buttons are hidden first and then only googleBtn is turned back on, so iOSBtn stays
        // hidden on this path.
        googleBtn.SetActive(false);				//기본으로 모든 버튼을 꺼주고
        iOSBtn.SetActive(false);

        googleBtn.SetActive(true);				// android일 경우
        base.StartLayer();
    }

    public void loginBtnClick()
    {
        // Ending an existing session first means Login always starts from a logged-out state.
        if(Singleton<CloudSaveManager>.Instance.IsLogin())
        {
            Singleton<CloudSaveManager>.Instance.Logout();
        }

        Singleton<CloudSaveManager>.Instance.Login();
    }

    public void guestLoginBtnClick()	//게스트 시작 버튼 누르면 나오는 팝업 생성하는것임
    {
        string mes = "게스트로 시작하시면 \n게임 및 데이터를 삭제하실 때,\n구매 내역 등 게임과 관련된 모든 정보가\n함께 <color=red>삭제</color>되어 복구할 수 없습니다.";		//로그인 하시라는 문구 출력
        string btnName = "구글로 시작";
        // In the choice popup, the first button runs loginBtnClick and the second button runs
        // guestLogin.
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setChoicePopup(loginBtnClick, mes, btnName, "게스트로 시작", guestLogin, ChoicePopup.BtnType.Google));
    }

    void guestLogin()	//게스트로 시작하겠습니다 누르면 메인으로 이동
    {
        PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 2);		//현재 클라우드는 이용하지 않겠다고 명시(본인은 클라우드 사용안합니다!)
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
    }

    void OnLogin(bool result)
    {
        Debug.Log("loginManager OnLogin");

        if(result)			//로그인 성공했다면
        {
            // The outcome of Load comes back through OnLoad, OnLoadFailed or OnEmptyData.
            Singleton<CloudSaveManager>.Instance.Load();		//여태껏 플레이했던 데이터 불러오기
        }
        else							//로그인 실패했다면
        {
            string msg = "로그인에 실패 하였습니다.\n다시 시도해 주세요.";
            Singleton<MasterPopUpManager>.Instance.openPopUp((OkPopupCloud)Singleton<MasterPopUpManager>.Instance.setOkPopupCloud(msg, null));
        }
    }

    void OnLoad(string stringData, string Description, long LastModifiedTimestamp)
    {
        Debug.Log("loginManager OnLoad");

        string saveDate = Description;
        string message = string.Format("{0}\n위 시간에 저장된 게임 데이터가 있습니다.\n데이터를 불러 오시겠습니까?\n\n<size=18>(아니오 선택 시, 저장된 데이터를 초기화 하고 새로 시작합니다)</size>", saveDate);

        // Both answers set the flag to 1 and replace the scene with main, but only the yes branch
        // passes stringData to setAllData.
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setChoicePopup(delegate
        {
            Singleton<DataTable>.Instance.setAllData(stringData);		//string으로 저장되어 있던 데이터 불러오기
            PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);		//클라우드 사용합시다!
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
        },
        message, "예", "아니오", delegate
        {
            PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);		//데이터는 초기화할꺼지만, 클라우드 사용을 합시다!
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
        }, ChoicePopup.BtnType.Google), null);
    }

    void OnLoadFailed()
    {
        Debug.Log("loginManager OnLoadFailed");

        string message = "통신에 실패 하였습니다.\n다시 시도해 주세요.";

        // After the logout, a later loginBtnClick goes straight to Login.
        Singleton<CloudSaveManager>.Instance.Logout();			//통신실패시 일단 로그아웃시키고 

        Singleton<MasterPopUpManager>.Instance.openPopUp((OkPopupCloud)Singleton<MasterPopUpManager>.Instance.setOkPopupCloud(message, null));
    }

    void OnEmptyData()											//클라우드에 데이터가 비어있다면 아무것도 하지말고 넘어가라
    {
        // An empty cloud save is treated as a new cloud user, with no restore prompt.
        PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);		//클라우드 사용을 합시다!
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
    }
}
