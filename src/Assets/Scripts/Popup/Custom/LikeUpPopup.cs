/*
 * Shows a likability increase, picking a singular or "each" message and showing only the icons for
 * the given character indexes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LikeUpPopup : OkPopUpManager
{
    public GameObject[] BoyIcons;

    public void setLikeUpPopup(int[] bIdxs, int likePoint, UnityEngine.Events.UnityAction OnClose = null)
    {
        string mes = string.Empty;
        // More than one index uses the "각각" ("each") wording, so two indexes with likePoint 5 read
        // "호감도가 각각 +5 상승했습니다."
        if (bIdxs.Length > 1)
        {
            mes = string.Format("호감도가 각각 +{0} 상승했습니다.", likePoint);
        }
        else
        {
            mes = string.Format("호감도가 +{0} 상승했습니다.", likePoint);
        }
        // All icons are hidden first so icons from an earlier call do not stay visible.
        for (int i = 0; i < BoyIcons.Length; i++)
        {
            BoyIcons[i].SetActive(false);
        }
        for (int i = 0; i < bIdxs.Length; i++)
        {
            // Each index must lie within BoyIcons.
            BoyIcons[bIdxs[i]].SetActive(true);
        }

        setOkPopUp(mes, OnClose);
    }
}
