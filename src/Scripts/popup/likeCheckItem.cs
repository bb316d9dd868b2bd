/*
 * Shows one row of a boy's affection progress toward his ending: number, portrait, name, a
 * not-enough or complete marker and an animated percent bar that refills each time the row is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class likeCheckItem : MonoBehaviour
{
    public int bIdx;
    public Text bNumber;

    public ImagePool imgPool;
    public Image Icon;
    public Text bName;

    public GameObject NotEnough;
    public GameObject Complete;

    public ProgressBarAni ProgAni;
    public Text Percent;

    void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        ProgAni.OnProgressChange += OnProgressChange;
        updateLikeCheckItem();
    }

    void OnDisable()
    {
        ProgAni.OnProgressChange -= OnProgressChange;
    }

    public void Init()
    {
        // bIdx is zero-based; the displayed number and the portrait name both use bIdx + 1.
        bNumber.text = (bIdx + 1).ToString();
        Icon.overrideSprite = imgPool.getImage("profilebox_m" + (bIdx + 1));
        bName.text = Singleton<DataTable>.Instance.BoyNames[bIdx];
    }

    public void updateLikeCheckItem()
    {
        int score = Singleton<DataTable>.Instance.BoyLikeScores[bIdx];
        int endingNeed = int.Parse(Singleton<DataTable>.Instance.EndingScore[bIdx]);
        bool lack = score < endingNeed;

        NotEnough.SetActive(lack);
        Complete.SetActive(!lack);

        // For example, a score of 30 against a need of 120 gives 0.25; scores above the need give
        // values above 1.
        float ScoreRate = (float)score / endingNeed;
        ProgAni.startValue = 0;
        ProgAni.endValue = ScoreRate;
    }

    void OnProgressChange(float value)
    {
        // The percent is capped at 100; for example, a value of 1.3 rounds to 130 and is shown as
        // 100%.
        Percent.text = string.Format("{0}%", (int)Mathf.Min(100, Mathf.Round(value * 100.0f)));
    }
}
