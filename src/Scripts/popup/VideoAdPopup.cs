/*
 * Offers a 150-gold video ad and starts the kite animation 7 seconds in. When ShowVideo returns
 * false, a no-more-videos popup opens instead; the layer ends either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoAdPopup : mLayer
{
    public Text goldText;
    public Animator kiteAnim;

    public override void StartLayer()
    {
        base.StartLayer();
        kiteAnim.PlayInFixedTime("kite_loop", -1, 7.0f);
    }

    public void setVideoAdPopup()
    {
        goldText.text = "+150";
    }

    public void ShowVideoClick()
    {
        if(BecomeVideoAds.Instance.ShowVideo() == false) {
            Singleton<MasterPopUpManager>.Instance.openPopUp((NomoreVideoPopup)Singleton<MasterPopUpManager>.Instance.setNomoreVideoPopup());
        }
        EndLayer();
    }
}
