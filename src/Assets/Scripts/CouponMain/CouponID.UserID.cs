// The other half of CouponID (declared here; its behaviour comes with the coupon issue).
public partial class CouponID
{
    bool GetUserID(JSONObject json)
    {
        return false;
    }
}
