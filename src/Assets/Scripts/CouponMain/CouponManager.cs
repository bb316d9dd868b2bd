/*
 * Posts the entered code with the stored user ID to the coupon server and reports the reply:
 * result "S" passes the parsed rewards to OnReward, any other result passes result and desc to
 * OnFailed, and a reply with no JSON passes "N" with the request error.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary> 쿠폰 번호를 서버에 확인하고 보상/실패를 알림 </summary>
public class CouponManager : Singleton<CouponManager>
{
    const string couponURL = "http://coupon.game.example/coupon/check";

    public Action<CouponServerData.Reward[]> OnReward;
    public Action<string, string> OnFailed;

    public void CouponCheck(string code)
    {
        StartCoroutine(CouponCheck_process(code));
    }

    IEnumerator CouponCheck_process(string code)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", Singleton<CouponID>.Instance.UserID);
        form.AddField("code", code);
        WWW www = new WWW(couponURL, form);
        yield return www;

        JSONObject json = WasPHP.GetJsonFromWWW(www);
        if (json == null) {
            if (OnFailed != null) OnFailed("N", www.error);
        }
        else if (json["result"].str == "S") {
            if (OnReward != null) OnReward(new CouponServerData(json).data);
        }
        else if (OnFailed != null) {
            OnFailed(json["result"].str, json["desc"].str);
        }
        www.Dispose();
    }
}
