using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using com.adjust.sdk;

/*
몇가지 정해진 순서대로만 돌아가는 스토리 상황들을 제어하기 위한 클래스
메인 스토리 이외의 시간선택이 필요한 스토리는 다른 곳에서 제어한다.
*/
public class FlowManager : Singleton<FlowManager> {
	const string commonXmlPath = "xml/data/flowdata/";
	/// <summary>
	/// getStoryType parses these members by name from the StoryType strings in the flow XML, so
	/// renaming a member breaks existing data. none is -1, which makes NmEpisode 0.
	/// </summary>
	public enum STORYTYPE
	{
		none = -1,
		NmEpisode,	//메인 스토리
		SpEpisode,	//스페셜 스토리
		Date,
		SpDate,
		Battle,		//시정률대결
		Ending,		//남심이 and 진심엔딩
		HisInterview,
		MyInterview,
		SecretInterview,	//트루스토리
		OffAir, //오프닝,엔딩 방송 / 퍼시 정보 / 검색어 랭킹
        Prologue
	}

	//챕터 => 챕터내 체크포인트들 => 체크포인트에 해당하는 ChapterData 정보 리스트
	Dictionary<string, List<ChapterData>> _ChapterData;
	List<string> ChapterKeyList;//dictionary로 보유하고 있는 데이터를 체크포인트(키)별로 정보를 뽑아두는 리스트

	public class ChapterData
	{
		public string ChapterKey		= string.Empty;
		public string CheckPointKey		= string.Empty;
		public string StoryType			= STORYTYPE.NmEpisode.ToString();
		public int StoryNumber	= 0;
		public string xmlFile			= string.Empty;

		public ChapterData() {}
		/// <summary>
		/// Copies every field. EndCheckPoint keeps the copy because curData is replaced while the
		/// checkpoint is being closed.
		/// </summary>
		public ChapterData clone() {
			ChapterData copyData = new ChapterData();
			copyData.ChapterKey = this.ChapterKey;
			copyData.CheckPointKey = this.CheckPointKey;
			copyData.StoryType = this.StoryType;
			copyData.StoryNumber = this.StoryNumber;
			copyData.xmlFile = this.xmlFile;
			return copyData;
		}
	}

	//UI가 활성화 될 때 호출 해줄 함수
	public UnityAction OnEndUI;

	//현재 데이터. 데이터 파싱된것중 유저가 진행중인것을 보유
	public ChapterData curData;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Whenever saved data loads, curData is rebuilt from the saved chapter and checkpoint keys.
	/// </summary>
	void OnEnable()
	{
		//데이터 로드 끝났을때 재설정
		Singleton<DataTable>.Instance.OnDataLoaded += setCurData;
	}

	void OnDisable()
	{
		//AppCore의 FlowManager가 꺼지기 전에 Singleton이 파괴될 수 있음
		if (Singleton<DataTable>.Instance != null)
		{
			Singleton<DataTable>.Instance.OnDataLoaded -= setCurData;
		}
	}

	/// <summary>
	/// Parses the XML only once. ChapterKeyList keeps chapters in the order they first appear in
	/// the XML, and each chapter's list keeps its checkpoints in XML order. Chapter and checkpoint
	/// advancement follow exactly these orders.
	/// </summary>
	void Init ()
	{
		//챕터 파싱결과 스토리타입 / 체크포인트 순서에 맞게 정렬해 둠
		if (Singleton<FlowManager>.Instance._ChapterData == null)
		{
			Singleton<FlowManager>.Instance._ChapterData = new Dictionary<string, List<ChapterData>>();
			Singleton<FlowManager>.Instance.ChapterKeyList = new List<string>();

			List<ChapterData> parsedData = XmlParser.Read<ChapterData>(commonXmlPath + "main_flow_data");

			for (int i=0;i<parsedData.Count;i++)
			{
				string ChapterKey = parsedData[i].ChapterKey;

				if (!Singleton<FlowManager>.Instance.ChapterKeyList.Contains(ChapterKey))
				{
					Singleton<FlowManager>.Instance.ChapterKeyList.Add(ChapterKey);
				}

				if (!Singleton<FlowManager>.Instance._ChapterData.ContainsKey(ChapterKey))
				{
					Singleton<FlowManager>.Instance._ChapterData.Add(ChapterKey, new List<ChapterData>());
				}

				Singleton<FlowManager>.Instance._ChapterData[ChapterKey].Add(parsedData[i]);
			}
		}

		// curData is only filled when it is null, so calling Init again never moves the player's
		// position.
		if (Singleton<FlowManager>.Instance.curData == null)
		{
			setCurData();
		}
	}

