/*
 * Shows an unlocked illustration full-screen, with buttons to share it on Twitter for gold and,
 * for endings, to replay the story. The data comes from the illust_data XML list, matched either
 * by resource name or by type and story number; the type lookup builds the share text and reward
 * and passes them to the name-based setup. Opening the popup marks the illustration as unlocked
 * and hides the share button if it was already shared. Tapping the illustration toggles the
 * buttons, posting runs through the Android Twitter manager, and a successful post pays the reward
 * and records the share.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class illustSharePopup : mLayer
{
    private const string commonDataPath = "xml/data/popup/"; // xml/data/popup/illust_data.xml
    private const string commonResPath = "share/illust_share/"; // Resources.Load(commonResPath+resName)

    /// <summary>
    /// One record from illust_data. Type holds a Type enum value as an integer, and shareReward is
    /// a string that is converted with int.Parse.
    /// </summary>
    public class IllustData
    {
        public int Type;
        public int StoryNumber;
        public string resName = string.Empty;
        public string shareResName = string.Empty;
        public string shareMent = string.Empty;
        public string shareReward = "0";
    }

    /// <summary>
    /// Values match the integers stored in IllustData.Type.
    /// </summary>
    public enum Type
    {
        NormalDate = 0,
        SpecialDate = 1,
        Ending = 2
    }

    /// <summary>
    /// Cached record. The name-based setup rereads the XML only when the cached resName differs
    /// from the requested name.
    /// </summary>
    private IllustData _data = null;
    public Illust illust;
    public GameObject Btns;
    public GameObject twitBtn;
    public GameObject replayBtn;
    public string twitRewardGold = "0";
    public Text twitGoldLabel;

    public string IllustName = string.Empty;
    public string ShareMent = string.Empty;
    private bool isSharing = false;

    void Awake()
    {
        illust._OnTouch = OnScreenTouch;
    }

    void OnEnable()
    {
        SA_Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction += OnTwitterPost;
        SA_Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction += OnTwitterAuth;
    }

    void OnDisable()
    {
        SA_Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction -= OnTwitterPost;
        SA_Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
    }

    // 다른 컨트롤러에서 호출될 때
    public void setIllustSharePopup(string illustName, string shareMent, int reward, bool isReplay = false)
    {
        // The lookup by name uses Find, so if no record has this resName, _data is left null for
        // getShareTexture and replayBtnClick.
        IllustName = illustName;
        if (_data == null || _data.resName != illustName)
            _data = XmlParser.Read<IllustData>(commonDataPath + "illust_data").Find(d => d.resName == illustName);
        Singleton<DataTable>.Instance.UnlockIllustList.addItem(illustName);
        // The share button shows only for illustrations not yet in SharedIllustList, and
        // twitReward adds to that list, so each illustration pays at most once.
        twitBtn.SetActive(!Singleton<DataTable>.Instance.SharedIllustList.ContainsItem(illustName));

        twitRewardGold = reward.ToString();

        // set ment
        ShareMent = shareMent;

        if (twitGoldLabel != null)
        {
            twitGoldLabel.text = "+" + twitRewardGold;
        }

        if (replayBtn != null)
        {
            replayBtn.SetActive(isReplay);
        }

        illust.setIllust(illustName);
    }

    // 일러스트 통해서 호출되는 부분.
    public void setIllustSharePopup(Type type, int StoryNumber, bool isReplay = false)
    {
        // Linear search over the XML records; the first record whose type and story number both
        // match is used.
        List<IllustData> illustMetaData = XmlParser.Read<IllustData>(commonDataPath + "illust_data");

        _data = null;
        for (int i = 0; i < illustMetaData.Count; i++)
        {
            if (
                illustMetaData[i].Type == (int)type
                && illustMetaData[i].StoryNumber == StoryNumber
            )
            {
                _data = illustMetaData[i];
                break;
            }
        }

        if (_data != null)
        {
            // The share text is the record's message plus a space and a link.
            string newMent = string.Format("{0} {1}", _data.shareMent, "https://game.example/share");
            // shareReward is converted here; for example "100" becomes a label of "+100".
            setIllustSharePopup(_data.resName, newMent, int.Parse(_data.shareReward), isReplay);
        }
        else
        {
            Debug.LogError(string.Format("illustSharePopup setIllustSharePopup error. invalid data. type:{0} / storyNumber:{1}",
                                         type.ToString(),
                                         StoryNumber));
        }
    }

    /// <summary>
    /// Set as the illustration's touch callback in Awake; each touch shows or hides the button
    /// group and plays a click sound.
    /// </summary>
    void OnScreenTouch()
    {
        Btns.SetActive(!Btns.activeSelf);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }

    /// <summary>
    /// Loads the share image named by _data.shareResName. When resources come from bundles, it
    /// loads from the "share" bundle with a ".png" suffix; otherwise it loads through Resources
    /// under share/illust_share/. The sprite's texture is what gets posted.
    /// </summary>
    Texture2D getShareTexture()
    {
        Sprite shareSprite;
        if (Singleton<baseObj>.Instance.IsResourceFromBundle == true)
        {
            AssetBundle ab = Singleton<AdvancedBundleManager>.Instance.getAssetBundle("share");
            shareSprite = ab.LoadAsset<Sprite>(_data.shareResName + ".png");
        }
        else
        {
            shareSprite = Resources.Load<Sprite>(commonResPath + _data.shareResName);
        }

        return shareSprite.texture;
    }

    public void twitBtnClick()
    {
        if (isSharing == false)
        {
            isSharing = true;
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
            StartCoroutine("unlockShare");

            ShareTwit();
        }
    }

    IEnumerator unlockShare()
    {
        yield return new WaitForSeconds(1.0f);
        isSharing = false;
    }

    void twitReward()
    {
        // Records the share, pays the gold parsed from twitRewardGold, shows the reward popup and
        // hides the button.
        Singleton<DataTable>.Instance.SharedIllustList.addItem(IllustName);
        GoldManager.gainGold(int.Parse(twitRewardGold));
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldRewardPopup(int.Parse(twitRewardGold)), Singleton<MasterPopUpManager>.Instance.UIroot);
        twitBtn.SetActive(false);
    }

    #region Example

    void ShareTwit()
    {
        var tex = getShareTexture();
        tex.Apply();
        TwitterSendImage(ShareMent, tex);
    }

    void OnTwitterAuth(TWResult res)
    {
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);

        if (res.IsSucceeded == true)
        {
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("앱 인증 성공.\n다시 시도해 주세요."), Singleton<MasterPopUpManager>.Instance.UIroot);
        }
        else
        {
            if (SA_Singleton<AndroidTwitterManager>.Instance.IsAuthed == true)
            {
                SA_Singleton<AndroidTwitterManager>.Instance.LogOut();
            }
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("앱 인증 실패.\n다시 시도해 주세요."), Singleton<MasterPopUpManager>.Instance.UIroot);
        }
    }

    void OnTwitterPost(TWResult res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);

        if (res.IsSucceeded == true)
        {
            twitReward();
        }
        else
        {
            if (SA_Singleton<AndroidTwitterManager>.Instance.IsAuthed == true)
            {
                SA_Singleton<AndroidTwitterManager>.Instance.LogOut();
            }
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("포스팅 실패.\n다시 시도해 주세요."), Singleton<MasterPopUpManager>.Instance.UIroot);
        }
    }

    void OnTwitterPost(ISN_Result res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            twitReward();
        }
        else
        {
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("아이폰 설정에서 트위터 계정을 확인해주세요."), Singleton<MasterPopUpManager>.Instance.UIroot);
        }
    }

    /// <summary>
    /// When the user is not authed, this only starts authentication; the post is not sent until the
    /// user taps share again.
    /// </summary>
    void TwitterSendImage(string message, Texture2D tex)
    {
        if (SA_Singleton<AndroidTwitterManager>.Instance.IsAuthed == false)
        {
            SA_Singleton<AndroidTwitterManager>.Instance.AuthenticateUser();
        }
        else
        {
            SA_Singleton<AndroidTwitterManager>.Instance.Post(message, tex);
        }
    }

    #endregion

    #region Buttons

    public void replayBtnClick()
    {
        // Only the Ending type is handled. It builds a story Logic for endings, registers an
        // OnEndUI handler that pops the scene when the story ends, and then starts the ending with
        // the record's story number.
        Type type = (Type)_data.Type;

        switch (type)
        {
            case Type.Ending:
                // ending
                BoySelectManager.Logic logic = new BoySelectManager.Logic(FlowManager.STORYTYPE.Ending, 1);
                Singleton<FlowManager>.Instance.OnEndUI += delegate ()
                {
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
                };
                logic.goEndingStory(_data.StoryNumber, true);
                break;

            default:
                // Other illustration types only log an error.
                Debug.LogError("unsupport illustType : " + type.ToString());
                break;
        }
    }

    #endregion
}
