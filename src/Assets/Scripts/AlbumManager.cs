/*
 * Drives an album screen that shows one character per page: profile text and images, three
 * illustrations shown or locked by unlock state, and a secret-interview entry. Profile and
 * illustration records are read from XML in Awake. Each page switch reported by the tab group
 * refills all widgets from the list entry at that page index. The static startPage carries the
 * last page across visits until EndScene resets it, while illustration clicks and the interview
 * button act on whichever tab is active at the time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbumManager : mScene
{
    private const string commonResPath = "album/";

    private const string commonDataPath = "xml/data/album/";

    public GameObject tip;

    public GameObject light;

    private List<ProfileData> profileData;

    private List<IllustData> illustData;

    public GameObject NumberObj;

    public Text Number;

    public Image profileImage;

    public GameObject InfoObj;

    public Text Name;

    public Text EngName;

    public Text Age;

    public Text Body;

    public Text Personality;

    public Text Detail;

    public mToggleGroup selectTab;

    public Image[] illustImgs;

    public GameObject[] illustLocks;

    public GameObject[] PostObj;

    public Image[] PostPaper;

    public Text tapeName;

    public static int startPage;

    /// <summary>
    /// Five folders mean page indexes must stay in 0..4, and profileData, illustData and the
    /// DataTable lists are indexed the same way, so each needs at least that many entries.
    /// </summary>
    private string[] folder = new string[5]
    {
        "b1/",
        "b2/",
        "b3/",
        "b4/",
        "b5/"
    };

    /// <summary>
    /// Suppresses the button sound for the first OnPageChange, which is the one fired by
    /// selectToggle in Start, so entering the scene is silent while later tab changes click.
    /// </summary>
    private bool startMute = true;

    private int curPage => selectTab.getActiveToggleIdx();

    private void Awake()
    {
        profileData = XmlParser.Read<ProfileData>(commonDataPath + "album_profile");
        illustData = XmlParser.Read<IllustData>(commonDataPath + "album_illust");
    }

    private void Start()
    {
        BaseManager.ActiveBanner();
        BC21ADLib.HideADIcon();
        selectTab.selectToggle(startPage);
        Singleton<baseObj>.Instance.playMusic("his_bgm");
    }

    public void OnPageChange(int pIdx)
    {
        // Storing the page in the static field lets the album reopen on this page, unless EndScene
        // has reset it first.
        startPage = pIdx;
        NumberObj.SetActive(false);
        InfoObj.SetActive(false);
        for (int i = 0; i < PostObj.Length; i++)
        {
            PostObj[i].SetActive(false);
        }
        Number.text = (pIdx + 1).ToString();
        // Asset names use the one-based page number, so pIdx 2 loads album/b3/profile_p16_c3.
        profileImage.overrideSprite = ImageLoad("profile_p16_c" + (pIdx + 1), folder[pIdx]);
        PostPaper[0].overrideSprite = ImageLoad("paper_p16_p" + (pIdx + 1), folder[pIdx]);
        PostPaper[1].overrideSprite = ImageLoad("paper_p16_a" + (pIdx + 1), folder[pIdx]);
        ProfileUpdate(profileData[pIdx]);
        IllustUpdate(pIdx);
        SecretInterviewUpdate(pIdx);
        tapeName.text = Singleton<DataTable>.Instance.BoyNames[pIdx];
        NumberObj.SetActive(true);
        InfoObj.SetActive(true);
        for (int j = 0; j < PostObj.Length; j++)
        {
            PostObj[j].SetActive(true);
        }
        if (!startMute)
        {
            Singleton<baseObj>.Instance.playBtnSound();
        }
        else
        {
            startMute = false;
        }
    }

    private void ProfileUpdate(ProfileData data)
    {
        Name.text = data.Name;
        EngName.text = data.EngName;
        Age.text = data.Age;
        Body.text = data.Body;
        Personality.text = data.Personality;
        Detail.text = data.Detail;
    }

    private void IllustUpdate(int bIdx)
    {
        // Keys are checked in the order normal date, special date, ending, which matches
        // illustImgs and illustLocks slots 0, 1, 2 and the idx values handled in IllustClick.
        string[] array = new string[3]
        {
            illustData[bIdx].NmDate,
            illustData[bIdx].SpDate,
            illustData[bIdx].Ending
        };
        for (int i = 0; i < array.Length; i++)
        {
            bool b = Singleton<DataTable>.Instance.UnlockIllustList.ContainsItem(array[i]);
            illustImgs[i].overrideSprite = loadIllustPicture(i + 1, bIdx, !b);
            illustLocks[i].SetActive(!b);
        }
    }

    private Sprite loadIllustPicture(int picNum, int bIdx, bool isLock)
    {
        // Unlocked slot 2 on page index 0 gives picture_p16_2_1, while a locked slot uses
        // picture_p16_1_<page>_lock whatever its slot number.
        string imgName = (!isLock) ? ("picture_p16_" + picNum + "_" + (bIdx + 1)) : ("picture_p16_1_" + (bIdx + 1) + "_lock");
        return ImageLoad(imgName, folder[bIdx]);
    }

    private Sprite ImageLoad(string imgName, string subFolder = "")
    {
        // Resources.Load returns null when no sprite exists at the path, so overrideSprite becomes
        // null and the Image falls back to its own sprite.
        return Resources.Load<Sprite>(commonResPath + subFolder + imgName);
    }

    public void IllustClick(int idx)
    {
        // The popup takes a one-based character number, so the first tab gives 1.
        int boyNum = curPage + 1;
        if (idx != 0)
        {
            if (idx != 1)
            {
                if (idx != 2)
                {
                    Debug.LogError("AlbumManager IllustClick idx error. : " + idx);
                }
                else
                {
                    // Only the ending popup passes the extra true argument.
                    Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setIllustSharePopup(illustSharePopup.Type.Ending, boyNum, true));
                }
            }
            else
            {
                Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setIllustSharePopup(illustSharePopup.Type.SpecialDate, boyNum));
            }
        }
        else
        {
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setIllustSharePopup(illustSharePopup.Type.NormalDate, boyNum));
        }

        Singleton<baseObj>.Instance.playBtnSound();
    }

    private void SecretInterviewUpdate(int bIdx)
    {
        bool isOpen = Singleton<DataTable>.Instance.IsOpenSecretInterview[bIdx];
        light.SetActive(isOpen);
        // Hiding the tip on each page change keeps a tip raised on a locked page from carrying
        // over to the next page.
        tip.SetActive(false);
    }

    public void OnSecretInterviewClick()
    {
        bool isOpen = Singleton<DataTable>.Instance.IsOpenSecretInterview[curPage];
        if (isOpen)
        {
            goSecretInterview(curPage);
        }
        else
        {
            // Deactivating before activating restarts the tip even when it is already visible,
            // because Unity runs OnDisable and OnEnable again.
            tip.SetActive(false);
            tip.SetActive(true);
        }
        Singleton<baseObj>.Instance.playBtnSound();
    }

    private void goSecretInterview(int bIdx)
    {
        DialogueManager.setStory(FlowManager.STORYTYPE.SecretInterview, "secret_interview_" + (bIdx + 1));
        // The handler pops the story scene once the dialogue ends, returning to this album. It is
        // subscribed before the push so it is in place when the story scene starts.
        DialogueManager.OnEndDialogue += delegate
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
        };
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
    }

    public override void EndScene()
    {
        base.EndScene();
        // Resetting here means the next fresh visit opens on the first page.
        startPage = 0;
    }

    public class ProfileData
    {
        public string Name;
        public string EngName;
        public string Age;
        public string Body;
        public string Personality;
        public string Detail;
    }

    public class IllustData
    {
        public string NmDate = string.Empty;
        public string SpDate = string.Empty;
        public string Ending = string.Empty;
    }
}
