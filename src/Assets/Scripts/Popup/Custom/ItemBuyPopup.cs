/*
 * A buy confirmation that shows a preview for the item's type and, on OK, takes the gold price and
 * then buys the item through ShopManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemBuyPopup : OkCancelPopUp
{
    public g1Item item;
    public g1Set setItem;
    public GameObject payChoice;
    public Text PayChoiceLabel;
    public GameObject goldbar;

    //onBuy이벤트 처리용.
    UnityEngine.Events.UnityAction _onItembuy;

    ShopManager.ItemMetaData itemData = null;

    /// <summary>
    /// Ok becomes the OK action, and the message is cleared afterwards so only the pay-choice and
    /// answer types set their own text.
    /// </summary>
    public void setItemBuyPopup(string itemID, UnityEngine.Events.UnityAction onItembuy = null)
    {
        setOkCancelPopUp(Ok);
        message.text = string.Empty;
        _onItembuy = onItembuy;
        itemData = ShopManager.Instance.getItemData(itemID);
        // The item's stored ItemType is cast to ShopManager.ITEMTYPE to choose which preview to
        // show.
        ShopManager.ITEMTYPE type = (ShopManager.ITEMTYPE)itemData.ItemType;

        // The gold bar is hidden by default and only the pay-choice and answer types show it
        // again.
        goldbar.SetActive(false);

        // Set items use the set preview, single clothing pieces and couple sets use the
        // single-item preview, and pay choices and answers show the price box with a message.
        switch (type)
        {
            case ShopManager.ITEMTYPE.gHanbok_set:
                payChoice.SetActive(false);
                item.gameObject.SetActive(false);
                setItem.gameObject.SetActive(true);
                setItem.SetItem(ShopManager.Instance.getGHanbokSetMetaData(itemID));
                break;
            case ShopManager.ITEMTYPE.gHanbok_hair:
            case ShopManager.ITEMTYPE.gHanbok_top:
            case ShopManager.ITEMTYPE.gHanbok_bottom:
            case ShopManager.ITEMTYPE.gHanbok_acc:
            case ShopManager.ITEMTYPE.gHanbok_face:
                payChoice.SetActive(false);
                setItem.gameObject.SetActive(false);
                item.gameObject.SetActive(true);
                item.SetItem(ShopManager.Instance.getGHanbokItemMetaData(itemID));

                break;

            case ShopManager.ITEMTYPE.Couple_Set:
                payChoice.SetActive(false);
                setItem.gameObject.SetActive(false);
                item.gameObject.SetActive(true);
                ShopManager.CoupleLookMetaData cData = ShopManager.Instance.getCoupleLookMetaData(itemID);
                // Couple sets show their item with the field's icon image.
                item.SetItem(cData.item, cData.field.iconImg);

                break;
            case ShopManager.ITEMTYPE.PayChoice:
                setItem.gameObject.SetActive(false);
                item.gameObject.SetActive(false);
                PayChoiceLabel.text = itemData.getPrice.ToString();
                payChoice.SetActive(true);
                goldbar.SetActive(true);
                message.text = "이 선택지를 구매하시겠습니까?";
                break;

            case ShopManager.ITEMTYPE.Answer:
                    setItem.gameObject.SetActive(false);
                    item.gameObject.SetActive(false);
                    ShopManager.AnswerItemMetaData answerData = ShopManager.Instance.getAnswerItemMetaData(itemID);
                    PayChoiceLabel.text = itemData.getPrice.ToString();
                    payChoice.SetActive(true);
                    goldbar.SetActive(true);
                    // The answer's target index picks the name from BoyNames for the message.
                    message.text = string.Format("{0}의 맘보기를 구매하시겠습니까?\n<color=#C02356>※한 번 구매한 해답지는 계속 사용 가능합니다.</color>",
                        Singleton<DataTable>.Instance.BoyNames[answerData.field.targetBIdx]);
                break;

            // Unknown types only log an error, so the preview objects keep whatever state the last
            // call left.
            default:
                Debug.LogError("ItemBuyPopup setItemBuyPopup unsupported item. " + itemID);
                break;
        }
    }




    /// <summary>
    /// Passes onBuy as the callback to GoldManager.loseGold along with the price and true.
    /// </summary>
    private void Ok()
    {
        GoldManager.loseGold(itemData.getPrice, onBuy, true);
    }
    /// <summary>
    /// Buys by the ID in the stored metadata and passes on the caller's onItembuy.
    /// </summary>
    private void onBuy()
    {
        ShopManager.Instance.BuyItem(itemData.ID, _onItembuy);
    }
}
