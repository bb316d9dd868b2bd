/*
 * Builds, configures and shows popups. Each set*Popup method gets a popup GameObject from
 * loadPopUp, configures its component with the given arguments and returns it as an mLayer. The
 * caller then passes that layer to openPopUp or waitPopUp, which hand it to the current scene's
 * AddLayer or AddWaitLayer. loadPopUp first looks in a name-keyed dictionary built from the
 * popupPool array and reuses that instance. Otherwise it instantiates a prefab from Resources
 * under "popup/" and parents it under SceneUIRoot, falling back to UIroot. Application pause
 * changes are forwarded to the OnPause callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class MasterPopUpManager : Singleton<MasterPopUpManager> 
{
    private BCScene _nowScene;
    /// <summary>
    /// Returns the scene set through the setter when there is one. Otherwise it looks up the
    /// BCScene component of BCSceneManager's current scene on every read. Setting null brings back
    /// that lookup.
    /// </summary>
    public BCScene nowScene
    {
        get
        {
            if(_nowScene != null)   return _nowScene;
            else                    return BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
        }
        set
        {
            _nowScene = value;
        }
    }

    public Transform UIroot;
    public Transform SceneUIRoot;
    /// <summary>
    /// Pooled popups are matched by GameObject name, so an entry only replaces the Resources prefab
    /// when its name equals the popupName passed to loadPopUp, for example "okpopup".
    /// </summary>
    public mLayer[] popupPool;
    private Dictionary<string, mLayer> _popupPool;

    /// <summary>
    /// OnPause is a single public delegate field, so assigning it with = replaces any handler set
    /// earlier.
    /// </summary>
    public UnityAction<bool> OnPause;

    /// <summary>
    /// The dictionary is built only once, and only when popupPool has at least one entry. Two
    /// pooled objects with the same name make Add throw.
    /// </summary>
    void Init()
    {
        if(popupPool.Length > 0 && _popupPool == null)
        {
            _popupPool = new Dictionary<string, mLayer>();
            for(int i = 0; i < popupPool.Length; i++)
            {
                _popupPool.Add(popupPool[i].gameObject.name, popupPool[i]);
            }
        }
    }

    /// <summary>
    /// A pooled instance is returned as it is, without reparenting. A name not in the pool gets a
    /// fresh instance on every call, because instantiated popups are not added to _popupPool. Names
    /// with a slash, such as "cloud/loginpopup", resolve to subfolders under Resources/popup.
    /// </summary>
    GameObject loadPopUp(string popupName)
    {
        Init();

        GameObject obj = null;

        if(_popupPool.ContainsKey(popupName))
        {
            obj = _popupPool[popupName].gameObject;
        }
        else
        {
            obj = Instantiate(Resources.Load<GameObject>("popup/" + popupName));
            
            Transform targetRoot = (SceneUIRoot != null) ? SceneUIRoot : UIroot;

            // worldPositionStays is false, so the prefab keeps its local position, rotation and
            // scale under the new root.
            obj.transform.SetParent(targetRoot, false);
        }
		
        return obj;
    }

    public void openPopUp(mLayer layer, Transform root = null)
    {
        // root only moves the layer. With null, the layer stays wherever loadPopUp placed it.
        if (root != null)    layer.transform.SetParent(root, false);

        Singleton<MasterPopUpManager>.Instance.nowScene.AddLayer(layer);
    }

    public void waitPopUp(mLayer layer, Transform root = null)
    {
        if (root != null)    layer.transform.SetParent(root, false);

        // Same as openPopUp, except the layer goes to the scene's AddWaitLayer instead of
        // AddLayer.
        Singleton<MasterPopUpManager>.Instance.nowScene.AddWaitLayer(layer);
    }

    public mLayer setOkPopup(string mes, UnityAction del = null, string btnText = "")
    {
        GameObject obj = loadPopUp("okpopup");
        OkPopUpManager popup = obj.GetComponent<OkPopUpManager>();
		// The title is always empty here. setOkPopupCloud uses the same component on the cloud
		// prefab and passes the caller's title.
		popup.setOkPopUp(mes, del, btnText, string.Empty);
        return popup;
    }

	/// <summary>
	/// When the caller gives no labels, the buttons show the Korean default labels. cancelDel is
	/// optional, but okDel comes first and has no default.
	/// </summary>
	public mLayer setOkCancelPopup(UnityAction okDel, string mes = "", string okText = "확인", string cancelText = "취소", UnityAction cancelDel = null)
    {
        GameObject obj = loadPopUp("okcancelpopup");
        OkCancelPopUp popup = obj.GetComponent<OkCancelPopUp>();
        popup.setOkCancelPopUp(okDel, mes, okText, cancelText, cancelDel);
        return popup;
    }

    public mLayer setItemBuyPopup(string itemID, UnityAction onItembuy = null)
    {
        GameObject obj = loadPopUp("itembuypopup");
        ItemBuyPopup popup = obj.GetComponent<ItemBuyPopup>();
        popup.setItemBuyPopup(itemID, onItembuy);
        return popup;
    }

    public mLayer setGoldChargePopup(int pageIdx = 0)
    {
        GameObject obj = loadPopUp("goldchargepopup");
        GoldChargePopup popup = obj.GetComponent<GoldChargePopup>();
        popup.setGoldchargepopup(pageIdx);
        return popup;
    }

    public mLayer setCharismaUpPopup(int increase)
    {
        GameObject obj = loadPopUp("charismauppopup");
        CharismaUpPopup popup = obj.GetComponent<CharismaUpPopup>();
        popup.setCharismaUpPopup(increase);
        return popup;
    }

    public mLayer setLookChangeSharePopup(string itemID, UnityAction OnClose = null)
    {
        GameObject obj = loadPopUp("lookchangesharepopup");
        lookchangesharepopup popup = obj.GetComponent<lookchangesharepopup>();
        popup.setLookchangesharepopup(itemID, OnClose);
        return popup;
    }

    public mLayer setGoldRewardPopup(int gold, string message = "")
    {
        GameObject obj = loadPopUp("goldrewardpopup");
        GoldRewardPopup popup = obj.GetComponent<GoldRewardPopup>();
        popup.setGoldRewardPopup(gold, message);
        return popup;
    }

    /// <summary>
    /// Uses the same GoldRewardPopup component and setup as setGoldRewardPopup, only on the
    /// attendrewardpopup prefab.
    /// </summary>
    public mLayer setAttendPopup(int gold, string message = "")
    {
        GameObject obj = loadPopUp("attendrewardpopup");
        GoldRewardPopup popup = obj.GetComponent<GoldRewardPopup>();
        popup.setGoldRewardPopup(gold, message);
        return popup;
    }

    public mLayer setLikeUpPopup(int[] bIdxs, int likePoint, UnityAction OnClose = null)
    {
        GameObject obj = loadPopUp("likeuppopup");
        LikeUpPopup popup = obj.GetComponent<LikeUpPopup>();
        popup.setLikeUpPopup(bIdxs, likePoint, OnClose);
        return popup;
    }

    public mLayer setNormalEndingPopup(string message = "")
    {
        GameObject obj = loadPopUp("normalendingpopup");
        NormalEndingPopup popup = obj.GetComponent<NormalEndingPopup>();
        popup.setNormalEndingPopup(message);
        return popup;
    }

    public mLayer setReviewPopup(int idx)
    {
        GameObject obj = loadPopUp("reviewpopup");
        reviewPopup popup = obj.GetComponent<reviewPopup>();
        popup.setReviewPopup(idx);
        return popup;
    }

    public mLayer setDatePopup(int bIdx)
    {
        GameObject obj = loadPopUp("datepopup");
        datePopup popup = obj.GetComponent<datePopup>();
        popup.setDatePopup(bIdx);
        return popup;
    }

    /// <summary>
    /// No setup call is made, so the popup opens in whatever state its prefab or pooled instance
    /// already holds. setNomoreVideoPopup, setResourcePopup, setPremiumPackagePopup and
    /// setLoginPopup follow the same pattern.
    /// </summary>
    public mLayer setCouponPopup()
    {
        GameObject obj = loadPopUp("couponpopup");
        couponPopup popup = obj.GetComponent<couponPopup>();
        return popup;
    }

    public mLayer setInsertNamePopup(UnityAction OnClose = null)
    {
        GameObject obj = loadPopUp("insertnamepopup");
        insertNamePopup popup = obj.GetComponent<insertNamePopup>();
        popup.setInserNamePopup(OnClose);
        return popup;
    }

    public mLayer setIllustSharePopup(illustSharePopup.Type type, int StoryNumber, bool isReplay = false)
    {
        GameObject obj = loadPopUp("illustsharepopup");
        illustSharePopup popup = obj.GetComponent<illustSharePopup>();
        popup.setIllustSharePopup(type, StoryNumber, isReplay);
        return popup;
    }

    public mLayer setCouponRewardPopup(string title, CouponRewardPopup.RewardType itemType, string message, string data = "")
    {
        GameObject obj = loadPopUp("couponrewardpopup");
        CouponRewardPopup popup = obj.GetComponent<CouponRewardPopup>();
        popup.setCouponRewardPopup(title, itemType, message, data);
        return popup;
    }

    public mLayer setNomoreVideoPopup()
    {
        GameObject obj = loadPopUp("nomorevideopopup");
        mLayer popup = obj.GetComponent<mLayer>();
        return popup;
    }

    public mLayer setVideoAdPopup()
    {
        GameObject obj = loadPopUp("videoadpopup");
        VideoAdPopup popup = obj.GetComponent<VideoAdPopup>();
        popup.setVideoAdPopup();
        return popup;
    }

    public mLayer setResourcePopup()
    {
        GameObject obj = loadPopUp("resourcepopup");
        mLayer popup = obj.GetComponent<mLayer>();
        return popup;
    }

    public mLayer setPremiumPackagePopup(int num)
    {
        // The prefab name is built from num: num 2 loads "premiumpopup_2".
        GameObject obj = loadPopUp("premiumpopup_" + num);
        mLayer popup = obj.GetComponent<mLayer>();
        return popup;
    }

    public mLayer setLoginPopup()
    {
        GameObject obj = loadPopUp("cloud/loginpopup");
        LoginPopup popup = obj.GetComponent<LoginPopup>();
        return popup;
    }
    
    public mLayer setDataLoadCheckpopup(string stringData, string Description, long LastModifiedTimestamp, UnityAction OnClose = null)
    {
        GameObject obj = loadPopUp("cloud/dataloadcheckpopup");
        DataLoadCheckpopup popup = obj.GetComponent<DataLoadCheckpopup>();
        popup.setDataLoadCheckpopup(stringData, Description, LastModifiedTimestamp, OnClose);
        return popup;
    }

    public mLayer setOkPopupCloud(string mes, UnityAction del = null, string btnText = "", string title = "")
    {
        GameObject obj = loadPopUp("cloud/messagepopup");
        OkPopUpManager popup = obj.GetComponent<OkPopUpManager>();
        popup.setOkPopUp(mes, del, btnText, title);
        return popup;
    }

    /// <summary>
    /// Same arguments as setOkCancelPopup plus a button type, defaulting to
    /// ChoicePopup.BtnType.Google, loaded from the cloud popup folder.
    /// </summary>
    public mLayer setChoicePopup(UnityAction okDel, string mes = "", string okText = "확인", string cancelText = "취소", UnityAction cancelDel = null, ChoicePopup.BtnType type = ChoicePopup.BtnType.Google)
    {
        GameObject obj = loadPopUp("cloud/choicepopup");
        ChoicePopup popup = obj.GetComponent<ChoicePopup>();
        popup.setChoicePopup(okDel, mes, okText, cancelText, cancelDel, type);
        return popup;
    }

    /// <summary>
    /// Unity calls this on pause and resume. The value is passed to whatever delegate is currently
    /// stored in the singleton's OnPause.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (Singleton<MasterPopUpManager>.Instance.OnPause != null)
        {
            Singleton<MasterPopUpManager>.Instance.OnPause(pauseStatus);
        }
    }
}
