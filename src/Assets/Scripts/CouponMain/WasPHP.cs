using UnityEngine;
using UnityEngine.Events;

/// <summary> 쿠폰 서버 통신 </summary>
public static class WasPHP
{
    const string userIDURL = "http://coupon.game.example/coupon/user_id";

    /// <summary> 요청만 보냄: onSuccess 는 응답을 받아 ID 를 저장한 호출자가 부른다 </summary>
    public static WWW getUserIDReward(string packageName, UnityAction onSuccess)
    {
        WWWForm form = new WWWForm();
        form.AddField("package", packageName);
        WWW www = new WWW(userIDURL, form);
        return www;
    }

    /// <summary>
    /// Returns null on any transport error after logging it, and callers treat null as failure. The
    /// body is parsed only when there is no error.
    /// </summary>
    public static JSONObject GetJsonFromWWW(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError("WasPHP error : " + www.error);
            return null;
        }
        return new JSONObject(www.text);
    }
}
