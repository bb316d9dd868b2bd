/*
 * Premium hanbok part slot with no charisma label. Either overload forwards the item data to the
 * base class and sets a pooled icon at its native sprite size.
 */
using UnityEngine;
using UnityEngine.UI;

public class g1ItemPremium : EquipItemManager
{
	public ShopManager.GHanbokItemPremiumMetaData _item;
	
	public ImagePool pool;	
	
	public Image icon;

	public void SetItem(ShopManager.GHanbokItemPremiumMetaData item)
	{
		_item = item;
		SetItem(item.item);
		
		icon.overrideSprite	= pool.getImage(item.field.iconImg);
		icon.SetNativeSize();
	}
	public void SetItem(ShopManager.ItemMetaData item , string itemIcon )
	{
		SetItem(item);
		icon.overrideSprite	= pool.getImage( itemIcon );
		icon.SetNativeSize();
	}
}
