/*
 * Connects coupon entry to reward delivery: checkCoupon screens out offline devices and a missing
 * user ID before asking CouponManager to check the code, and the manager's OnReward and OnFailed
 * events call back into this component. Rewards are handled by compIdx, and both outcomes end by
 * closing the popup.
 */
using UnityEngine;

/// <summary>
/// 쿠폰 보상을 받는 Class
/// </summary>
public class RewardSample : MonoBehaviour {

    void OnEnable() {
        // 보상을 줄 때 처리할 메서드를 이벤트에 연결함
        Singleton<CouponManager>.Instance.OnReward += getReward;
        Singleton<CouponManager>.Instance.OnFailed += Onfailed;
    }

    void OnDisable() {
        // The manager may already be gone, for example while the scene or application shuts down,
        // so it is checked before unsubscribing.
        if (Singleton<CouponManager>.Instance != null) {
            Singleton<CouponManager>.Instance.OnReward -= getReward;
            Singleton<CouponManager>.Instance.OnFailed -= Onfailed;
        }
    }

    /// <summary>
    /// 쿠폰번호로 보상을 받는 메서드
    /// </summary>
    public void checkCoupon(string code) {

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            UnityEngine.Debug.Log("네트워크 환경이 원활하지 않습니다.");
            return;
        }

        // An empty UserID means CouponID has not stored an ID yet.
        if (Singleton<CouponID>.Instance.UserID == string.Empty) {
            UnityEngine.Debug.Log("통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.");
            return;
        }
        else {
            Singleton<CouponManager>.Instance.CouponCheck(code);
        }
    }

    void getReward(CouponServerData.Reward[] rewards) {

        for (int i = 0; i < rewards.Length; i++) {
            getReward(rewards[i]);
        }
        closePopup();
    }

    /// <summary>
    /// 보상으로 줄 내용 분류
    /// </summary>
    void getReward(CouponServerData.Reward reward) {
        int reward_idx = reward.compIdx;
        string itemID = string.Empty;
        int gold = 0;

        // compIdx 0 grants compCnt gold; compIdx 1 grants a fixed item and 2000 gold regardless of
        // compCnt; any other index grants nothing.
        switch (reward_idx) {
            case 0:
                gold = reward.compCnt;
                getGold(gold);
                UnityEngine.Debug.Log(string.Format("{0} 엽전을 획득했습니다.", gold));
                break;

            case 1:
                itemID = "100024";
                gold = 2000;
                getItem(itemID);
                getGold(gold);
                UnityEngine.Debug.Log(string.Format("축하합니다!\n보상이 지급되었습니다.\ngold : {0} item : {1}", gold, itemID));
                break;
        }
    }

    void Onfailed(string code, string des) {
        // Shows the description, then the code in parentheses on the next line.
        string msg = string.Format("{0}\n({1})", des, code);
        UnityEngine.Debug.Log(msg);
        closePopup();
    }

    void getGold(int gold) {
        UnityEngine.Debug.Log("골드 지급 : " + gold);
    }

    void getItem(string itemID) {
        UnityEngine.Debug.Log("아이템 지급 : " + itemID);
    }

    void closePopup() {
        UnityEngine.Debug.Log("close");

    }
}
