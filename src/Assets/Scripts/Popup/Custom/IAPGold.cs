/*
 * Fills the in-app gold buttons with amounts and prices, and starts the purchase for the clicked
 * button's position in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IAPGold : MonoBehaviour
{
    public GoldChargePopup rootPop;

    public List<Button> IAPGoldBtn;
    public Text[] IAPitemName;
    public Text[] priceLabel;
    //정보
    private int[] IAPGoldReward = new int[] { 15000, 25000, 50000, 110000 };
    private int[] IAPPrice =      new int[] {  3300,  5500, 11000,  19800 };


    void Awake()
    {
        Init();
    }

    public void Init()
    {
        for (int i = 0; i < IAPGoldBtn.Count; i++)
        {
            buttonSetup(IAPGoldBtn[i]);
            IAPitemName[i].text = string.Format("X {0}", IAPGoldReward[i]);
            // Index 1, for example, shows "X 25000" and "5500원".
            priceLabel[i].text = string.Format("{0}원", IAPPrice[i]);
        }
    }

    /// <summary>
    /// Clears earlier listeners so a repeated Init does not add a second purchase per click, and
    /// each lambda passes its own button.
    /// </summary>
    private void buttonSetup(Button button)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            IAPGoldClick(button);
        });
    }

    /// <summary>
    /// Marks the parent charge popup as used, so closing it does not open the offerwall.
    /// </summary>
    public void IAPGoldClick(Button from)
    {
        rootPop.DoneSomeEvent = true;
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);

        // The button's list position picks the product ID, and any index outside 0 to 3 is logged
        // and ignored.
        int idx = IAPGoldBtn.IndexOf(from);
        switch (idx)
        {
            case 0:
                Singleton<BecomeInappManager>.Instance.InappPurchase("chunghak_3000");
                break;

            case 1:
                Singleton<BecomeInappManager>.Instance.InappPurchase("chunghak_5000");
                break;

            case 2:
                Singleton<BecomeInappManager>.Instance.InappPurchase("chunghak_10000");
                break;

            case 3:
                Singleton<BecomeInappManager>.Instance.InappPurchase("chunghak_18000");
                break;

            default:
                Debug.LogError("[lego] IAPGoldClick idx error.");
                return;
        }
    }
}
