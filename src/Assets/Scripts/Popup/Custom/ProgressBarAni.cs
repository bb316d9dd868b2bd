using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

// Fills the bar from startValue to endValue over time once enabled, reporting each value.
public class ProgressBarAni : MonoBehaviour
{
    public Image bar;
    public float time = 1f;
    public float startValue;
    public float endValue;

    public event Action<float> OnProgressChange;

    void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return null;  // the owners set the values in their own OnEnable
        // t / time runs from 0 up to just below 1. With time 1 and 0.25 s frames, the values are
        // 0, .25, .5 and .75, then exactly endValue. If time is 0 or less, only endValue is set.
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            setValue(Mathf.Lerp(startValue, endValue, t / time));
            yield return null;
        }
        setValue(endValue);
    }

    /// <summary>
    /// Stops the fill and jumps straight to endValue.
    /// </summary>
    public void Skip()
    {
        StopAllCoroutines();
        setValue(endValue);
    }

    void setValue(float value)
    {
        bar.fillAmount = value;
        if (OnProgressChange != null) OnProgressChange(value);
    }
}
