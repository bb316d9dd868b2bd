/*
 * The gold charge screen: limited daily video ads with a per-day counter, offerwall buttons and
 * purchase pages, plus an offerwall shown on close if the player did nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GoldChargePopup : mLayer
{
    /// <summary>
    /// Set by any button or purchase on this screen, including IAPGold through rootPop, so EndLayer
    /// skips the extra offerwall.
    /// </summary>
    public bool DoneSomeEvent = false;

    //광고
    const int videoLimitCount = 5;
    public Text videoLabel;
    public Text videoPriceLabel;
    public GameObject freeBtn;
    public mToggleGroup toggle;
    int _pageIdx = 0;

    bool muteBtnSound;
    bool videoLock = false;

    /// <summary>
    /// Init runs once, so the first toggle selection it causes stays silent.
    /// </summary>
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// The counter resets when a new day is detected, before the label is drawn, and rewards are
    /// counted only while the popup is enabled.
    /// </summary>
    void OnEnable()
    {
        freeBtn.SetActive(Singleton<BecomeAdPlugin>.Instance.isUseBecomeAd());
        DoneSomeEvent = false;
        //광고 날 체크.
        if (videoCheck())
        {
            Singleton<DataTable>.Instance.VideoCount.data = 0;
        }
        videoLabelUpdate();
        BecomeVideoAds.BecomeVideoAdsFinished += OnVideoReward;
    }

    void OnDisable()
    {
        BecomeVideoAds.BecomeVideoAdsFinished -= OnVideoReward;
    }

    public void Init()
    {
        muteBtnSound = true;
        videoPriceLabel.text = "+150";

        // Selects the page stored in _pageIdx when Init runs.
        toggle.selectToggle(_pageIdx);
    }

    public void setGoldchargepopup(int pageIdx = 0)
    {
        _pageIdx = pageIdx;
    }

    /// <summary>
    /// muteBtnSound is true only until the first call after Init, so only user-driven toggles play
    /// the sound.
    /// </summary>
    public void OnSelectToggle(int idx)
    {
        _pageIdx = idx;
        if (!muteBtnSound)
        {
            Debug.Log(idx);
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
        }
        muteBtnSound = false;
    }


    /// <summary>
    /// Closing without any action shows offerwall 1 first when the ad plugin is in use.
    /// </summary>
    public override void EndLayer()
    {
        if (!DoneSomeEvent && BecomeAdPlugin.Instance.isUseBecomeAd())
        {
            BecomeOfferwallAds.Instance.ShowOfferwall1();
        }
        base.EndLayer();
    }

    public void freeBtnClick_1()
    {
        DoneSomeEvent = true;
        BecomeOfferwallAds.Instance.ShowOfferwall1();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }

    public void freeBtnClick_2()
    {
        DoneSomeEvent = true;
        BecomeOfferwallAds.Instance.ShowOfferwall2();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }

    public void freeBtnClick_3()
    {
        DoneSomeEvent = true;
        BecomeOfferwallAds.Instance.ShowOfferwall3();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }


    public void freeBtnClick_4()
    {
        DoneSomeEvent = true;
        BecomeOfferwallAds.Instance.ShowOfferwall4();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }


    /// <summary>
    /// Clicks within 0.5 seconds of an accepted click are ignored through videoLock.
    /// </summary>
    public void videoBtnClick()
    {
        DoneSomeEvent = true;
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);

        if (!videoLock)
        {
            // The develop-mode flag skips the daily limit and ignores whether a video was shown.
            if (DevelopModeManager.UnlockVideoLimit)
            {
                BecomeVideoAds.Instance.ShowVideo();
            }
            else if (Singleton<DataTable>.Instance.VideoCount.data < videoLimitCount)
            {

                // A false return from ShowVideo means no video could be shown, so the
                // no-more-video popup opens.
                if (!BecomeVideoAds.Instance.ShowVideo())
                {
                    MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setNomoreVideoPopup(), null);
                }
            }
            else
            {
                MasterPopUpManager.Instance.openPopUp(MasterPopUpManager.Instance.setOkPopup("오늘의 참여 가능 횟수가 끝났습니다.", null, string.Empty), null);
            }

            // The count is not raised here; OnVideoReward raises it when the finished-video event
            // arrives.
            videoLock = true;
            StartCoroutine(videoRelease(0.5f));
        }
    }


    IEnumerator videoRelease(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        videoLock = false;
    }


    /// <summary>
    /// 광고 카운트 라벨 갱신
    /// </summary>
    private void videoLabelUpdate()
    {
        videoLabel.text = string.Format("광고보고 엽전 충전 ({0}/{1})", Singleton<DataTable>.Instance.VideoCount.data, videoLimitCount);
    }

    /// <summary>
    /// When the count is below 1, this is the first reward of the day, so its time is stored for
    /// the next day check.
    /// </summary>
    void OnVideoReward()
    {
        if (Singleton<DataTable>.Instance.VideoCount.data < 1)
        {
            Singleton<DataTable>.Instance.VideoTime.data = Singleton<TimeManager>.Instance.Now.ToString();
        }

        Singleton<DataTable>.Instance.VideoCount.data++;
        videoLabelUpdate();
    }

    /// <summary>
    /// True only if the time source succeeded and the current date is a later calendar day than the
    /// stored video time.
    /// </summary>
    bool videoCheck()
    {
        if (Singleton<TimeManager>.Instance.isSuccess)
        {
            // An empty stored time becomes the default DateTime in year 1, so any successful check
            // resets the counter.
            DateTime videoTime = Singleton<DataTable>.Instance.VideoTime.data != string.Empty ? DateTime.Parse(Singleton<DataTable>.Instance.VideoTime.data) : default(DateTime);
            if (Singleton<TimeManager>.Instance.Now.Year > videoTime.Year)
            {
                return true;
            }
            else if (Singleton<TimeManager>.Instance.Now.Year == videoTime.Year)
            {
                // Same year: compares day of year, so 10 March after 9 March is a new day and two
                // times on one day are not.
                if (Singleton<TimeManager>.Instance.Now.DayOfYear > videoTime.DayOfYear)
                {
                    return true;
                }
                else//동일
                {
                    return false;
                }
            }
            else//이상한값.
            {
                return false;
            }
        }
        //시간측정 실패
        return false;
    }
}