	//순차적으로 실행됨이 보장된 데이터 값으로 현재 시점의 스토리 정보를 재설정.
	public void setCurData()
	{
		//기본값은 시작지점.
		string ChapterKey = Singleton<DataTable>.Instance.MainChapterKey.data;
		// An empty saved chapter means a fresh start, so the first chapter is written back into
		// the save.
		if (ChapterKey == string.Empty)
		{
			Singleton<DataTable>.Instance.MainChapterKey.data = ChapterKey = Singleton<FlowManager>.Instance.ChapterKeyList[0];
		}
			
		List<ChapterData> curChapterDatas = Singleton<FlowManager>.Instance._ChapterData[ChapterKey];

		//체크포인트
		string CheckPointKey = Singleton<DataTable>.Instance.MainCheckPointKey.data;
		// An empty saved checkpoint defaults to the chapter's first checkpoint, which is also
		// written back.
		if (CheckPointKey == string.Empty)
		{
			Singleton<DataTable>.Instance.MainCheckPointKey.data = CheckPointKey = curChapterDatas[0].CheckPointKey;
		}
		// The saved checkpoint key must exist in this chapter's list, because getCheckPointIdx
		// returns -1 for an unknown key.
		int curCheckPointIdx = getCheckPointIdx(curChapterDatas, CheckPointKey);


		//최종 현재 데이터
		Singleton<FlowManager>.Instance.curData = curChapterDatas[curCheckPointIdx];
	}

	//메인 플로우 각 체크포인트, 챕터별로 start 함수 동적 할당
	/*
	1. 이스터에그 : single  => secondScene
	2. 프롤로그 : boselect => single => secondScene
	3. 평일엔 : single => shop_rank => secondScene
	4. 남심&진심엔딩 : boselect
	5. 다른남자엔딩보기버튼 : single => boselect_top
	*/
	public void StartMainFlow()
	{
		// Init runs first so the chapter data and curData exist even when this is called before
		// this object's Awake.
		Init();
		StartMainChapter(Singleton<FlowManager>.Instance.curData);
	}

