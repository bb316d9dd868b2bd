/*
 * An OK/Cancel popup whose OK selects the first shop page and whose Cancel opens the gold charge
 * popup at page 0.
 */
using UnityEngine;

public class LikeCheckPopup : OkCancelPopUp
{
    public mToggleGroup shopToggle;

    /// <summary>
    /// Sets up its actions in Awake, so they are ready before the popup is first shown.
    /// </summary>
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        setLikeCheckPopup();
    }

    public void setLikeCheckPopup()
    {
        setOkCancelPopUp(checkShop, string.Empty, string.Empty, string.Empty, charge);
    }

    void charge()
    {
        MasterPopUpManager.Instance.openPopUp(
        MasterPopUpManager.Instance.setGoldChargePopup(0), null);
    }

    void checkShop()
    {
        shopToggle.selectToggle(0);
    }
}
