using System;

// The coupon server client (declared here; its behaviour comes with the coupon issue).
public class CouponManager : Singleton<CouponManager>
{
    public Action<CouponServerData.Reward[]> OnReward;
    public Action<string, string> OnFailed;

    public void CouponCheck(string code)
    {
    }
}