    /*StartMainChapter함수를 통해 시작된 메인스토리중 
    체크포인트 단위로 끝남을 설정해주는 함수. 
    1. 체크포인트 id가 하나올라감.
    2. 챕터가 끝나면 챕터 id가 하나올라가면서 챕터내 첫 챕터를 셋팅해줌
    3. 챕터가 끝나면 챕터 시작에 4마녀이벤트 화면 넘어가야 됨.
    - 그 다음 넘어가는 시점은 다시 StartMainFlow()로 */
	public void EndCheckPoint()
	{
		// The clone is taken before advancing, because EndChapter and reset replace curData. The
		// analytics switch below still needs the checkpoint that just finished.
		ChapterData prevData = Singleton<FlowManager>.Instance.curData.clone();
		//유저선택보다 이벤트 발생이 빈번한 구성이므로, 기본으로 쌓아놓음.
		//유저의 선택에 따른 이벤트 분기는 해당 스토리 진입시 임시로 쌓아 놨던 stroyChoiceIdx 모두 delete
		int storyChoiceIdx = Singleton<DataTable>.Instance.EventFlow.ChoiceIdx;
		Singleton<DataTable>.Instance.EventFlow.delete();

		//현재 진행중인 챕터정보
		string ChapterKey	= Singleton<DataTable>.Instance.MainChapterKey.data;
		string CheckPointKey = Singleton<DataTable>.Instance.MainCheckPointKey.data;
		List<ChapterData> CurChapterDatas = Singleton<FlowManager>.Instance._ChapterData[ChapterKey];

		int curCheckPointIdx = getCheckPointIdx(CurChapterDatas, CheckPointKey);

		//현재 체크포인트 +1 id를 가진 데이터일 경우 체크포인트 갱신
		int nextCheckPointIdx = curCheckPointIdx+1;
		// For example, a chapter with 3 checkpoints at index 1 moves to index 2. At index 2 the
		// chapter ends instead.
		if (nextCheckPointIdx < CurChapterDatas.Count)
		{
			//다른 스토리 진입 후 복귀시 중복 방지위해 들어오자마자 저장
			Singleton<DataTable>.Instance.MainCheckPointKey.data = CurChapterDatas[nextCheckPointIdx].CheckPointKey;

			//다음 체크파인트 데이터로 던질 함수 셋팅
			Singleton<FlowManager>.Instance.OnEndUI += () => {
				// The lambda captures this chapter's list and the next index, and runs on the next
				// EndUI.
				StartMainChapter(CurChapterDatas[nextCheckPointIdx]);
			};
		}
		else	//챕터 종료시 챕터정보 업데이트
			EndChapter(ChapterKey);
		//챕터 종료시 데이터도 저장
		commonMethod.CloudSaveAllData();

		//각 컨텐츠 종료 후
		AdjustEvent adjustEvent = null;
		// Analytics fire only for checkpoint "0" of each type (checkpoint "1" for OffAir), so they
		// fire once per story and not once per checkpoint.
		switch(getStoryType(prevData.StoryType))
		{
            case STORYTYPE.Prologue:
                if (prevData.CheckPointKey == "0")
                {
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience("프롤로그 종료 후");
                    adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_PROLOGUE");
                }
                break;
			case STORYTYPE.NmEpisode:
				if (prevData.CheckPointKey == "0")
				{
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience($"메인 에피소드 {prevData.StoryNumber} 종료 후");
					adjustEvent = adjustNmEpisode(prevData.StoryNumber);
				}

				break;
			case STORYTYPE.Battle:
				if (prevData.CheckPointKey == "0")
				{
					BecomeOfferwallAds.Instance.SendFirstTimeExperience($"시정률 대결 {prevData.StoryNumber} 종료 후");
				}
				break;
			case STORYTYPE.SpEpisode:
				if (prevData.CheckPointKey == "0")
				{
                    if (prevData.StoryNumber == 1)
                        BecomeOfferwallAds.Instance.SendFirstTimeExperience($"개별 스토리(셀카) 종료 후");
                    if (prevData.StoryNumber == 2)
                        BecomeOfferwallAds.Instance.SendFirstTimeExperience($"개별 스토리(축제) 종료 후");
				}
				break;
			case STORYTYPE.Ending://마지막이기 때문에 필요없을 수 있음.
				if (prevData.CheckPointKey == "0")
				{
					// Choice 0 is the normal ending. Choice n names BoyNames[n-1]; for example,
					// choice 2 uses BoyNames[1].
					if (storyChoiceIdx == 0)
					{
						BecomeOfferwallAds.Instance.SendFirstTimeExperience("노멀엔딩");
					}
					else
					{
						int bIdx = storyChoiceIdx-1;
						BecomeOfferwallAds.Instance.SendFirstTimeExperience($"{ Singleton<DataTable>.Instance.BoyNames[bIdx] } 엔딩");
					}
					adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_ENDING");
				}
				break;
            case STORYTYPE.OffAir:
                if (prevData.CheckPointKey == "1")
                {
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience("오프에어");
                }
                break;
		}

		//어드저스트 트래킹
		if (adjustEvent != null) Adjust.trackEvent(adjustEvent);
	}

