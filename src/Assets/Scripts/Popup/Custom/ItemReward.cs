using UnityEngine;
using UnityEngine.UI;

// Item line of the coupon reward popup.
public class ItemReward : MonoBehaviour
{
    public Text itemName;

    /// <summary>
    /// Shows the shop's display name for itemID.
    /// </summary>
    public void setItemUI(string itemID)
    {
        itemName.text = Singleton<ShopManager>.Instance.getItemData(itemID).Name;
    }
}
