/*
 * Shop slot for a hanbok set. It shows the total charisma of the parts, the summed part prices as
 * the original price, and the set icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class g1Set : EquipItemManager
{
	public Text charisma;
	public Text OrigPrice;

	public ImagePool pool;		
	public Image icon;
	
	public void SetItem(ShopManager.GHanbokSetMetaData setItem)
	{
		SetItem( setItem.item );
		
		int allCharisma = 0;
		int allPrice = 0;
		string[] partIDs = setItem.partItemIDs;
		// Each part is looked up twice, once for charisma and once for price. For example, parts
		// priced 100 and 150 show 250.
		for( int i = 0; i < setItem.partItemIDs.Length; i++ )
		{
			allCharisma	+= Singleton<ShopManager>.Instance.getGHanbokItemMetaData( partIDs[i] ).field.getCharisma;
			allPrice += Singleton<ShopManager>.Instance.getGHanbokItemMetaData( partIDs[i] ).item.getPrice;
		}
		charisma.text = string.Format("매력도+{0}", allCharisma);
		OrigPrice.text = allPrice.ToString();
		
		icon.overrideSprite	= pool.getImage(setItem.field.iconImg);
		icon.SetNativeSize();
	}
}
