/*
 * Plays the prologue as animated cuts with fades between them, interleaved with dialogue stories.
 * Cut animations call NextPart, NextStory or End. The static prologueIdx and storyIdx persist
 * across scene changes, so Start resumes at the current cut. EndPrologue marks the prologue
 * complete, resets both indices and moves to the main and myroom scenes.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class prologueManager : mScene {
	
	public Animator fadeAnim;	//페이드 애니메이터
	public GameObject[] prologueParts;	//1컷,2컷 파츠
	public string[] storyXml;	//프롤로그 이야기

	public GameObject skipBtn;

	private static int prologueIdx;
	private static int storyIdx;

	public float fadeDuration = 1f;

	public UnityEngine.UI.Image fadeImg;

	private IEnumerator Start() {//이벤트 처리

		BaseManager.ActiveBanner(false);
		BC21ADLib.HideADIcon();

		// A fadeDuration of 2 gives a speed of 0.5, which doubles every wait computed as clip
		// length divided by speed.
		fadeAnim.speed = 1f/fadeDuration;

		// The skip button shows in develop mode or once the prologue has been completed.
		if(DevelopModeManager.UseSkipDevelopMode){
			skipBtn.SetActive(true);
		}else{
			skipBtn.SetActive(Singleton<DataTable>.Instance.IsCompletePrologue.data);
		}
	

		selectPart(prologueIdx);

		// Only the first cut asks for a name; later cuts wait for the fade-in to finish.
		if(prologueIdx == 0){
			Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setInsertNamePopup(() => {
				prologueParts[0].GetComponent<Animator>().SetTrigger("play");
			}), null);
		}else{
			yield return new WaitForSeconds(commonMethod.GetAnimationClip(fadeAnim, "fadein").length/fadeAnim.speed);
			
			prologueParts[prologueIdx].GetComponent<Animator>().SetTrigger("play");
		}
	}

	//Animation Event
	//컷이 넘어갑니다.
	public void NextPart() {
		++prologueIdx;
		if (prologueIdx < prologueParts.Length) {
			StartCoroutine(PartChange(prologueIdx));
		} else {
			Debug.LogError("prologueManager NextPart prologueIdx error. out of range");
		}
	}

	//스토리를 실행합니다.
	public void NextStory() {
		++prologueIdx;
		// storyIdx is read and then advanced, so the next call uses the next xml.
		DialogueManager.setStory(FlowManager.STORYTYPE.Prologue, storyXml[storyIdx++]);//xml을 설정합니다.

		//이야기가 끝나면 다시 프롤로그 씬으로 돌아옵니다.
		DialogueManager.OnEndDialogue += () => {
			// Returns here while any story or cut remains, and otherwise finishes the prologue.
			if(storyIdx < storyXml.Length || prologueIdx < prologueParts.Length){
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
			}else{
				EndPrologue();
			}
		};

		//이야기로 이동합니다.
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
	}

	//Animation Event
	//프롤로그를 종료합니다.
	public void End() {
		EndPrologue();
	}

	public static void EndPrologue() {
		if(!Singleton<DataTable>.Instance.IsCompletePrologue.data){
			Singleton<DataTable>.Instance.IsCompletePrologue.data = true;
		}

		// Resets both indices so that the next run starts at the first cut and story.
		prologueIdx = 0;
		storyIdx = 0;
		Singleton<FlowManager>.Instance.EndCheckPoint();
		Singleton<FlowManager>.Instance.ClearEvent();
		Singleton<baseObj>.Instance.fadeDuration = 2f;
		//마이룸으로 이동합니다.
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.myroom.ToString());
	}

	//next 컷으로 넘어갑니다.
	private IEnumerator PartChange(int PartIdx) {
		//암전시킵니다.
		fadeAnim.SetTrigger("fadeout");
		yield return new WaitForSeconds(commonMethod.GetAnimationClip(fadeAnim, "fadeout").length/fadeAnim.speed);

		GameObject targetPart = selectPart(PartIdx);

		//암전을 품니다.
		fadeAnim.SetTrigger("fadein");
		yield return new WaitForSeconds(commonMethod.GetAnimationClip(fadeAnim, "fadein").length/fadeAnim.speed);

		//컷을 실행시킵니다.
		if (targetPart != null) {
			targetPart.GetComponent<Animator>().SetTrigger("play");
		}
	}

	//해당 컷만 활성화합니다.
	private GameObject selectPart(int PartIdx) {
		// Returns null for an out-of-range PartIdx, which leaves every cut inactive.
		GameObject ret = null;
		for ( int i = 0; i < prologueParts.Length; i++ ) {
			if (i == PartIdx) {
				ret = prologueParts[i];
				prologueParts[i].SetActive(true);
			} else {
				prologueParts[i].SetActive(false);
			}
		}

		return ret;
	}
	
	//백 버튼 처리.
	public override void EndScene() {
		float preAniSpeed = prologueParts[prologueIdx].GetComponent<Animator>().speed;
		prologueParts[prologueIdx].GetComponent<Animator>().speed = 0;

		string description = "프롤로그를 보지 않고\n넘어가시겠습니까?";
		mLayer okCancelPopup = Singleton<MasterPopUpManager>.Instance.setOkCancelPopup(() => {
			//프롤로그를 스킵합니다.
			preAniSpeed = 0;
			EndPrologue();
		}, description);
		okCancelPopup._OnClose = () => {
			//팝업을 처리하다 만거 해줍니다.
			prologueParts[prologueIdx].GetComponent<Animator>().speed = preAniSpeed;
		};
		Singleton<MasterPopUpManager>.Instance.openPopUp(okCancelPopup);
	}

	private IEnumerator waitNextStory_process(float wait){
		yield return new WaitForSeconds(wait);
		NextStory();
		
	}
	
	public void whiteFade(){
		//전체 이미지를 가리고 그 이미지를 하얗게 한다.
		
		float fdTime = 5f;
		fadeImg.color = Color.white;
		// A speed of 0.2 plays the fade-out at a fifth of normal speed, and NextStory runs after
		// the same 5 seconds.
		fadeAnim.speed = 1f/fdTime;
		fadeAnim.SetTrigger("fadeout");
		Singleton<baseObj>.Instance.fadeImg.color = Color.white;
		
		StartCoroutine(waitNextStory_process(fdTime));
	}
	
}
