/*
 * Shows a story cover screen before a scene change. A caller first stores the story type, number
 * and next scene in static fields. When the scene starts, a cover table is read from XML once into
 * a static dictionary and looked up by type name plus number to fill the caption, title,
 * background and music. Each touch then either fades to the next extra cover or replaces this
 * scene with the stored next scene. Because the table and the selection are static, setCover(type,
 * num, next) must run before this scene's Start reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CoverManager : mScene
{
    #region 테이블
    private const string commonDataPath = "xml/data/cover/";

    /// <summary>
    /// One row of the cover XML; isSecondCover above zero makes touches step through the covers
    /// array before leaving.
    /// </summary>
    public class StoryCoverData
    {
        public string storyType = string.Empty;
        public int storyNumber;
        public string caption = string.Empty;
        public string titleText = string.Empty;
        public string BgImg = string.Empty;
        public string BGM = string.Empty;
        public int isSecondCover;
    }
    /// <summary>
    /// Keyed by the storyType text plus storyNumber, e.g. "NmEpisode" and 3 give "NmEpisode3";
    /// static, so later cover scenes reuse the first load.
    /// </summary>
    private static Dictionary<string, StoryCoverData> CoverData;


    private void Init()
    {
        if( CoverData == null)
        {
            List<StoryCoverData> list = XmlParser.Read<StoryCoverData>(commonDataPath + "cover_data");

            if (list != null)
            {
                CoverData = new Dictionary<string, StoryCoverData>();
                for (int i = 0; i < list.Count; i++)
                {
                    // Each type-and-number pair must be unique, because Dictionary.Add throws on a
                    // repeated key.
                    CoverData.Add(list[i].storyType + list[i].storyNumber, list[i]);
                }
            }
        }

    }
    #endregion 테이블

    private static FlowManager.STORYTYPE _storyType;
    private static int _storyNum;

    public GameObject caption;//옵셔널 사항으로 없을수도 있음
    public Text captionText;
    public Text titleText;
    public Image coverImg;
    public Animator fadeAnim;

    public GameObject[] covers;
    private int coverIdx;

    /// <summary>
    /// Scene used when no caller has set one; each static setCover call overwrites it.
    /// </summary>
    private static SceneList _nextScene=SceneList.story;
     
    void Awake()
    {
        Init();
    }
    void Start()
    {
        BC21ADLib.HideADIcon();
        setCover(_storyType.ToString()+_storyNum.ToString());
    }

    public static void setCover(FlowManager.STORYTYPE storyType, int storyNum, SceneList nextScene)
    {
        _storyType = storyType;
        _storyNum = storyNum;
        _nextScene = nextScene;
    }


    private void setCover(string key)
    {
        // A key missing from the table leaves the UI and music as they are.
        if (CoverData.ContainsKey(key))
        {
            StoryCoverData data = CoverData[key];
            // The caption is shown only when the row has caption text; an empty caption hides it.
            if (data.caption != string.Empty && caption != null)
            {
                captionText.text = data.caption;
                caption.SetActive(true);
            }
            else if (caption != null)
                caption.SetActive(false);

            titleText.text = data.titleText;
            coverImg.overrideSprite = loadCoverImg(data.BgImg);

            Singleton<baseObj>.Instance.playMusic(data.BGM);
        }
    }

    /// <summary>
    /// 노멀, 한정화, 엔딩용 그림을 loadImage한다. 리소스파일로부터
    /// </summary>
    private Sprite loadCoverImg(string imgName)
    {
        Sprite sprite;
        // Bundle assets are looked up by file name with a .png suffix, while Resources paths take
        // a bg/ folder prefix and no extension.
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
        {
            AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle("bg");
            sprite = bundle.LoadAsset<Sprite>(imgName + ".png");
        }
        else
            sprite = Resources.Load<Sprite>("bg/" + imgName);

        return sprite;
    }

    //화면 터치시
    public void ScreenTouch()
    {
        // With covers.Length 2, the first touch moves coverIdx from 0 to 1 and fades to covers[1];
        // the second makes it 2, which is not below 2, so the next scene replaces this one.
        if (CoverData[_storyType.ToString() + _storyNum.ToString()].isSecondCover > 0)
        {
            coverIdx++;

            if (coverIdx < covers.Length)
            {
                StartCoroutine(coverChange(coverIdx));
            }
            else
            {
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, _nextScene.ToString());
            }
        }
        else
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, _nextScene.ToString());
        }

    }

    IEnumerator coverChange(int coverIdx)
    {
        // Waits the length of the fadeout clip so the swap happens while the screen is covered,
        // then activates only the chosen cover before fading back in.
        fadeAnim.SetTrigger("fadeout");
        yield return new WaitForSeconds(commonMethod.GetAnimationClip(fadeAnim, "fadeout").length);

        for (int i = 0; i < covers.Length; i++)
        {
            if(i == coverIdx)
                covers[i].SetActive(true);
            else
                covers[i].SetActive(false);
        }
        fadeAnim.SetTrigger("fadein");
    }

    public override void EndScene()
    {
        // Stops any running dialogue before the base scene teardown.
        DialogueManager.QuitForced();
        base.EndScene();
    }
}
