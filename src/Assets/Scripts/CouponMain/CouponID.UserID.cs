using UnityEngine;

public partial class CouponID
{
    /// <summary> 서버가 발급한 UserID 저장 </summary>
    bool GetUserID(JSONObject json)
    {
        if (json == null || json["userId"] == null)
            return false;

        PlayerPrefs.SetString(BecomeUserIDKey, json["userId"].str);
        return true;
    }
}
