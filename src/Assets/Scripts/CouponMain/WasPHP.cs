using UnityEngine;
using UnityEngine.Events;

// Requests to the coupon server (declared here; its behaviour comes with the coupon issue).
public static class WasPHP
{
    public static WWW getUserIDReward(string packageName, UnityAction onSuccess)
    {
        return null;
    }

    public static JSONObject GetJsonFromWWW(WWW www)
    {
        return null;
    }
}
