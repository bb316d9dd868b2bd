/*
 * Shows or hides a row of free-reward buttons, each of which opens one of four offerwalls through
 * BecomeOfferwallAds and plays the button sound.
 */
using UnityEngine;
using UnityEngine.UI;


public class FreeBtns : MonoBehaviour
{

    void OnEnable()
    {
        // The object deactivates itself on every enable unless the ad plugin reports it is in use,
        // so the buttons only appear when offerwalls can be shown.
        gameObject.SetActive(BecomeAdPlugin.Instance.isUseBecomeAd());
    }
    public void freeBtnClick_1()
    {
        BecomeOfferwallAds.Instance.ShowOfferwall1();
        baseObj.Instance.playBtnSound(BtnSoundType.button);
    }

    public void freeBtnClick_2()
    {
        BecomeOfferwallAds.Instance.ShowOfferwall2();
        baseObj.Instance.playBtnSound(BtnSoundType.button);
    }

    public void freeBtnClick_3()
    {
        BecomeOfferwallAds.Instance.ShowOfferwall3();
        baseObj.Instance.playBtnSound(BtnSoundType.button);
    }


    public void freeBtnClick_4()
    {
        BecomeOfferwallAds.Instance.ShowOfferwall4();
        baseObj.Instance.playBtnSound(BtnSoundType.button);
    }


}
