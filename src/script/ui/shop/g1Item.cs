/*
 * Shop slot for one hanbok part. SetItem stores the metadata, passes the shared item data to the
 * base class, shows a charisma bonus label and sets a pooled icon at native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class g1Item : EquipItemManager
{
	public ShopManager.GHanbokItemMetaData _item;
	
	public ImagePool pool;	
	
	public Image icon;

	public void SetItem(ShopManager.GHanbokItemMetaData item)
	{
		_item = item;
		SetItem(item.item);
		
		ItemNameLabel.text = string.Format("매력도+{0}", item.field.getCharisma);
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