	/// <summary>
	/// The handlers are detached before they are invoked. A handler that registers a new OnEndUI,
	/// as the SpEpisode path does, then keeps it for the next EndUI instead of running it now or
	/// losing it. Each handler runs at most once.
	/// </summary>
	public void EndUI()
	{
		//ui 꺼지는 타이밍 끝
		if (Singleton<FlowManager>.Instance.OnEndUI != null)
		{
			UnityAction onEndUI = Singleton<FlowManager>.Instance.OnEndUI;
			Singleton<FlowManager>.Instance.OnEndUI = null;
			onEndUI.Invoke();
		}
	}

	//기존에 달아뒀던 이벤트 지우는 함수.
	//규칙적인 흐름은 대부분 끝나는 애니메이션 핸들러에서 넘어가지만, 적용이 안된 스토리나 스턴 발생시 잔재 이벤트 정리용
	public void ClearEvent()
	{
		// This also drops a pending start of the next checkpoint queued by EndCheckPoint.
		Singleton<FlowManager>.Instance.OnEndUI = null;
	}

	//지금 진행중인 스토리 타입 확인용
	public STORYTYPE getStoryType(string typeStr)
	{
		// With a string, IsDefined matches member names exactly and is case-sensitive. Numeric
		// strings and unknown names return none.
		if (System.Enum.IsDefined(typeof(STORYTYPE), typeStr))
		{
			STORYTYPE returnType = (STORYTYPE)System.Enum.Parse(typeof(STORYTYPE), typeStr);
			return returnType;
		}
		else
		{
			Debug.LogError("[dev]getStoryType type error. type : " + typeStr);
			return STORYTYPE.none;
		}
	}
	public STORYTYPE getCurStoryType()
	{
		return getStoryType(Singleton<FlowManager>.Instance.curData.StoryType);
	}

	//delegate로 던져지는 UI 시작 함수. 스토리 타입에 맞게 로직 분기됨
	void StartMainChapter(ChapterData data)
	{
		STORYTYPE type = getStoryType(data.StoryType);
		//현재 챕터,체크포인트 데이터 갱신
		Singleton<FlowManager>.Instance.curData = data;


		//호출한 타입별로 로직 분기
		DataTable.mEventFlow.FlowState flowState = Singleton<DataTable>.Instance.EventFlow.State;
		switch (type)
		{
			//일반 에피소드, 시정률 대결 => single => StoryManager
		case STORYTYPE.NmEpisode:
			DialogueManager.setStory(type, data.xmlFile);
			CoverManager.setCover(type, data.StoryNumber, SceneList.story);

			// Dialogue-driven types end the checkpoint when their dialogue ends. For a battle
			// result, battle.Logic.goStory subscribes the same handler.
			DialogueManager.OnEndDialogue += EndCheckPoint;

			//백버튼 블록
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.cover.ToString());
			break;

		case STORYTYPE.Battle:
			if (flowState == DataTable.mEventFlow.FlowState.play)
			{
				DialogueManager.setStory(type, data.xmlFile);
				//커버씬
				CoverManager.setCover(type, data.StoryNumber, SceneList.story);
				//백버튼 블록
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.cover.ToString());
			}
			else if (flowState == DataTable.mEventFlow.FlowState.choice)
			{
				DialogueManager.setStory(type, data.xmlFile);
				//화면 추가
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
			}
			else
			{
				//화면 추가
				battle.Logic BattleLogic = new battle.Logic();
				// ChoiceIdx 0 plays the lose story; any other value plays the win story.
				if (Singleton<DataTable>.Instance.EventFlow.ChoiceIdx == 0)
				{
					BattleLogic.goStory(data.xmlFile, battle.Logic.Result.lose);
				}
				else	//default도 제대로 들어왔으면 무조건승리
				{
					BattleLogic.goStory(data.xmlFile, battle.Logic.Result.win);
				}
			}
			break;
			
