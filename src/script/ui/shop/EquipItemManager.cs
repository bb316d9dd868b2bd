using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// An item card of the shops: name and price, and buy / equip / unequip buttons that pass the card to their delegate.
public class EquipItemManager : MonoBehaviour
{
	public enum ItemState { Sale, NotSale, UnEquipped, Equip }

	public Text ItemNameLabel;
	public Text PriceLabel;
	public ItemButtonManager btns;

	public UnityAction<EquipItemManager> OnBuyBtnClick;
	public UnityAction<EquipItemManager> OnEquipBtnClick;
	public UnityAction<EquipItemManager> OnUnEquipBtnClick;

	public ShopManager.ItemMetaData ItemInfo { get; private set; }

	public void SetItem(ShopManager.ItemMetaData item)
	{
		ItemInfo = item;
		ItemNameLabel.text = item.Name;
		if( PriceLabel != null ) PriceLabel.text = item.getPrice.ToString();
	}

	public void setItemState(ItemState state)
	{
		btns.setBtnState(state);
	}

	public void BuyClick()
	{
		if( OnBuyBtnClick != null ) OnBuyBtnClick(this);
	}

	public void EquipClick()
	{
		if( OnEquipBtnClick != null ) OnEquipBtnClick(this);
	}

	public void UnEquipClick()
	{
		if( OnUnEquipBtnClick != null ) OnUnEquipBtnClick(this);
	}
}
