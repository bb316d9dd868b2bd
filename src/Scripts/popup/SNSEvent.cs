/*
 * Runs the SNS reward buttons inside a gold-charge popup, where each button's position in
 * SNSShareBtn picks its action. Indexes 1–4 record the event done, grant 150 gold and open an
 * external page; the button and a reward popup are refreshed when the app resumes. Index 0 posts
 * an image tweet, authenticating first if needed, and grants the reward only when the post
 * callback succeeds. shareBtnLock blocks further clicks until the app resumes, the post succeeds,
 * or a one-second timer runs out on the tweet path. Completion is kept in
 * DataTable.IsCompleteSNSEvent, which uses the same indexes as the buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SNSEvent : MonoBehaviour
{
    /// <summary>
    /// Upper bound for the pending index checked in OnApplicationPause.
    /// </summary>
    public const int shareEventCount = 5;

    const string twitShareImg = "twitter";

    public GoldChargePopup rootPop;

    public List<Button>     SNSShareBtn;            // 0 : myinfo, 1: twit follow, 2: yellowid, 3: fb subsc, 4: kakaostory subscribe
    public Text[]           SNSRewardText;
    public GameObject[]     completeBtn;

    bool shareBtnLock = false;                       // 두글 공유여부 체크
    /// <summary>
    /// -1 means no external page is waiting for the app to resume.
    /// </summary>
    int shareIdx = -1;                               // state:뒤글 또는 반응 대기, <0:event done
                            
    void Awake()
    {
        Init();
    }

    void OnEnable()                                 // 공유 이벤트 클리어 여부 체크
    {
        // Shows completeBtn in place of any button already done. completeBtn and
        // IsCompleteSNSEvent must be at least as long as SNSShareBtn.
        for( int i = 0; i <SNSShareBtn.Count; i++)  updateShareBtn(i);

        SA_Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction += OnTwitterPost;
        SA_Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction += OnTwitterAuth;
    }

    void OnDisable()
    {
        SA_Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction -= OnTwitterPost;
        SA_Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
    }

    public void Init()
    {
        for( int i = 0; i < SNSShareBtn.Count; i++)
            buttonSetup(SNSShareBtn[i]);

        for (int i = 0; i < SNSRewardText.Length; i++)
            SNSRewardText[i].text = "+150";
    }

    void buttonSetup(Button button)
    {
        button.onClick.RemoveAllListeners();
        // The lambda captures this Button, and SNSShareClick finds its index with IndexOf, so
        // reordering the list changes which action a button runs.
        button.onClick.AddListener(() => { SNSShareClick(button); });
    }

    public void SNSShareClick(Button from)                                      // sns연계 및 페널티 팝업 호출
    {
        int btn = SNSShareBtn.IndexOf(from);

        if(!shareBtnLock)
        {
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
            rootPop.DoneSomeEvent = true;
            shareBtnLock = true;
            switch (btn)
            {
                case 0:
                    Debug.Log("twit Share");
                    // On the tweet path the lock is released after one second whatever the post
                    // outcome, and shareIdx is left at -1.
                    StartCoroutine("unlockShare");
                    ShareTwit();
                    break;
                case 1:
                    Debug.Log("twit follow");
                    // The reward is granted before the page opens, not when the player comes back.
                    shareComplete(btn);
                    shareIdx = btn;
                    Application.OpenURL("https://twitter.example/samplestudio");
                    break;
                case 2:
                    Debug.Log("yello ID");
                    shareComplete(btn);
                    shareIdx = btn;
                    Application.OpenURL("http://kakao.example/@samplestudio");
                    break;
                case 3:
                    Debug.Log("facebook subscribe");
                    shareComplete(btn);
                    shareIdx = btn;
                    Application.OpenURL("https://facebook.example/samplestudio/");
                    break;
                case 4:
                    Debug.Log("kakao story subscribe");
                    shareComplete(btn);
                    shareIdx = btn;
                    Application.OpenURL("https://story.example/ch/samplestudio");
                    break;
                default:
                    Debug.Log("SNSShareClick idx error : "+ btn);
                    break;
            }
        }        
    }

    IEnumerator unlockShare()           // 딜레이 공유 락
    {
        yield return new WaitForSeconds( 1 );
        shareBtnLock = false;
    }

    void shareComplete(int btnIdx)      // 공유보상 획득 + 갱신
    {
        // btnIdx must be a valid index of IsCompleteSNSEvent, or this throws.
        Singleton<DataTable>.Instance.IsCompleteSNSEvent[btnIdx] = true;
        GoldManager.gainGold(150, true);
    }

    void updateShareBtn(int btnIdx)      // 버튼이 아직 남았는지 체크 & 버튼 상태 표시 갱신
    {
        bool done = Singleton<DataTable>.Instance.IsCompleteSNSEvent[btnIdx];
        SNSShareBtn[btnIdx].gameObject.SetActive(!done);
        completeBtn[btnIdx].SetActive(done);
    }

    void OnApplicationPause(bool pauseStatus)               // 반응 대기상태 해제시 콜백
    {
        // Runs only on resume (pauseStatus false) while shareIdx is set. Only cases 1–4 set it, so
        // the tweet path never arrives here.
        if (!pauseStatus && shareIdx > -1 && shareIdx < shareEventCount)
        {
            updateShareBtn(shareIdx);
            shareBtnLock = false;
            shareIdx = -1;
            StartCoroutine(GoldRewardUI());                 // 팝업 생성이 되지가 않아서 넣었네요? ㅋㅋㅋㅋㅋㅋㅋㅋㅋㅋ
        }
    }

    IEnumerator GoldRewardUI()                              // 보상 팝업 생성
    {
        // The popup is opened only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldRewardPopup(150));
    }

    void ShareTwit()
    {
        Sprite shareImg = Resources.Load<Sprite>("share/twitter");
        string message = string.Format( "심쿵유발 꽃청년들과 훈장님의 동고동락 청학동 라이프 예능! 지금 촬영하러 가시겠어요? \n▶{0} #Alsavio #청학동청년들 #청학동 #훈장님 #예능연시", "https://link.example/samplestudio" );

        TwitterSendImage(message, shareImg);
    }

    /// <summary>
    /// Called on a successful post; it grants and shows the index-0 reward, which is never done
    /// from SNSShareClick.
    /// </summary>
    void TwitOnShared()      // 트위터 공유
    {
        shareBtnLock = false;
        shareIdx = -1;
        shareComplete(0);
        updateShareBtn(0);
        StartCoroutine(GoldRewardUI());
    }

    void OnTwitterAuth (TWResult res){
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            // Authenticating does not post anything, so the player has to press the share button
            // again.
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("앱 인증 성공.\n다시 시도해 주세요."));
        }
        else
        {
            // Logging out clears the stored auth, so the next TwitterSendImage call takes the
            // AuthenticateUser branch again.
            if(SA_Singleton<AndroidTwitterManager>.Instance.IsAuthed)
                SA_Singleton<AndroidTwitterManager>.Instance.LogOut();          // 토큰은 얻었지만 트윗 post에 실패. 재 인증 필요

            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("앱 인증 실패.\n다시 시도해 주세요."));
        }
    }

    void OnTwitterPost(TWResult res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded)
            TwitOnShared ();
        else
        {
            if (SA_Singleton<AndroidTwitterManager>.Instance.IsAuthed)
                SA_Singleton<AndroidTwitterManager>.Instance.LogOut();

            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("포스팅 실패.\n다시 시도해 주세요."));
        }
    }

    void OnTwitterPost(ISN_Result res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded)
            TwitOnShared();
        else
        {
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("아이폰 설정에서 트위터 계정을 확인해주세요."));
        }
    }

    void TwitterSendImage(string message, Sprite Image)
    {
        Texture2D tex = Image.texture;
        tex.Apply();

        // Without authentication this only starts the auth flow and the message is dropped;
        // OnTwitterAuth then asks the player to retry.
        if (!SA_Singleton<AndroidTwitterManager>.Instance.IsAuthed) {
            SA_Singleton<AndroidTwitterManager>.Instance.AuthenticateUser();
        }
        else {
            SA_Singleton<AndroidTwitterManager>.Instance.Post (message, tex);
        }
    }
}
