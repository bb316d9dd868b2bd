/*
 * Shows one premium package. init loads its metadata by itemID, sets the background image and the
 * original and current prices, then sets the button to owned or on sale. A package counts as sold
 * out once its ID is in ItemBuyList. Every successful in-app purchase event makes it check its
 * state again and notify its parent through onItemBtnUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class packageItem : MonoBehaviour
{
    private const string commonResPath = "premium/"; // Resources.Load(commonResPath + resName)

    private ShopManager.PremiumPackageMetaData _pData = null;
    public ItemButtonManager btns;
    public Image bg;
    public Text origPrice;
    public Text Price;

    public bool isSoldOut
    {
        // Reads _pData, so init must run before this is used.
        get { return Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(_pData.field.ID); }
    }

    public string itemID = string.Empty;
    public bool isInit = false;

    public UnityEngine.Events.UnityAction onItemBtnUpdate;

    void OnEnable()
    {
        BecomeInappManager.PurchaseSucceedEvent += OnIAPPurchase;
    }

    void OnDisable()
    {
        BecomeInappManager.PurchaseSucceedEvent -= OnIAPPurchase;
    }

    public void init()
    {
        _pData = Singleton<ShopManager>.Instance.getPremiumPackageData(itemID);

        Debug.Log("path " + commonResPath + _pData.field.packageImg);
        bg.sprite = Resources.Load<Sprite>(commonResPath + _pData.field.packageImg);
        Debug.Log("bg.sprite " + bg.sprite);
        // The original price is hidden when it is zero or less; otherwise it is shown with group
        // separators, for example 12000 as 12,000.
        if (_pData.field.origPrice <= 0)
        {
            origPrice.gameObject.SetActive(false);
        }
        else
        {
            origPrice.text = string.Format("{0:N0}", _pData.field.origPrice);
        }
        Price.text = string.Format("{0:N0}원", _pData.item.getPrice);
        isInit = true;

        itemBtnUpate();
    }

    public void itemBtnUpate()
    {
        // The button state changes only after init, but the callback below runs either way.
        if (isInit == true)
        {
            if (isSoldOut)
            {
                btns.setBtnState(EquipItemManager.ItemState.Equip);
            }
            else
            {
                btns.setBtnState(EquipItemManager.ItemState.Sale);
            }
        }

        if (onItemBtnUpdate != null)
        {
            onItemBtnUpdate.Invoke();
        }
    }

    #region Button Event

    public void BuyBtnClick()
    {
        // The result arrives later through PurchaseSucceedEvent, which calls OnIAPPurchase.
        Singleton<BecomeInappManager>.Instance.InappPurchase(_pData.field.IAP_product_ID);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }

    #endregion

    /// <summary>
    /// Runs on every successful purchase, not only purchases of this package, and checks the
    /// sold-out state again.
    /// </summary>
    public void OnIAPPurchase(BecomeInappManager.Product product)
    {
        itemBtnUpate();
    }
}
