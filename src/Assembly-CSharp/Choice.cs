/*
 * Shows a set of story choices, applies their affection rewards and branches the dialogue.
 * setChoice locks the next button, fills the buttons and opens the panel. A click comes back
 * through OnChoice, which scores the pick, starts the close animation and queues Choice_Process on
 * a one-shot event. The animation's OnCloseAniEnd fires both events, clears the one-shot event and
 * unlocks the next button.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;
using Utils;

public class Choice : MonoBehaviour 
{
	[System.Serializable]
	public class ChoiceMetaData {
		public int dIdx;
		public Choice.ChoiceType choiceType;
		public string text = string.Empty;
		public int target = -1;
		public string data = string.Empty;
		public int	cost;

		public ChoiceMetaData(int dIdx, ChoiceType _type, string _txt, int _target,string _data) {
			this.dIdx = dIdx;
			this.choiceType = _type;
			this.text = _txt;
			this.target = _target;
			this.data = _data;

			// An item already bought costs 0, which hides its cost label and the pay tip.
			if(_type == ChoiceType.PAY){
				
				Debug.Log (_data);
				ShopManager.PayChoiceMetaData pcm = Singleton<ShopManager>.Instance.getPayChoiceMetaData(_data);

				if(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(pcm.field.ID))
					cost = 0;
				else
					cost = pcm.item.getPrice ;
			}

		}
	}

	

	public enum ChoiceType {
		NORMAL,PAY,FEVER
	}

	const int payChoiceLikePoint = 10;

	public DialogueManager dialogueBox;
	public List<ChoiceBtn> ChoiceBtns;
	public GameObject AnswerBtn;

	public GameObject tipObj;
	public GameObject payTip;
	public Text tipText;
	public Text payTipText;

	public Vector2[] payTipPos;




	//선택지가 끝나면 발생하는 이벤트
	public event UnityAction OnChoiceEnd;


	//선택지가 끝나면 발생하는 이벤트
	public event UnityAction OnChoiceEnd_SingleUse;

	public void setChoice(ChoiceMetaData[] Data) {
		
		// Released with the same id in OnCloseAniEnd, so the story cannot advance while choices
		// are open.
		Singleton<DialogueObject>.Instance.nextBtnLock(1);

		//error check
		if (Data.Length < 1) {
			Debug.LogError("[lego] Choice setChoice No data");
			return;
		}
		if (Data.Length > ChoiceBtns.Count) {
			Debug.LogError("[lego] Choice setChoice Data.Length over MaxChoiceCnt");
			return;
		}


		AnswerBtn.SetActive(true);

		// Clears any lock that AnswerCheck left from an earlier set.
		for ( int i = 0; i < ChoiceBtns.Count; ++i ){
			ChoiceBtns[i].btn.interactable = true;
		}

		//choice rest
		for ( int i = 0; i < ChoiceBtns.Count; ++i )
			ChoiceBtns[i].gameObject.SetActive(false);

		bool isPayChoice = false;
		bool isFreePayChoice = false;

		// Only the first Data.Length buttons are filled and shown.
		for (int i = 0; i < Data.Length; ++i) {
			ChoiceBtns[i].target = gameObject;
			ChoiceBtns[i].SetChoiceBtn(Data[i]);
			ChoiceBtns[i].gameObject.SetActive(true);

			if(Data[i].choiceType == ChoiceType.PAY){
				isPayChoice = true;
				if(Data[i].cost < 1)
					isFreePayChoice = true;
			}
		}


		setTip(Data);

		if(isPayChoice){
			//유료 답변임으로 정답 버튼을 숨겨줍니다.
			AnswerBtn.SetActive(false);
			payTipText.text = string.Format("일러스트<color=#323232>와 호감도</color> +{0}♥",payChoiceLikePoint);
			// The tip position depends on the choice count, so three choices use payTipPos[2].
			int max = Data.Length;
			payTip.transform.localPosition = payTipPos[max-1];
			payTip.SetActive(!isFreePayChoice);
		}else{
			//정답 답변임으로 이 스토리를 구매했가 그런지 검사한후, 이미 구매했으면 그 가격을 표시해줍니다.
			int target = ChoiceBtns[0]._data.target;
			ShopManager.AnswerItemMetaData answerInfomation = Singleton<ShopManager>.Instance.answerItemMetaData[Singleton<CharacterManager>.Instance.getBIdx(target)];

			if(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(answerInfomation.item.ID)){
				AnswerBtn.SetActive(false);
				AnswerCheck();
			}

			payTip.SetActive(false);
		}

		//  show
		GetComponent<Animator>().SetTrigger("open");
	}

	//선택지 버튼 1개 클릭될시.
	public void OnChoice( ChoiceBtn from ) {
		
		int btnIdx = ChoiceBtns.IndexOf(from);

		ChoiceMetaData cData = from._data;

		
		switch(cData.choiceType){
			//일반 선택지이다. 
			case ChoiceType.NORMAL:
			//일반 선택지이지만 해당 선택지는 high_likability 선택지임.
			case ChoiceType.FEVER:
				// Empty data gives no points; otherwise it must parse as an integer.
				int point = 0;
				if(cData.data != string.Empty)
					point = int.Parse(cData.data);

				if(point > 0){
					if(DialogueManager.storyType == FlowManager.STORYTYPE.Date){ //로데오존이 아닌 데이트 모드에서만 하나의 선택지는 하나의 점수만 부여한다.
						// In Date stories, each story xml and dialogue index pays out once, as
						// recorded by savePoints. Other story types add the points on every pick.
						if(!Singleton<DataTable>.Instance.GetLikeScorePoints.containPoints(DialogueManager.StoryXml, dialogueBox.getDidx())){
							Singleton<DataTable>.Instance.BoyLikeScores.addPoint(Singleton<CharacterManager>.Instance.getBIdx(cData.target), point, false);
							Singleton<DialogueObject>.Instance.likeUp.setLikeUp(cData.target, point);
							Singleton<DataTable>.Instance.GetLikeScorePoints.savePoints(DialogueManager.StoryXml, dialogueBox.getDidx());
						}

					}else{
						Singleton<DataTable>.Instance.BoyLikeScores.addPoint(Singleton<CharacterManager>.Instance.getBIdx(cData.target), point);
						Singleton<DialogueObject>.Instance.likeUp.setLikeUp(cData.target, point);
					}
				}
				
				dialogueBox.setRestoreStory(btnIdx);
				CloseChoice();
				// Added after CloseChoice has started the close animation; OnCloseAniEnd runs it
				// once.
				OnChoiceEnd_SingleUse += () => {
					Choice_Process(cData);
				};
			break;

			//유료 선택지 일 시
			case ChoiceType.PAY:

				ShopManager.PayChoiceMetaData payChoiceMetaData = Singleton<ShopManager>.Instance.getPayChoiceMetaData(cData.data);
				bool isBuyItem = Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(payChoiceMetaData.item.ID);
				// A purchase is prompted only for an unowned item that has a price. The reward,
				// closing and branching then wait for the success callback, so a purchase that
				// does not succeed leaves the choices open.
				if(!isBuyItem && payChoiceMetaData.item.getPrice > 0 ){
					Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setItemBuyPopup(payChoiceMetaData.item.ID,
					()=>{
						if(!Singleton<DataTable>.Instance.GetLikeScorePoints.containPoints(DialogueManager.StoryXml, dialogueBox.getDidx())){
							Singleton<DataTable>.Instance.BoyLikeScores.addPoint(Singleton<CharacterManager>.Instance.getBIdx(cData.target), payChoiceLikePoint, false);
							Singleton<DialogueObject>.Instance.likeUp.setLikeUp(cData.target, payChoiceLikePoint);
							Singleton<DataTable>.Instance.GetLikeScorePoints.savePoints(DialogueManager.StoryXml, dialogueBox.getDidx());
						}
						dialogueBox.setRestoreStory(btnIdx);
						CloseChoice();
						
						OnChoiceEnd_SingleUse += () => {
							Choice_Process(cData);
						};
					}));
				}else{
					// Pay choices give payChoiceLikePoint once per story xml and dialogue index,
					// whatever the story type.
					if(!Singleton<DataTable>.Instance.GetLikeScorePoints.containPoints(DialogueManager.StoryXml, dialogueBox.getDidx())){
						Singleton<DataTable>.Instance.BoyLikeScores.addPoint(Singleton<CharacterManager>.Instance.getBIdx(cData.target), payChoiceLikePoint, false);
						Singleton<DialogueObject>.Instance.likeUp.setLikeUp(cData.target, payChoiceLikePoint);
						Singleton<DataTable>.Instance.GetLikeScorePoints.savePoints(DialogueManager.StoryXml, dialogueBox.getDidx());
					}
					dialogueBox.setRestoreStory(btnIdx);
					CloseChoice();
					
					OnChoiceEnd_SingleUse += () => {
						Choice_Process(cData);
					};
				}

			break;
		}

		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	public void Choice_Process(ChoiceMetaData cData){
		switch(cData.choiceType){
			case ChoiceType.NORMAL:
			case ChoiceType.FEVER:
				dialogueBox.setDialogueFromChoice(cData.dIdx);
			break;
			//유료 선택지 일 시
			case ChoiceType.PAY:
				// The data string is appended as a story and the current dialogue ends; after it
				// ends, an illustration share popup for the chosen character is queued.
				string str_eventCode = cData.data;

				dialogueBox.AddStory(str_eventCode);
				dialogueBox.EndDialogue();

				DialogueManager.OnEndDialogue += () => {
					int target = cData.target;

					Singleton<MasterPopUpManager>.Instance.waitPopUp (
						Singleton<MasterPopUpManager>.Instance.setIllustSharePopup(illustSharePopup.Type.NormalDate, target)
					);

				};
			break;
		}
	}

	//선택지를 닫습니다.
	public void CloseChoice() {
		GetComponent<Animator>().SetTrigger("choice");
	}

	//Animation Event
	public void OnCloseAniEnd() {
		if (OnChoiceEnd != null) {
			OnChoiceEnd();
		}
		// Cleared after firing so that a queued branch never runs twice.
		if (OnChoiceEnd_SingleUse != null) {
			OnChoiceEnd_SingleUse();
			OnChoiceEnd_SingleUse = null;
		}

		Singleton<DialogueObject>.Instance.nextBtnFree(1);
	}
	//정답 버튼
	public void AnswerBtnClick(){

		int target = ChoiceBtns[0]._data.target;
		ShopManager.AnswerItemMetaData answerInfomation = Singleton<ShopManager>.Instance.answerItemMetaData[Singleton<CharacterManager>.Instance.getBIdx(target)];
		Singleton<MasterPopUpManager>.Instance.openPopUp(
			Singleton<MasterPopUpManager>.Instance.setItemBuyPopup(answerInfomation.item.ID,
		                                                           ()=>{
				//success
				AnswerBtn.SetActive(false);
				AnswerCheck();
			}));
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	//정답 선택지를 해금처리 합니다.
	private void AnswerCheck(){
		// Picks the shown button with the largest positive point value. Ties keep the first
		// button, and if no value is positive, button 0 wins. For example, points "3", "", "5"
		// leave only button 2 clickable.
		int maxLikePoint = 0;
		int answerIdx = 0;

		for(int i=0; i < ChoiceBtns.Count; ++i){
			if(ChoiceBtns[i].gameObject.activeSelf && ChoiceBtns[i]._data.data != string.Empty && int.Parse(ChoiceBtns[i]._data.data) > maxLikePoint){
				maxLikePoint = int.Parse(ChoiceBtns[i]._data.data);
				answerIdx = i;
			}
		}
		for(int i=0; i < ChoiceBtns.Count; ++i){
			ChoiceBtns[i].btn.interactable = i == answerIdx;
		}
	}

	private void setTip(ChoiceMetaData[] Data){
		// Shown only when a FEVER choice exists; the first FEVER choice's target names the
		// character.
		tipObj.SetActive(false);
		if(Data != null){
			bool isTip = false;
			int target = 0;

			for(int i=0;i<Data.Length;i++){
				if(Data[i].choiceType == ChoiceType.FEVER){
					isTip = true;
					target = Data[i].target;
					break;
				}
			}

			if(isTip){
				string name = Singleton<DataTable>.Instance.BoyNames[Singleton<CharacterManager>.Instance.getBIdx(target)];
				tipText.text = string.Format("{0}의 호감도 <color=#DD0561>FEVER♥\n최고의 선택지</color>를 고르면\n높은 호감도를 얻을 수 있습니다.", name);
				tipObj.SetActive(true);
			}
		}
	}
}