			//진심&남심 엔딩 => boySelect
		case STORYTYPE.Ending:
			if (flowState == DataTable.mEventFlow.FlowState.play)	//남자별 엔딩보기면 player Up 없음.
			{
				BoySelectManager.Logic boyselectLogic = new BoySelectManager.Logic(type, data.StoryNumber);
				boyselectLogic.goEndingStory(Singleton<DataTable>.Instance.EventFlow.ChoiceIdx, false);
			}
			else//오픈 에피소드 꿈에서 깨자마자.
			{
				//로직생성후 전달
				BoySelectManager.logic = new BoySelectManager.Logic(type, data.StoryNumber);
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.boyselect.ToString());
			}
			break;

		case STORYTYPE.HisInterview:
			if (flowState == DataTable.mEventFlow.FlowState.play)
			{
				HisInterviewManager.Logic interviewLogic = new HisInterviewManager.Logic(data.StoryNumber);
				interviewLogic.GoStory(Singleton<DataTable>.Instance.EventFlow.ChoiceIdx);
			}
			else
			{
				//로직생성후 전달
				HisInterviewManager.logic = new HisInterviewManager.Logic(data.StoryNumber);
				//커버씬
				CoverManager.setCover(type, data.StoryNumber, SceneList.his_interview);
				
				//백버튼 블록
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.cover.ToString());
			}
			break;

		case STORYTYPE.MyInterview:
			DialogueManager.setStory(type, data.xmlFile);
			CoverManager.setCover(type, data.StoryNumber, SceneList.story);

			DialogueManager.OnEndDialogue += EndCheckPoint;

			//백버튼 블록
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.cover.ToString());
			break;

		case STORYTYPE.OffAir:
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.offair.ToString());
			break;
        case STORYTYPE.Prologue:
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.prologue.ToString());
            break;
		case STORYTYPE.SpEpisode:
			//스페셜 메뉴 들어가기 1번 , 0번 체크포인트
			if (flowState == DataTable.mEventFlow.FlowState.none)
			{
				DialogueManager.setStory(type, data.xmlFile);
				CoverManager.setCover(type, data.StoryNumber, SceneList.story);

				//스토리 진행 후 orderble ui
				Singleton<FlowManager>.Instance.OnEndUI += delegate() {
					//리플레이 했을때 이벤트 제어하기 위해 state 하나 추가
					Singleton<DataTable>.Instance.EventFlow.State = DataTable.mEventFlow.FlowState.choice;

					//로직생성후 전달
					BoySelectManager.logic = new BoySelectManager.Logic(type, data.StoryNumber);
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.boyselect.ToString());
				};

				//커버씬 후 스토리 진행 
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.cover.ToString());
			}
			else if (flowState == DataTable.mEventFlow.FlowState.choice)	//스페셜 메뉴로 for문널때
			{
					BoySelectManager.logic = new BoySelectManager.Logic(type, data.StoryNumber);
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.boyselect.ToString());
			}
			else	//저장된 체크포인으로 바로시작 할때
			{
				//유저선택보다 v이벤트 발생이 빈번한 구성이므로, EndStories()은delegate로 전달하지 않고 바로 호출
				BoySelectManager.Logic boyselectLogic = new BoySelectManager.Logic(type, data.StoryNumber);
				boyselectLogic.goStory(Singleton<DataTable>.Instance.EventFlow.ChoiceIdx);
			}
			
			break;

		default:
			Debug.LogError("FlowManager StartMainChapter STORYTYPE error. not main flow.");
			break;
		}
	}

	//챕터정보 업데이트
	void EndChapter(string chapter)
	{
		// IndexOf returns -1 for an unknown key, which makes nextIndex 0 and moves the flow to the
		// first chapter.
		int itemIndex = Singleton<FlowManager>.Instance.ChapterKeyList.IndexOf(chapter);
		int nextIndex = itemIndex+1;


		if(nextIndex < Singleton<FlowManager>.Instance.ChapterKeyList.Count)
		{
			//현재 진행중인 챕터정보
			string nextChapterKey = Singleton<FlowManager>.Instance.ChapterKeyList[nextIndex];
			List<ChapterData> CurChapterDatas = Singleton<FlowManager>.Instance._ChapterData[nextChapterKey];

			//각 데이터 갱신
			Singleton<DataTable>.Instance.MainChapterKey.data = nextChapterKey;
			Singleton<DataTable>.Instance.MainCheckPointKey.data = CurChapterDatas[0].CheckPointKey;
			Singleton<FlowManager>.Instance.curData = CurChapterDatas[0];

            // The review and mid ads are queued only when the BecomeAd plugin is in use. The other
            // checks always run.
            if (Singleton<BecomeAdPlugin>.Instance.isUseBecomeAd())
            {

                ReviewCheck();
                MidAdCheck();
            }

            videoAdCheck();
            DateCheck();

            likeCheck();
            premiumCheck();

			//UI가 활성화 되는 타이밍
			Singleton<FlowManager>.Instance.OnEndUI += delegate(){
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
			};
		}
		else
		{
			//모든 저장된 정보 reset 해줌
			reset();

			//UI가 활성화 되는 타이밍
			Singleton<FlowManager>.Instance.OnEndUI += delegate(){
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
			};
		}

	}

	void reset()
	{
		//진행 정보 전체 리셋
		Singleton<DataTable>.Instance.BoyLikeScores.delete();
		Singleton<DataTable>.Instance.MainChapterKey.delete();
		Singleton<DataTable>.Instance.MainCheckPointKey.delete();
		Singleton<DataTable>.Instance.EventFlow.delete();

		//초기값으로 재설정
		setCurData();
	}

	//챕터 n체크포인트 n번째 인덱스 반환용
	int getCheckPointIdx(string Chapter, string CheckPointKey)
	{
		//기본값은 시작지점.
		string ChapterKey = Chapter;
		if (ChapterKey == string.Empty)
		{
			ChapterKey = Singleton<FlowManager>.Instance.ChapterKeyList[0];
		}	
		List<ChapterData> curChapterDatas = Singleton<FlowManager>.Instance._ChapterData[ChapterKey];

		//체크포인트
		CheckPointKey = Singleton<DataTable>.Instance.MainCheckPointKey.data;
		if (CheckPointKey == string.Empty)
		{
			CheckPointKey = curChapterDatas[0].CheckPointKey;
		}
		return getCheckPointIdx(curChapterDatas, CheckPointKey);
	}

	//챕터 n체크포인트 n번째 인덱스 반환용
	int getCheckPointIdx(List<ChapterData> list, string CheckPointKey)
	{
		// The first matching key wins, and -1 is returned when the key is absent.
		for(int i=0; i<list.Count; i++)
		{
			if (list[i].CheckPointKey == CheckPointKey)
			{
				return i;
			}
		}
		return -1;
	}

	//데이트는 메인스토리를 따로 X, 끝난 시점에 이벤트 발생
	public void StartDate(int bIdx)
	{
		// bIdx is zero-based while the file and cover numbers are one-based; for example, bIdx 2
		// loads "nm_date_3".
		DialogueManager.setStory(STORYTYPE.Date, "nm_date_" + (bIdx+1).ToString());
		CoverManager.setCover(STORYTYPE.Date, bIdx + 1, SceneList.story);

		DialogueManager.OnEndDialogue += () => {
			// Points and the save are granted only on the first completion. Replays return to the
			// room with no reward.
			if (!Singleton<DataTable>.Instance.IsCompleteNmDate[bIdx])
			{
				//get point
				Singleton<DataTable>.Instance.IsCompleteNmDate[bIdx] = true;
				int bPoint = 10;
				Singleton<DataTable>.Instance.BoyLikeScores.addPoint(bIdx, bPoint);
				commonMethod.CloudSaveAllData();					

				//popup
				Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setLikeUpPopup(new int[]{bIdx}, bPoint));

			}

			//끝나고 아무획득 없이 마이룸으로 복귀
			Singleton<FlowManager>.Instance.OnEndUI += delegate(){
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
			};
		};

		//백버튼 블록
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.cover.ToString());
	}

	//스페셜 데이트는 짝궁이랑 같이 export 
	public void StartSpDate(int bIdx)
	{
		// bIdx selects the couple look. The story file and the completion flag use its targetBIdx,
		// while the cover and the share popup use bIdx + 1.
		ShopManager.CoupleLookMetaData coupleItem = Singleton<ShopManager>.Instance.coupleLookMetaData[bIdx];
		int partnerIdx = Singleton<CharacterManager>.Instance.getChIdx(coupleItem.field.targetBIdx);
		bool isPartnerEquip = Singleton<CharacterManager>.Instance.isCharacterEquip(partnerIdx, coupleItem.item.ID); //  짝궁
		// Character index 0 is the user.
		bool isUserEquip = Singleton<CharacterManager>.Instance.isCharacterEquip(0, coupleItem.item.ID);//  유저

		// The date starts only when both the user and the partner wear the couple item; otherwise
		// an OK popup explains this.
		if (isPartnerEquip == true && isUserEquip == true)
		{
			DialogueManager.setStory(FlowManager.STORYTYPE.SpDate, "sp_date_" + (coupleItem.field.targetBIdx + 1).ToString());
			CoverManager.setCover(STORYTYPE.SpDate, bIdx + 1, SceneList.story);

			DialogueManager.OnEndDialogue += () => {
				//포인트
				if (!Singleton<DataTable>.Instance.IsCompleteSpDate[coupleItem.field.targetBIdx])
				{
					Singleton<DataTable>.Instance.IsCompleteSpDate[coupleItem.field.targetBIdx] = true;
					// The 35 points are granted on the first completion only. The share popup
					// below is queued on every completion.
					int bPoint = 35;
					Singleton<DataTable>.Instance.BoyLikeScores.addPoint(coupleItem.field.targetBIdx, bPoint);
					commonMethod.CloudSaveAllData();					

					//popup
					Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setLikeUpPopup(new int[]{coupleItem.field.targetBIdx}, bPoint));
					
				}

				//화원보상
				int shareIdx = bIdx+1;
				Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setIllustSharePopup(illustSharePopup.Type.SpecialDate, shareIdx));

			};

			//끝나고 아무획득 없이 마이룸으로 복귀
			Singleton<FlowManager>.Instance.OnEndUI += delegate(){
				//백버튼 블록
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
			};

			//백버튼 블록
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.cover.ToString());
		}
		else
		{
			Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup ("짝꿍차림을 맞춰 입어야만\n진행이 가능합니다.", null, string.Empty));
		}
	}

	//리뷰
	public void ReviewCheck() {
		// The review popup is shown only while the review is incomplete: idx 0 on entering
		// normalEp_3, and idx 1 on entering normalEp_8.
		if(!Singleton<DataTable>.Instance.IsCompleteReview.data) {
			string chapter = Singleton<DataTable>.Instance.MainChapterKey.data;
			string checkPoint = Singleton<DataTable>.Instance.MainCheckPointKey.data;
			bool isNormalEp3 = chapter == "normalEp_3" && checkPoint == "0";
			bool isNormalEp8 = chapter == "normalEp_8" && checkPoint == "0";

			if(isNormalEp3 || isNormalEp8) {
				int idx = 0;
				if(isNormalEp3) idx = 0;
				else if(isNormalEp8) idx = 1;
					
				// OnStart_singleUse defers the popup until the room starts.
				MyroomManager.OnStart_singleUse += () => {
					Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setReviewPopup(idx));//리뷰팝업
				};
			}
		}
	}

	//광고. 5,12 episode 끝난 후
	public void MidAdCheck() {
		string chapter = Singleton<DataTable>.Instance.MainChapterKey.data;
		string checkPoint = Singleton<DataTable>.Instance.MainCheckPointKey.data;

		switch (chapter)
		{
		case "normalEp_5": case "normalEp_12":
			// This is called from EndChapter after the keys have advanced, so "0" means the
			// chapter just entered, at its first checkpoint.
			if (checkPoint == "0")
			{
				MyroomManager.OnStart_singleUse += () => {
					BC21ADLib.ReqADMid(BC21ADLib.AniType.none);
				};
			}
			break;
		}
	}

	public void videoAdCheck() {
		string chapter = Singleton<DataTable>.Instance.MainChapterKey.data;
		string checkPoint = Singleton<DataTable>.Instance.MainCheckPointKey.data;

		switch (chapter)
		{
		case "battle_1": case "battle_2": case "battle_3":
			if (checkPoint == "0")
			{
				MyroomManager.OnStart_singleUse += () => {
					Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setVideoAdPopup()); 

				};
			}
			break;
		}
	}

	//데이트는 해금 X. 끝나면 이벤트로 나옴
	//bIdx == -1 조건이면 클리어 체크 X
	public void DateCheck() {

		// -1 means no date popup. Each listed chapter start unlocks one date, with its boy index
		// set below.
		int bIdx = -1;

		string chapter = Singleton<DataTable>.Instance.MainChapterKey.data;
		string checkPoint = Singleton<DataTable>.Instance.MainCheckPointKey.data;


		switch (chapter)
		{
		case "normalEp_4":
			if (checkPoint == "0")
			{
				bIdx = 3;
			}
			break;
		case "specialEp_1":
			if (checkPoint == "0")
			{
				bIdx = 4;
			}
			break;
		case "normalEp_9":
			if (checkPoint == "0")
			{
				bIdx = 2;
			}
			break;
		case "normalEp_11":
			if (checkPoint == "0")
			{
				bIdx = 1;
			}
			break;
		case "normalEp_13":
			if (checkPoint == "0")
			{
				bIdx = 0;
			}
			break;
		}

		if(bIdx > -1) {
			MyroomManager.OnStart_singleUse += () => {
				Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setDatePopup(bIdx));//데이트 팝업
			};
		}
	}
	public void likeCheck() {
		string chapter = Singleton<DataTable>.Instance.MainChapterKey.data;
		string checkPoint = Singleton<DataTable>.Instance.MainCheckPointKey.data;

		switch (chapter)
		{
		case "specialEp_2": case "ending":
			if (checkPoint == "0")
			{
				// These flags are only ever set in this class; they are never cleared here.
				MyroomManager.isLikeCheck = true;
			}
			break;
		}
	}

	public void premiumCheck() {
		string chapter = Singleton<DataTable>.Instance.MainChapterKey.data;
		string checkPoint = Singleton<DataTable>.Instance.MainCheckPointKey.data;

		switch (chapter)
		{
		case "normalEp_3": case "normalEp_8": case "normalEp_11":
			if (checkPoint == "0")
			{
				MyroomManager.isPremiumPop = true;
			}
			break;
		}
	}

	//Adjust 이벤트 확인용
	public AdjustEvent adjustNmEpisode(int storyNum) {
		// Only episodes 1, 4, 7, 8, 11 and 13 have a token; every other number returns null.
		AdjustEvent adjustEvent = null;
		switch (storyNum) {
        case 1:
            adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_EPISODE_1");
            break;
        case 4:
            adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_EPISODE_4");
            break;
        case 7:
            adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_EPISODE_7");
            break;
        case 8:
            adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_EPISODE_8");
            break;
        case 11:
            adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_EPISODE_11");
                break;
        case 13:
			adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_EPISODE_13");
			break;
		}
		return adjustEvent;
	}
}
