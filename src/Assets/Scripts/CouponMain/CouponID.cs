/*
 * Obtains a user ID from the server once and keeps it in PlayerPrefs under BecomeUserIDKey, which
 * UserID reads back and DeleteBecomeUserID clears. Awake starts the request only when the device
 * is online and no ID is stored yet, while getUserID restarts it on demand with a callback. Each
 * request runs as a coroutine that waits for the WWW response, hands the parsed JSON to GetUserID
 * and, on failure, starts itself again until the shared retry counter reaches retryTime.
 */
using UnityEngine;
using System.Collections;

public partial class CouponID : Singleton<CouponID> {

    const string BecomeUserIDKey = "BecomeUserID";

    /// <summary> 유저 ID 가져오기 성공 ?</summary>
    bool getUserIDSuccess = false;
    /// <summary> 실패시 재시도 회수</summary>
    int getUserIDRetry = 0;
    /// <summary>
    /// With 3, a failing request runs four times in all: the first attempt plus three retries.
    /// </summary>
    public int retryTime = 3;
    public string packageName = string.Empty;

    /// <summary>
    /// 발급받은 UserID가져오기
    /// </summary>
    public string UserID {
        get {
            if (PlayerPrefs.HasKey(BecomeUserIDKey))
                return PlayerPrefs.GetString(BecomeUserIDKey);
            else
                return string.Empty;
        }
    }

    public void DeleteBecomeUserID() {
        PlayerPrefs.DeleteKey(BecomeUserIDKey);
    }

    /// <summary>
    /// 마켓 ID 초기화/발급
    /// </summary>
    void Awake() {

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Debug.LogError("Offline");
            return;
        }

        if (!PlayerPrefs.HasKey(BecomeUserIDKey)) {
            StartCoroutine(getUserID_process());
        }
    }

    public void getUserID(UnityEngine.Events.UnityAction callback) {
        // Stops any pending attempt, such as one started by Awake, so two request chains don't
        // share the same counter and success flag.
        StopAllCoroutines();
        getUserIDRetry = 0;
        StartCoroutine(getUserID_process(callback));
    }

    /// <summary> 제작 ID주는 작업 </summary>
    IEnumerator getUserID_process(UnityEngine.Events.UnityAction SuccessCallback = null) {
        try {
            WWW www = WasPHP.getUserIDReward("aa", SuccessCallback);
            yield return www;

            JSONObject json = WasPHP.GetJsonFromWWW(www);
            www.Dispose();
            getUserIDSuccess = GetUserID(json);
            if (getUserIDSuccess && SuccessCallback != null)
                SuccessCallback();
        }
        finally {
            // Runs even when the body ended early, so a thrown error also leads to a retry.
            if (!getUserIDSuccess) {
                if (getUserIDRetry < retryTime) {
                    getUserIDRetry++;
                    StartCoroutine(getUserID_process(SuccessCallback));
                }
                else {
                    Debug.LogError("CouponID getUserID. over retry");
                }
            }
        }
    } 
}
