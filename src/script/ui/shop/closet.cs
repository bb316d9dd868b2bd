/*
 * On first Start, fills the regular and premium set inventories by position from the shop's set
 * metadata. Each later re-enable refreshes their owned and equipped state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCloset : MonoBehaviour
{
	public g1SetInventory[] SetItems;
	public g1SetInventoryPremium[] PrmSetItems;

	bool isInit = false;

	// Use this for initialization
	void Start () {
		for( int i = 0; i < SetItems.Length; i++ )
		{
			SetItems[i].SetItem(Singleton<ShopManager>.Instance.gHanbokSetMetaData[i]);
			SetItems[i].UpdateItemState();
		}
		
		for( int i = 0; i < PrmSetItems.Length; i++ )
		{
			PrmSetItems[i].SetItem(Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData[i]);
			PrmSetItems[i].UpdateItemState();
		}
		
		isInit = true;
	}

	void OnEnable()
	{
		// OnEnable runs before the first Start, when slots have no item data yet, so the refresh
		// waits for initialization.
		if( isInit )
		{
			for( int i = 0; i < SetItems.Length; i++ )
			{
				SetItems[i].UpdateItemState();
			}
			
			for( int i = 0; i < PrmSetItems.Length; i++ )
			{
				PrmSetItems[i].UpdateItemState();
			}
		}
	}

	
}
