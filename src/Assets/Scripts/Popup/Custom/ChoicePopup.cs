/*
 * An OK/Cancel popup that shows one of two OK buttons, Google or Apple, and makes it the button
 * the base popup configures.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoicePopup : OkCancelPopUp
{
    public enum BtnType
    {
        Google,
        Apple
    }

    BtnType btnType;
    public Button okBtn_ggle;
    public Button okBtn_apple;
    public Text okBtn_ggle_label;
    public Text okBtn_apple_label;


    /// <summary>
    /// okBtn and okBtnLabel must be replaced before setOkCancelPopUp, so the base popup sets up the
    /// visible button and its label and not the hidden one.
    /// </summary>
    public void setChoicePopup(UnityEngine.Events.UnityAction okDel, string mes = "", string okText = "확인", string cancelText = "취소", UnityEngine.Events.UnityAction cancelDel = null, BtnType type = BtnType.Google)
    {
        btnType = type;
        // Only the button matching the chosen type stays active.
        okBtn_ggle.gameObject.SetActive(btnType == BtnType.Google);
        okBtn_apple.gameObject.SetActive(btnType == BtnType.Apple);

        switch (btnType)
        {
            case BtnType.Google:
                okBtn = okBtn_ggle;
                okBtnLabel = okBtn_ggle_label;
                break;
            case BtnType.Apple:
                okBtn = okBtn_apple;
                okBtnLabel = okBtn_apple_label;
                break;
        }

        setOkCancelPopUp(okDel, mes, okText, cancelText, cancelDel);
    }
}
