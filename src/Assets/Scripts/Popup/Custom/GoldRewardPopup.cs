/*
 * An OK popup that also shows a gold amount, formatted as "+{gold}냥".
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldRewardPopup : OkPopUpManager
{
    public Text reward;

    public void setGoldRewardPopup(int gold, string message = "")
    {
        setOkPopUp(message);
        reward.text = string.Format("+{0}냥", gold);
    }
}
