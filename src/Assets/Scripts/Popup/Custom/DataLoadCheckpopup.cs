/*
 * Asks whether to load a cloud backup, keep playing with the current data, or play as a guest, and
 * records the choice in the PlPrf_Data_CloudLogin_Flag preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataLoadCheckpopup : mLayer
{
    public Text messageLabel;

    private string _stringData;
    string _Description;
    long _LastModifiedTimestamp;

    /// <summary>
    /// The serialized data is kept until DataLoadBtnClick, and the description is shown at the top
    /// of the message.
    /// </summary>
    public void setDataLoadCheckpopup(string stringData, string Description, long LastModifiedTimestamp, UnityEngine.Events.UnityAction OnClose = null)
    {
        _stringData = stringData;
        _Description = Description;
        _LastModifiedTimestamp = LastModifiedTimestamp;
        _OnClose = OnClose;

        string str = string.Format(
            "{0}\n위 시간에 저장된 백업 데이터가 있습니다.\n이 데이터를 불러 오시겠습니까?\n\n<color=#E65040FF><size=18>※ 이어하기 선택 시, 백업 데이터는 삭제되며\n현재 데이터가 유지 됩니다.</size></color>", _Description);
        messageLabel.text = str;
    }

    /// <summary>
    /// Keeps the current data, sets the flag to 1 and saves everything to the cloud, which the
    /// message says removes the backup.
    /// </summary>
    public void CloudSaveBtnClick()
    {
        PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);//이어하기 상태로 바꿔주기

        //데이터 저장
        commonMethod.CloudSaveAllData();
        EndLayer();
    }

    /// <summary>
    /// Replaces all game data with the stored backup string before setting the flag to 1.
    /// </summary>
    public void DataLoadBtnClick()
    {
        Singleton<DataTable>.Instance.setAllData(_stringData);//데이터 세팅하기.
        PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 1);//이어하기 상태로 바꿔주기.
        EndLayer();
    }

    /// <summary>
    /// Logs out, sets the flag to 2 and opens a warning that guest data cannot be recovered once
    /// deleted, then closes this popup.
    /// </summary>
    public void CloseBtnClick()
    {
        Singleton<CloudSaveManager>.Instance.Logout();  //게임로그아웃 로직추가

        PlayerPrefs.SetInt("PlPrf_Data_CloudLogin_Flag", 2);//게스트 시작 상태로 바꾸기
        MasterPopUpManager.Instance.openPopUp(
            MasterPopUpManager.Instance.setOkPopupCloud(
            "게스트로 플레이하시면\n게임 및 데이터를 삭제하실 때,\n구매 내역 등 게임과 관련된 모든 정보가\n함께 <color=#E65040FF>삭제</color>되어 복구할 수 없습니다."
            , null, string.Empty, "WARNING"), null);
		
		EndLayer();
    }
}
