/*
 * Shows the current gold with thousands separators and refreshes it through GoldManager.goldUIset
 * while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldBar : MonoBehaviour
{

	public Text GoldLabel;


    /// <summary>
    /// Draws the stored gold first, because the event only reports later changes.
    /// </summary>
    void OnEnable(){
        setGoldUI(Singleton<DataTable>.Instance.Gold.data);
        GoldManager.goldUIset += setGoldUI;
    }



    void OnDisable(){
        GoldManager.goldUIset -= setGoldUI;
    }


	/// <summary>
	/// The N0 format adds group separators with no decimals, so 15000 shows as 15,000 in cultures
	/// that use commas.
	/// </summary>
	public void setGoldUI(int gold){
		GoldLabel.text = gold.ToString("N0");
	}


	public void chargeBtnClick(){
	MasterPopUpManager.Instance.openPopUp (
		MasterPopUpManager.Instance.setGoldChargePopup (0), null);
	}

}
