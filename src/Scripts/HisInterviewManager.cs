/*
 * Shows the interview-selection scene. It picks a random line of text, labels one button per
 * character and asks for confirmation before starting that character's interview story. Confirming
 * records the choice in the event flow and hands control to the static Logic instance. Logic
 * builds the story name, hooks the end of dialogue back to FlowManager and inserts the story
 * scene. Ending the scene is replaced by a confirmation popup whose OK path skips the interview
 * checkpoint.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;


public class HisInterviewManager : mScene
{
	private const string commonDataPath = "xml/data/his_interview/";

	public Text g1ment;
	public Text[] nameLabel;
	public List<Button> interview_btns;
	public GameObject g1MentObj;

	public static Logic logic;

	/// <summary>
	/// Static cache, so the XML is read only on the first Awake and reused afterwards.
	/// </summary>
	private static List<commonClass.stringXml> mentData;

	public class Logic
	{
		int StoryNumber;
		public Logic(int storyNum)
		{
			StoryNumber = storyNum;
		}
		/// <summary>
		/// Story names are 1-based. With StoryNumber 3 and selectIdx 0 the name is
		/// "his_interview_3_1". EndCheckPoint is added to OnEndDialogue, so the checkpoint closes
		/// when the dialogue ends.
		/// </summary>
		public void GoStory(int selectIdx)
		{
			string storyName = string.Format("his_interview_{0}_{1}", StoryNumber, selectIdx + 1);
			DialogueManager.setStory(FlowManager.STORYTYPE.HisInterview, storyName);
			DialogueManager.OnEndDialogue += Singleton<FlowManager>.Instance.EndCheckPoint;
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.story.ToString(),null);
		}
	}


	void Awake()
	{
		if(mentData==null
		   	)mentData = XmlParser.Read<commonClass.stringXml>(commonDataPath + "his_interview_ment", false, false );
		int rand = UnityEngine.Random.Range(0,mentData.Count);
		g1ment.text = mentData[rand].str;

		// nameLabel is indexed alongside interview_btns, so it needs at least as many entries.
		// Label i takes BoyNames[i].
		for(int i =0; i< interview_btns.Count; i++)
		{
			buttonSetup(interview_btns[i]);
			nameLabel[i].text = Singleton<DataTable>.Instance.BoyNames[i];
		}

		StartCoroutine(SceneIntro_Process());
	}
	
	/// <summary>
	/// Overrides the normal exit with an OK/Cancel popup. The scene only ends through Skip.
	/// </summary>
	public override void EndScene()
	{
		string mmt = "<그의 인터뷰>를 보지 않고\n촬영을 종료하시겠습니까?";
		Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkCancelPopup(Skip,mmt,"확인","취소"));
	}

	public void InterViewClick(Button from)
	{
		// The button's list position is the character index, and it is used for the name and the
		// story.
		int idx = interview_btns.IndexOf(from);
		string mmt = string.Format("{0}의 인터뷰를\n보시겠습니까?\n\n<size=18><color=red>Tip. 인터뷰는 한 번에 한 명만 볼 수 있습니다.</color></size>", Singleton<DataTable>.Instance.BoyNames[idx]);

		Singleton<MasterPopUpManager>.Instance.openPopUp(
			Singleton<MasterPopUpManager>.Instance.setOkCancelPopup(
				delegate {
					Debug.Log("startStory");
					Singleton<DataTable>.Instance.EventFlow.State = DataTable.mEventFlow.FlowState.play;
					Singleton<DataTable>.Instance.EventFlow.ChoiceIdx = idx;
					// logic is static and is not assigned in this class, so it must be set before
					// a confirm reaches this line.
					logic.GoStory(idx);
				}, mmt,"보기","취소"));
	}

	void Skip()
	{
		Singleton<FlowManager>.Instance.EndCheckPoint();
		Singleton<FlowManager>.Instance.EndUI();
	}

	void buttonSetup(Button button)
	{
		// Clearing the listeners first keeps a re-run of setup from stacking several click
		// handlers on one button.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener( ()=>{InterViewClick(button);});
	}

	IEnumerator SceneIntro_Process()
	{
		g1MentObj.SetActive(false);

		yield return new WaitForSeconds(Singleton<baseObj>.Instance.fadeDuration);

		g1MentObj.SetActive(true);

	}
}
