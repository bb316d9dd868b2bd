using UnityEngine;
using UnityEngine.UI;

// Gold line of the coupon reward popup.
public class GoldReward : MonoBehaviour
{
    public Text goldLabel;

    public void setGoldReward(int gold)
    {
        // For example, 500 is shown as "+500냥".
        goldLabel.text = string.Format("+{0}냥", gold);
    }
}
