/*
 * Runs the boy selection screen for an episode or an ending. A static Logic, set before the scene
 * loads, holds the XML row for the chosen story type and number. Start uses that row to fill the
 * title, bottom box, button text, background and per-boy lines. Picking a boy toggle swaps the
 * pooled character, name image and speech bubble behind a focus animation. The go button either
 * starts the story for the selected boy at once or, for endings, opens a confirmation popup whose
 * callback starts the ending story; both record the choice in the event flow before the scene
 * switch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class BoySelectManager : mScene
{
    public Transform characterObj;
    public CharacterPool chPool;//캐릭터 풀
    public Image chName;//남자 이름
    public ImagePool chNameImgs;//남자이름 풀
    public mToggleGroup boyToggles;//토글
    public Animator ChangeAnim;//애니매이션
    public GraphicRaycaster UIRaycaster;//레이케스트
    public Title title;
    public PDbox bottomBox;
    public Text buttonText;

    public GameObject nmEndingBtn;

    public Image bgImg;
    public GameObject bubble;//말풍선
    public Text bubbleText;

    public EndingSelectPopup endSelPop;

    //로직
    public class Logic
    {
        private const string commonDataPath = "xml/data/boyselect/";

        /// <summary>
        /// Takes the first row whose StoryType text and StoryNumber both match; with no match
        /// selectData stays null.
        /// </summary>
        public Logic(FlowManager.STORYTYPE type, int num)
        {
            List<dataClass> xmlList = XmlParser.Read<dataClass>(commonDataPath + "boyselect_data");
            for (int i = 0; i < xmlList.Count; ++i)
            {
                if (xmlList[i].StoryType == type.ToString() && xmlList[i].StoryNumber == num)
                {
                    selectData = xmlList[i];
                    return;
                }
            }
            selectData = null;
        }

        public dataClass selectData { get; private set; }

        // 일반 에피소드 or 한정 이벤트
        public void goStory(int StoryNum) 
        {
            // The dialogue key is the row's xmlPattern followed by the story number, e.g. a
            // pattern "ep" and number 2 give "ep2".
            string key = selectData.xmlPattern + StoryNum;
            DialogueManager.setStory(selectData.StoryType, key);
            // Subscribes the flow's end check so it runs when this dialogue ends.
            DialogueManager.OnEndDialogue += Singleton<FlowManager>.Instance.EndCheckPoint;
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.story.ToString());
        }

        //엔딩, 앨범에서 보는 경우 isAlbum
        public void goEndingStory(int StoryNum, bool isAlbum = false)
        {
            string key = selectData.xmlPattern + StoryNum;
            DialogueManager.setStory(selectData.StoryType, key);
            if (isAlbum == false)
            {
                // Added before EndCheckPoint, this handler marks ending StoryNum complete and
                // queues the illustration share popup when the dialogue ends.
                DialogueManager.OnEndDialogue += () =>
                {
                    if (Singleton<DataTable>.Instance.IsCompleteEnding[StoryNum] == false)
                    {
                        Singleton<DataTable>.Instance.IsCompleteEnding[StoryNum] = true;
                    }
                    Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setIllustSharePopup(illustSharePopup.Type.Ending, StoryNum, false), null);
                };
                DialogueManager.OnEndDialogue += Singleton<FlowManager>.Instance.EndCheckPoint;
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.story.ToString());
            }
            else
            {
                // Album replays only push the story scene and add no end handlers, so completion
                // flags and the flow are left untouched.
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
            }
        }

        public class dataClass
        {
            public int StoryNumber;
            public string StoryType = FlowManager.STORYTYPE.NmEpisode.ToString();
            public string xmlPattern = string.Empty;
            public string mainTitle = string.Empty;
            public string subTitle =string.Empty;
            public string PDTag=string.Empty;
            public string PDMent = string.Empty;
            public string GoBtnName = string.Empty;
            /// <summary>
            /// Each read parses mentDataXml again and copies the str values in file order, which is
            /// why setBoySelect keeps the result in mentArray.
            /// </summary>
            public string[] mentList
            {
                get
                {
                    List<commonClass.stringXml> xmlList = XmlParser.Read<commonClass.stringXml>(commonDataPath+mentDataXml);
                    List<string>  list =new List<string>();
                    for (int i = 0; i < xmlList.Count; ++i)
                    {
                        list.Add(xmlList[i].str);
                    }
                    return list.ToArray();
	            }
            }
            public string bgImg = string.Empty;
            public string mentDataXml = string.Empty;
        }
    }


    public static Logic logic;//프로퍼티는 중간에 세이브없이 toBoySelect로 돌아오는것때문에 static으로 했습니다.

    private string[] mentArray;//대사 배열

    //현재 선택된 보이 Idx
    private int nowSelected
    {
        // Zero-based index of the active toggle; the go actions use this plus one as the story
        // number.
        get { return boyToggles.getActiveToggleIdx(); }
    }

    private bool startMute = true;
	
    void Awake()
    {
        // Doubles the focus animation speed; OnSelectBoy_process divides the clip length by this
        // to wait the real play time.
        ChangeAnim.speed = 2;
    }

    void Start()
    {
        BC21ADLib.HideADIcon();
        if (logic != null)
        {
            setBoySelect(logic.selectData);
        }
        else
        {
            Debug.LogError("BoySelectManager Start logic is null");
        }
    }

    void OnDestroy()
    {
        // Clearing the static selection on destroy means each visit needs a fresh Logic assigned
        // before Start.
        logic = null;
    }
    #region UI
    /// <summary>
    /// 콘텐츠에 맞게 UI세팅, 타이틀,하단박스,텍스트, 엔딩인경우 엔딩스코어대비 토글 on/off 판단
    /// </summary>
    /// <param name="data"></param>
    private void setBoySelect(Logic.dataClass data)
    {
        title.setTitle(data.mainTitle, data.subTitle);
        bottomBox.setBox(data.PDTag, data.PDMent);
        buttonText.text = data.GoBtnName;

        BgChange(data.bgImg);

        // mentArray is indexed by boy index, so the XML must list one line per toggle in toggle
        // order.
        mentArray = data.mentList;//대사 받음

        //엔딩이면 엔딩스코어에 따른 토글 on/off
        if (Singleton<FlowManager>.Instance.getStoryType(data.StoryType) == FlowManager.STORYTYPE.Ending)
        {
            nmEndingBtn.SetActive(true);

            // Only the first five boys are checked; a boy whose like score is below his ending
            // score, e.g. 40 against 50, has his toggle turned off.
            for (int i = 0; i < 5; ++i)
            {
                int boylikeScore = Singleton<DataTable>.Instance.BoyLikeScores[i];
                // EndingScore entries must be integer text, or int.Parse throws.
                int endingScore = int.Parse(Singleton<DataTable>.Instance.EndingScore[i]);

                //flag가 true일때 토글 off
                bool flag = boylikeScore < endingScore;

                if (flag)
                {
                    boyToggles.toggles[i].ToggleOff();
                }
            }

        }else{
            nmEndingBtn.SetActive(false);
        }

        //활성화된 토글로 이동
        for (int i = 0; i < boyToggles.toggles.Count; ++i)
        {
            // Selects the first toggle still enabled; if every toggle is off, nothing is selected.
            if (boyToggles.toggles[i].isEnable)
            {
                boyToggles.selectToggle(i);
                break;
            }
        }
		}
		  #endregion

    /// <summary>
    /// 배경변경
    /// </summary>
    private void BgChange(string imgName)
    {
        Sprite sprite;
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
        {
            AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle("bg");
            sprite = bundle.LoadAsset<Sprite>(imgName + ".png");
        }
        else
        {
            sprite = Resources.Load<Sprite>("bg/" + imgName);
        }
        bgImg.overrideSprite = sprite;
    }
    #region 버튼행동
    /// <summary>
    /// 남자 토글 선택시 호출됨. 장면변경행동과 대사 변경,소리발생
    /// </summary>
    public void OnSelectBoy(int bIdx)
    {
        StartCoroutine(OnSelectBoy_process(bIdx));

        // The first call is silent; each later one plays the button sound.
        if (startMute == false)
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
        else
            startMute = false;
    }

    /// <summary>
    /// 남자 토글 선택 행동
    /// </summary>
    private IEnumerator OnSelectBoy_process(int bIdx)
    {
        bubble.SetActive(false);

        // The pool is keyed by character index, which CharacterManager derives from the boy index
        // before the pool places that character under characterObj.
        int chIdx = Singleton<CharacterManager>.Instance.getChIdx(bIdx);
        chPool.UnUseAllCharacter();
        chPool.UseCharacter(characterObj, chIdx);

        // Name images are numbered from 1, so boy 0 uses "bg_p12_name1".
        chName.overrideSprite = chNameImgs.getImage("bg_p12_name" + (bIdx + 1));//해당 보이이름을 준다.

        // PlayInFixedTime restarts focus_in from its beginning even when a boy is picked
        // repeatedly.
        ChangeAnim.PlayInFixedTime("focus_in");
        //이때 bubble은 완전히 숨겨져 있는 상태

        yield return new WaitForSeconds(commonMethod.GetAnimationClip(ChangeAnim, "focus_in").length / ChangeAnim.speed);

        // With speed 2, a 1-second focus_in clip means the bubble appears after 0.5 seconds with
        // the new boy's line.
        bubbleText.text = mentArray[bIdx];//캐릭터의 멘트로 설정
        bubble.SetActive(true);//BubbleFX
    }

    public void GoBtnClick()
    {
        if (Singleton<FlowManager>.Instance.getStoryType(logic.selectData.StoryType) == FlowManager.STORYTYPE.Ending)
        {
            // The popup receives EndingProcess as its callback plus the current selection, so the
            // ending story is started through that callback rather than here.
            endSelPop.setEndingSelectPopup(EndingProcess, nowSelected);
            Singleton<MasterPopUpManager>.Instance.openPopUp(endSelPop);
        }
        else//에피소드
        {

            GoProcess();
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
        }
    }

    private void GoProcess()//플로우에 의해 스타트가 호출된 경우
    {
        int StoryNum = nowSelected + 1;
        // State and ChoiceIdx are set before goStory switches scenes; toggle 0 records choice 1.
        Singleton<DataTable>.Instance.EventFlow.State = DataTable.mEventFlow.FlowState.play;
        Singleton<DataTable>.Instance.EventFlow.ChoiceIdx = StoryNum;
        logic.goStory(StoryNum);
    }

    private void EndingProcess()//플로우에 의해 엔딩스타트가 호출된 경우.
    {
        int StoryNum = nowSelected + 1;
        Singleton<DataTable>.Instance.EventFlow.State = DataTable.mEventFlow.FlowState.play;
        Singleton<DataTable>.Instance.EventFlow.ChoiceIdx = StoryNum;
        // Same bookkeeping as GoProcess, then the ending path that marks completion when the
        // dialogue ends.
        logic.goEndingStory(StoryNum);
    }

    public void GoNmEndingClick()
    {
        // Opens the normal-ending popup with a rich-text message whose first line is colored.
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setNormalEndingPopup("<color=#BA3A55><노멀엔딩></color>\n\n마지막 촬영을\n모두와 함께 하시겠습니까?"));
    }
    #endregion
}
