/*
 * Shows a charisma increase: the progress bar animates from the old ratio to the new one while
 * numberLabel shows the percentage, and the message fades in partway through.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 매력도 상승 연출 팝업
/// </summary>
public class CharismaUpPopup : mLayer
{
    /// <summary>
    /// A first touch skips the animations and a second touch closes the popup, with isAniEnd
    /// deciding which happens.
    /// </summary>
    public Text messageLabel;
    public Text numberLabel;
    public ProgressBarAni ProgAni;
    Coroutine textAlpha_routine;
    bool isAniEnd = false;
    int _increase = 0;

    /// <summary>
    /// The message fade starts after half the progress bar's duration, and the percentage handler
    /// is subscribed only while the popup is enabled.
    /// </summary>
    void OnEnable()
    {
        isAniEnd = false;
        //1.Text 연출시간
        textAlpha_routine = StartCoroutine(textAlphaAni(ProgAni.time * 0.5f));
        //2.프로그레스 연출 수치와 text 연출
        ProgAni.OnProgressChange += OnProgAniProgressChange;
    }

    void OnDisable()
    {
        ProgAni.OnProgressChange -= OnProgAniProgressChange;
    }

    /// <summary>
    /// The ratios divide the charisma before and after the increase by the maximum; with a maximum
    /// of "1000", nowCharisma 300 and increase 50, the bar runs from 0.25 to 0.3.
    /// </summary>
    public void setCharismaUpPopup(int increase)
    {
        _increase = increase;
        messageLabel.text = string.Format("매력도가 {0} 상승했습니다.", _increase);

        // maxCharisma is parsed from a string, so a value that is not numeric throws here.
        float totalValue = float.Parse(ShopManager.maxCharisma);
        float earlyVG = (ShopManager.Instance.nowCharisma - _increase) / totalValue;
        float currVG = (ShopManager.Instance.nowCharisma) / totalValue;

        ProgAni.startValue = earlyVG;
        ProgAni.endValue = currVG;
    }

    void OnProgAniTimeChange(float normalTime)
    {
        numberLabel.text = string.Format("+{0}", (int)(_increase * normalTime));    //수치 조절
    }

    /// <summary>
    /// The value is rounded to a whole percent and capped, so 0.987 shows 99% and 1.004 shows 100%.
    /// </summary>
    void OnProgAniProgressChange(float value)
    {
        numberLabel.text = string.Format("{0}%", (int)Mathf.Min(100, Mathf.Round(value * 100)));  //퍼센트 표기 최대 100까지만 허용
    }

    /// <summary>
    /// Keeps the message hidden for the wait, then fades it in over about one second, because
    /// totalTime adds deltaTime until it reaches 1.
    /// </summary>
    IEnumerator textAlphaAni(float time)
    {
        messageLabel.canvasRenderer.SetAlpha(0);
        yield return new WaitForSeconds(time);

        float totalTime = 0;
        while (totalTime < 1)
        {
            totalTime += Time.deltaTime;
            messageLabel.canvasRenderer.SetAlpha(Mathf.Lerp(0, 1, totalTime));
            yield return new WaitForEndOfFrame();
        }

        isAniEnd = true;
    }

    /// <summary>
    /// Stops the fade, jumps the progress bar to its end, and shows the message fully, leaving the
    /// popup ready to close.
    /// </summary>
    public void SkipAni()
    {
        if (textAlpha_routine != null)
        {
            StopCoroutine(textAlpha_routine);
        }
        ProgAni.Skip();

        messageLabel.canvasRenderer.SetAlpha(1);
        isAniEnd = true;
    }

    public void ScreenTouch()
    {
        if (isAniEnd)
        {
            EndLayer();
        }
        else
        {
            SkipAni();
        }
    }

}
