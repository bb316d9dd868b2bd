/*
 * Shows a coupon reward: a pooled entry for the reward type, followed by a pooled text entry, with
 * a title and a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CouponRewardPopup : mLayer {
    public enum RewardType
    {
        PreOrderReward,
        GoldReward,
        ItemReward
    }

    public Text titleText;
    public GameObject layoutObj;
    public GObjectPool itemPool;
    public Text messageText;

    /// <summary>
    /// The pool key is the enum name, so the pool needs entries named after each RewardType and one
    /// named "Text".
    /// </summary>
    public void setCouponRewardPopup(string title, RewardType itemType, string message, string data = "")
    {
        titleText.text = title;
        messageText.text = message;

        //아이템 등록
        GameObject item = itemPool.UseObject(layoutObj.transform, itemType.ToString());
        itemPool.UseObject(layoutObj.transform, "Text");
        switch (itemType)
        {
            case RewardType.GoldReward:
                // For gold rewards data must be an integer string, since int.Parse throws on
                // anything else, including the default empty string.
                int gold = int.Parse(data);
                item.GetComponent<GoldReward>().setGoldReward(gold);
                break;

            case RewardType.ItemReward:
                string itemID = data;
                item.GetComponent<ItemReward>().setItemUI(itemID);
                // PreOrderReward has no case, so its entry is shown without any data.
                break;
        }
    }


}
