/*
 * Shows a popup for a newly obtained look item and lets the player post a screenshot of it to
 * Twitter for a gold reward. Callers queue requests with setLookchangesharepopup. StartLayer takes
 * one request off the queue, and setPopup shows either the single-character or the couple view,
 * picks the reward amount and builds the share message. The share button captures a screenshot and
 * posts it through the Android Twitter manager, which authenticates first if the user is not
 * authed; the manager's completion events, subscribed in OnEnable, lead to twitReward or to an
 * error popup. Closing records the item as shared, frees the screenshot and runs the stored close
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class lookchangesharepopup : mLayer
{
    public GameObject twitBtn;
    public Text twitGoldLabel;

    public CharacterPool chPool;

    public GameObject singleObj;
    public GameObject coupleObj;

    public g1Character single_g1;
    public g1Character couple_g1;

    public Transform bCharObj;

    /// <summary>
    /// Static, so it is shared by every instance of this popup. setLookchangesharepopup creates it
    /// on first use and fills it; StartLayer takes one entry per call without checking, so a
    /// request must be queued before each start or the queue access throws.
    /// </summary>
    private static Queue<SettingData> setPopupQueue;
    /// <summary>
    /// One pending popup request: the item to show and an optional callback to run when the popup
    /// closes.
    /// </summary>
    public class SettingData
    {
        public string itemID;
        public UnityEngine.Events.UnityAction OnClose;

        public SettingData(string _itemID, UnityEngine.Events.UnityAction _OnClose = null)
        {
            itemID = _itemID;
            OnClose = _OnClose;
        }
    }

    public screenShot sShotCamera;
    /// <summary>
    /// Screenshot from the last ShareTwit call; it is destroyed before the next capture and on
    /// Close to release the texture.
    /// </summary>
    Texture2D sShotTexture;

    /// <summary>
    /// Kept as a string and converted with int.Parse when the reward is paid; setPopup sets it to
    /// "50" for single hanbok parts and "100" for sets and couple sets.
    /// </summary>
    public string twitRewardGold = "0";

    /// <summary>
    /// Empty means no shareable item; setPopup resets it to empty for unsupported item types.
    /// </summary>
    string _itemID = string.Empty;
    string _shareMent = string.Empty;
    /// <summary>
    /// Set on a share tap and cleared by unlockShare one second later, so further taps within that
    /// second are ignored.
    /// </summary>
    private bool isSharing = false;

    public GameObject[] particle1;
    public GameObject[] particle2;

    public MentBubble boyMent;
    public UnityEngine.Events.UnityAction onClose;
    #region UI Control

    private void OnEnable()
    {
        // Subscribed only while enabled, so only an active popup reacts to Twitter results;
        // OnDisable removes the same handlers.
        SA_Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction += OnTwitterPost;
        SA_Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction += OnTwitterAuth;
    }

    private void OnDisable()
    {
        SA_Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction -= OnTwitterPost;
        SA_Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
    }

    void setPopup(string itemID, UnityEngine.Events.UnityAction OnClose = null)
    {
        // Every particle object is turned off first, so only the set chosen by the item type below
        // is visible.
        if (particle1 != null && particle1.Length > 0)
        {
            for (int i = 0; i < particle1.Length; i++)
            {
                particle1[i].SetActive(false);
            }
        }

        if (particle2 != null && particle2.Length > 0)
        {
            for (int i = 0; i < particle2.Length; i++)
            {
                particle2[i].SetActive(false);
            }
        }

        // With an empty itemID all setup is skipped and only the close callback is stored.
        if (itemID != string.Empty)
        {
            ShopManager.ItemMetaData meta = Singleton<ShopManager>.Instance.getItemData(itemID);
            
            _itemID = meta.ID;
            // The share text puts the item's display name into a fixed message with a hashtag and
            // a link.
            _shareMent = string.Format("[모바일 게임 #청학동청년들 에서 {0}을(를) 획득하였습니다! #Alsavio {1}]", meta.Name, "https://game.example/share");
            ShopManager.ITEMTYPE itemType = (ShopManager.ITEMTYPE)meta.ItemType;

            // Chooses the view. Regular and premium hanbok parts and sets use the single-character
            // view with particle1. Couple_Set loads the partner character, with its speech bubble,
            // and uses particle2. Any other type clears the ID and message so nothing gets shared.
            switch (itemType)
            {
                case ShopManager.ITEMTYPE.gHanbok_set:
                case ShopManager.ITEMTYPE.gHanbok_hair:
                case ShopManager.ITEMTYPE.gHanbok_top:
                case ShopManager.ITEMTYPE.gHanbok_bottom:
                case ShopManager.ITEMTYPE.gHanbok_acc:
                case ShopManager.ITEMTYPE.gHanbok_face:
                case ShopManager.ITEMTYPE.gHanbokPremium_set:
                case ShopManager.ITEMTYPE.gHanbokPremium_hair:
                case ShopManager.ITEMTYPE.gHanbokPremium_top:
                case ShopManager.ITEMTYPE.gHanbokPremium_bottom:
                case ShopManager.ITEMTYPE.gHanbokPremium_acc:
                case ShopManager.ITEMTYPE.gHanbokPremium_face:
                    singleObj.SetActive(true);
                    coupleObj.SetActive(false);
                    if (particle1 != null && particle1.Length > 0)
                    {
                        for (int i = 0; i < particle1.Length; i++)
                        {
                            particle1[i].SetActive(true);
                        }
                        // The change sound plays only when particles exist for this view.
                        AudioController.Play("change");
                    }
                    Debug.Log(itemType);
                    break;

                case ShopManager.ITEMTYPE.Couple_Set:
                    // The couple metadata gives a target boy index, which CharacterManager maps to
                    // a character index; that character is loaded under bCharObj in hanbok.
                    ShopManager.CoupleLookMetaData coupleData = Singleton<ShopManager>.Instance.getCoupleLookMetaData(_itemID);
                    int bIdx = coupleData.field.targetBIdx;
                    int chIdx = Singleton<CharacterManager>.Instance.getChIdx(bIdx);
                    loadCharacter(chIdx, _itemID, true);
                    boyMent.setMent(coupleData.field.boyMent);
                    boyMent.gameObject.SetActive(true);

                    singleObj.SetActive(false);
                    coupleObj.SetActive(true);
                    if (particle2 != null && particle2.Length > 0)
                    {
                        for (int i = 0; i < particle2.Length; i++)
                        {
                            particle2[i].SetActive(true);
                        }
                        AudioController.Play("change");
                    }
                    break;

                default:
                    _itemID = string.Empty;
                    _shareMent = string.Empty;
                    Debug.LogError("[lego] lookchangesharepopup setLookchangesharepopup type error. unsupported type");
                    break;
            }

            // Sets the reward for the chosen type. For example, gHanbok_top gives "50" and the
            // label reads "+50". An unsupported type only logs an error and keeps the previous
            // amount.
            switch (itemType)
            {
                case ShopManager.ITEMTYPE.gHanbok_hair:
                case ShopManager.ITEMTYPE.gHanbok_top:
                case ShopManager.ITEMTYPE.gHanbok_bottom:
                case ShopManager.ITEMTYPE.gHanbok_acc:
                case ShopManager.ITEMTYPE.gHanbok_face:
                case ShopManager.ITEMTYPE.gHanbokPremium_hair:
                case ShopManager.ITEMTYPE.gHanbokPremium_top:
                case ShopManager.ITEMTYPE.gHanbokPremium_bottom:
                case ShopManager.ITEMTYPE.gHanbokPremium_acc:
                case ShopManager.ITEMTYPE.gHanbokPremium_face:
                    twitRewardGold = "50";
                    break;

                case ShopManager.ITEMTYPE.gHanbok_set:
                case ShopManager.ITEMTYPE.gHanbokPremium_set:
                    twitRewardGold = "100";
                    break;

                case ShopManager.ITEMTYPE.Couple_Set:
                    twitRewardGold = "100";
                    break;

                default:
                    Debug.LogError("[lego] lookchangesharepopup setLookchangesharepopup type error. unsupported type");
                    break;
            }

            if (twitGoldLabel != null)
            {
                twitGoldLabel.text = "+" + twitRewardGold;
            }

            if (twitBtn != null)
            {
                // The button is shown again because twitReward hides it after a successful post.
                twitBtn.SetActive(true);
            }
        }

        // Stored even when itemID is empty, so the callback still runs on Close.
        onClose = OnClose;
    }

    /// <summary>
    /// Only queues the request; the popup is set up later in StartLayer. Each call adds one
    /// request, and each StartLayer uses one.
    /// </summary>
    public void setLookchangesharepopup(string itemID, UnityEngine.Events.UnityAction OnClose = null)
    {
        if (setPopupQueue == null)
        {
            setPopupQueue = new Queue<SettingData>();
        }
        setPopupQueue.Enqueue(new SettingData(itemID, OnClose));
    }

    void loadCharacter(int chIdx, string itemID, bool isHanbok = true)
    {
        // All pooled characters are released first, so only one partner remains under bCharObj.
        chPool.UnUseAllCharacter();
        Character ch = chPool.UseCharacter(bCharObj, chIdx);
        ch.GetComponent<BlueCharacter>().isHanbok = isHanbok;
    }

    public override void StartLayer()
    {
        // setPopup runs before base.StartLayer, so the item, view and reward are set by then.
        SettingData ret = setPopupQueue.Dequeue();
        setPopup(ret.itemID, ret.OnClose);
        base.StartLayer();
    }

    protected override void Close()
    {
        // The item is added to SharedItemList on every close, whether or not a post was made.
        Singleton<DataTable>.Instance.SharedItemList.addItem(_itemID);
        if (sShotTexture != null)
        {
            Destroy(sShotTexture);
        }

        if (onClose != null)
        {
            // The callback runs before base.Close.
            onClose.Invoke();
        }

        base.Close();
    }

    #endregion

    public void twitBtnClick()
    {
        if (isSharing == false)
        {
            isSharing = true;
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
            // The coroutine is started by its name as a string, so renaming unlockShare without
            // changing this string stops the lock from ever clearing.
            StartCoroutine("unlockShare");

            ShareTwit();
        }
    }

    IEnumerator unlockShare()
    {
        yield return new WaitForSeconds(1.0f);
        isSharing = false;
    }

    /// <summary>
    /// Runs after a successful post. It records the item, pays the gold and opens a reward popup
    /// for the same amount, then hides the button so this popup cannot pay twice.
    /// </summary>
    void twitReward()
    {
        Singleton<DataTable>.Instance.SharedItemList.addItem(_itemID);
        GoldManager.gainGold(int.Parse(twitRewardGold));
        Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setGoldRewardPopup(int.Parse(twitRewardGold)), Singleton<MasterPopUpManager>.Instance.UIroot);
        twitBtn.SetActive(false);
    }

    #region Example

    void ShareTwit()
    {
        // Destroys the previous capture before taking a new one, so repeated attempts do not pile
        // up textures.
        if (sShotTexture != null)
        {
            Destroy(sShotTexture);
        }

        sShotTexture = sShotCamera.takeScreenShotTexture();
        TwitterSendImage(_shareMent, sShotTexture);
    }

    /// <summary>
    /// Authentication is started by TwitterSendImage when the user is not authed. On success the
    /// post is not resent; a popup asks the user to try again. On failure the manager is logged out
    /// if it reports being authed.
    /// </summary>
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

    /// <summary>
    /// A failed post logs out an authed session, so the next attempt authenticates again.
    /// </summary>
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

    /// <summary>
    /// Handles the same outcome for an ISN_Result. Success pays the reward, and failure opens a
    /// popup asking the user to check the Twitter account in the iPhone settings.
    /// </summary>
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
    /// When the user is not authed, this only starts authentication, and the message and texture
    /// are not posted; the user must tap share again after OnTwitterAuth reports back.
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
}
