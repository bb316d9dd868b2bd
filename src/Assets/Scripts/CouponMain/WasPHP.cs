using UnityEngine;
using UnityEngine.Events;

/// <summary> 쿠폰 서버 통신 </summary>
public static class WasPHP
{
    const string userIDURL = "http://coupon.game.example/coupon/user_id";

    public static WWW getUserIDReward(string packageName, UnityAction onSuccess)
    {
        WWWForm form = new WWWForm();
        form.AddField("package", packageName);
        WWW www = new WWW(userIDURL, form);
        if (string.IsNullOrEmpty(www.error) && onSuccess != null)
            onSuccess();
        return www;
    }

    public static JSONObject GetJsonFromWWW(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError("WasPHP error : " + www.error);
            return null;
        }
        return new JSONObject(www.text);
    }
}
