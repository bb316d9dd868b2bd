/*
 * Cycles through five character profile pages while AdvancedBundleManager loads all bundles, and
 * shows the load progress. Start begins a loop that advances the page every 9 seconds. Each page
 * change restarts a staged reveal of the post papers and stamp. Completion runs the static
 * OnCompelte callback once; failure shows a popup that pops this scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;


public class ResourceSceneManager : mScene 
{
	const string commonResPath = "album/";
	const string commonXmlPath = "xml/data/album/";
	/// <summary>
	/// profileData, folder and the numbered image names must each cover five pages.
	/// </summary>
	const int totalPage = 5;

	public ImagePool ImgPool;

	List<AlbumManager.ProfileData> profileData;

	public GameObject 	NumberObj;
	public Text 		Number;
	public GameObject	CharacterObj;
	public Image 		profileImage;
	public GameObject	InfoObj;
	public Text 		Name;
	public Text			EngName;
	public Text			Age;
	public Text			Body;
	public Text			Personality;
	public Text			Detail;
	public GameObject[]	PostObj;
	public Image[]		PostPaper;
	public GameObject	StampObj;

	public Text		ProgressMassage;
	public Scrollbar	ProgressBar;
	public Text 		ProgressText;

	public static UnityAction OnCompelte;

	string[] folder = new string[] { "b1/", "b2/", "b3/", "b4/", "b5/" };



	/// <summary>
	/// Starts at -1 so the first NextPage shows page 0.
	/// </summary>
	int curPage = -1;

	Coroutine PageAni_Routine;

	
	void Awake ()
	{
		profileData = XmlParser.Read<AlbumManager.ProfileData>(commonXmlPath+"album_profile");
	}

	void Start()
	{
		BaseManager.ActiveBanner(false);
		BC21ADLib.HideADIcon();

		StartCoroutine(NextPageLoop(9f));

		Singleton<AdvancedBundleManager>.Instance.LoadAllBundles();
	}

	public override void BackPressed ()
	{
		//다운로드 중이면 뒤로가기가 되지 않도록 한다.
	}


	void OnEnable()
	{
		Singleton<AdvancedBundleManager>.Instance.OnDLProgress += OnProgressChange;
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad +=LoadEnd;
		Singleton<AdvancedBundleManager>.Instance.OnBundleLoadFailed += DLfailed;
	}
	
	void OnDisable()
	{
		Singleton<AdvancedBundleManager>.Instance.OnDLProgress -= OnProgressChange;
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad -=LoadEnd;
		Singleton<AdvancedBundleManager>.Instance.OnBundleLoadFailed -= DLfailed;
	}
	
	//다음출력
	IEnumerator NextPageLoop(float time) {
		while(true){
			NextPage();
			yield return new WaitForSeconds(time);
		}
	}
	public void NextPage() {
		// Wraps around: after page 4, 5 % 5 gives 0.
		curPage = (++curPage) % totalPage;
		OnPageChange(curPage);
	}

	//페이지가 변경됬을 시
	void OnPageChange(int pIdx) {

		// Stopping the old reveal keeps it from switching on objects over the new page.
		if(PageAni_Routine != null)
			StopCoroutine(PageAni_Routine);

		NumberObj.SetActive(false);
		CharacterObj.SetActive(false);
		InfoObj.SetActive(false);

		//버튼 데이터 갱신
		Number.text = (pIdx+1).ToString();
		// For page 0 this loads resource_c1 from the pool, plus paper_p16_p1 and paper_p16_a1 from
		// album/b1/.
		profileImage.overrideSprite = ImgPool.getImage(string.Format("resource_c{0}", pIdx + 1));
		
		//포스트 데이터 세팅
		PostPaper[0].overrideSprite = ImageLoad(string.Format("paper_p16_p{0}", pIdx + 1), folder[pIdx]);
		PostPaper[1].overrideSprite = ImageLoad(string.Format("paper_p16_a{0}", pIdx + 1), folder[pIdx]);

		//프로필
		ProfileUpdate(profileData[pIdx]);



		NumberObj.SetActive(true);
		CharacterObj.SetActive(true);
		InfoObj.SetActive(true);
		
		PageAni_Routine = StartCoroutine(PageAni_Process());
	}
	//페이지 애니메이션
	IEnumerator PageAni_Process() {

		//초기화
		for(int i=0; i<PostObj.Length; ++i)
			PostObj[i].SetActive(false);
		// Reveals the two posts and the stamp at 2, 4 and 5 seconds, inside the 9-second page
		// interval; PostObj needs at least two entries.
		StampObj.SetActive(false);

		//의뢰서 내용 보여주기
		yield return new WaitForSeconds(2f);
		PostObj[0].SetActive(true);
		yield return new WaitForSeconds(2f);
		PostObj[1].SetActive(true);

		yield return new WaitForSeconds(1f);
		StampObj.SetActive(true);
	}
	
	Sprite ImageLoad(string imgName, string subFolder = "") {
		// For example, ("paper_p16_p1", "b1/") loads album/b1/paper_p16_p1.
		string REAL_PATH = string.Format("{0}{1}{2}", commonResPath, subFolder, imgName);
		return Resources.Load<Sprite> (REAL_PATH);
	}

	void ProfileUpdate(AlbumManager.ProfileData data) {
		Name.text = data.Name;
		EngName.text = data.EngName;
		Age.text = data.Age;
		Body.text = data.Body;
		Personality.text = data.Personality;
		Detail.text = data.Detail;
	}
	
	void OnProgressChange(float value)
	{
		// value is a 0 to 1 fraction. Below 1 the text shows the bundle index over the total, such
		// as 3/12; at 1 it switches to the applying message.
		ProgressBar.size = value;
		
		if(value < 1f) {
			int idx = Singleton<AdvancedBundleManager>.Instance.bundleIdx;
			int total = Singleton<AdvancedBundleManager>.Instance.buildStatesCount;
			ProgressText.text = idx.ToString("0")+"/"+total.ToString("0");
		}else{
			//다운로드가 모두 완료되면 패칭처리.
			patching();
		}
	}

	void patching() {
		ProgressText.text = "적용중...";
	}

	public void LoadEnd()
	{
		// Input is re-enabled on both completion and failure.
		Singleton<baseObj>.Instance.eventSystem.enabled = true;

		// Static, so it is set before this scene runs and cleared after one call.
		if(OnCompelte != null) {
			OnCompelte();
			OnCompelte = null;
		}
		ProgressMassage.text = "이야기를 시작합니다.";
	}

	public void DLfailed(string error)
	{
		Singleton<baseObj>.Instance.eventSystem.enabled = true;

		Debug.LogError ("번들 다운로드 실패 : " + error );
		Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("리소스를 다운로드 할 수 없습니다.\n잠시 후 다시 시도해 주세요.", delegate { BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP); }));
	}
}
