/*
 * Asks whether to do the final shoot with the chosen character, showing that character's name and
 * profile icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingSelectPopup : OkCancelPopUp
{
    public ImagePool pool;
    public Image chIcon;

    public void setEndingSelectPopup(UnityEngine.Events.UnityAction OnOk, int bIdx)
    {
        string str = string.Format("{0}과 마지막 촬영을\n함께 하시겠습니까?", Singleton<DataTable>.Instance.BoyNames[bIdx]);
        setOkCancelPopUp(OnOk, str, "확인", "취소");
        // The sprite name counts from 1, so bIdx 0 loads "profilebox_m1".
        chIcon.overrideSprite = pool.getImage("profilebox_m" + (bIdx + 1));
    }
}
