/*
 * Binds one hanbok set and its part slots, pointing each slot's buy, equip and unequip handlers at
 * this object. Buying a part or the whole set opens a buy popup whose callback equips and queues a
 * charisma-up popup. Equipping offers a share popup for unshared items and restarts the particle
 * effect. UpdateItemState sets each part's state from ownership and the equip tables, then the
 * set's state from all parts. It reruns on every shop item update while enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class g1SetInventory : MonoBehaviour
{
	public Text detail;
	public g1Set set;
	/// <summary>
	/// Slots are filled in order from partItemIDs, so the set must list at least as many parts as
	/// there are slots.
	/// </summary>
	public List<g1Item> partItems;
	public GameObject particle;
	
	void OnEnable()
	{
		Singleton<ShopManager>.Instance.OnItemUpdate += UpdateItemState;
	}
	void OnDisable()
	{
		if( Singleton<ShopManager>.Instance != null )
		{
			Singleton<ShopManager>.Instance.OnItemUpdate -= UpdateItemState;
		}
	}
	
	/// <summary>
	/// Parts are bound first, then the set slot, and each call replaces any handlers assigned
	/// before.
	/// </summary>
	public void SetItem(ShopManager.GHanbokSetMetaData setItem)
	{
		string[] partIDs = setItem.partItemIDs;
		
		for(int i = 0; i < partItems.Count; i++)
		{
			string itemID = partIDs[i];
			partItems[i].SetItem( Singleton<ShopManager>.Instance.getGHanbokItemMetaData(itemID) );
			
			partItems[i].OnBuyBtnClick = BuyBtnClick;
			partItems[i].OnEquipBtnClick = EquipBtnClick;
			partItems[i].OnUnEquipBtnClick = UnEquipBtnClick;
		}
			
		set.SetItem(setItem);
		detail.text = setItem.item.detail;
		
		set.OnBuyBtnClick = BuySetBtnClick;
		set.OnEquipBtnClick = EquipSetBtnClick;
		set.OnUnEquipBtnClick = UnEquipSetBtnClick;
	}
	
	public void BuySetBtnClick(EquipItemManager from)
	{
		// The charisma total over the set's parts is computed up front and captured for the popup
		// callback.
		string setItemID = from.ItemInfo.ID;
		string[] partIDs = Singleton<ShopManager>.Instance.getGHanbokSetMetaData(setItemID).partItemIDs;
		int allCharisma = 0;
		for( int i = 0; i < partIDs.Length; i++ )
		{
			string partID = partIDs[i];
			allCharisma	+= Singleton<ShopManager>.Instance.getGHanbokItemMetaData(partID).field.getCharisma;
		}
		
		mLayer popup = Singleton<MasterPopUpManager>.Instance.setItemBuyPopup( setItemID , ()=> {
		
			// Equipping a set equips every listed part in order.
			EquipSet(setItemID);
			Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setCharismaUpPopup(allCharisma), null );
		});
		Singleton<MasterPopUpManager>.Instance.openPopUp( popup , null );
	}
	
	public void EquipSetBtnClick(EquipItemManager from)
	{
		string setItemID = from.ItemInfo.ID;
		EquipSet( setItemID );
	}
	
	void EquipSet( string setItemID )
	{
		var partIDs = Singleton<ShopManager>.Instance.getGHanbokSetMetaData(setItemID).partItemIDs;
		foreach(var partID in partIDs)
		{
			Singleton<ShopManager>.Instance.EquipItem( partID );
		}
		if( !Singleton<DataTable>.Instance.SharedItemList.ContainsItem(setItemID) )
		{
			// Share status here is keyed by the set ID, separately from the part IDs.
			Singleton<MasterPopUpManager>.Instance.openPopUp( Singleton<MasterPopUpManager>.Instance.setLookChangeSharePopup(setItemID) , null );
		}
		if( particle != null )
		{
			particle.SetActive(false);
			particle.SetActive(true);
			Singleton<baseObj>.Instance.PlaySFX("change");
		}
	}
	
	public void UnEquipSetBtnClick(EquipItemManager from)
	{
		// Unequips the parts bound to this inventory's slots, not the parts looked up from the
		// clicked item.
		for(int i = 0; i < partItems.Count; i++)
		{
			string itemID = partItems[i].ItemInfo.ID;
			Singleton<ShopManager>.Instance.UnEquipItem( itemID );
		}
	}
	
	public void BuyBtnClick(EquipItemManager from)
	{
		string itemID = from.ItemInfo.ID;
		// Only this part's charisma goes into the charisma-up popup.
		int allCharisma = Singleton<ShopManager>.Instance.getGHanbokItemMetaData(itemID).field.getCharisma;
		
		mLayer popup = Singleton<MasterPopUpManager>.Instance.setItemBuyPopup( itemID , ()=> {
			Equip(itemID);
			Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setCharismaUpPopup(allCharisma), null );
		});
		Singleton<MasterPopUpManager>.Instance.openPopUp( popup , null );
	}

	public void EquipBtnClick(EquipItemManager from)
	{
		string itemID = from.ItemInfo.ID;
		Equip(itemID);
	}
	
	void Equip( string itemID )
	{
		Singleton<ShopManager>.Instance.EquipItem( itemID );
		if( !Singleton<DataTable>.Instance.SharedItemList.ContainsItem(itemID) )
		{
			Debug.Log("unSharedItem");
			
			Singleton<MasterPopUpManager>.Instance.openPopUp( Singleton<MasterPopUpManager>.Instance.setLookChangeSharePopup(itemID) , null );
		}
		if( particle != null )
		{
			particle.SetActive(false);
			particle.SetActive(true);
			Singleton<baseObj>.Instance.PlaySFX("change");
		}
	}

	public void UnEquipBtnClick(EquipItemManager from)
	{
		string itemID = from.ItemInfo.ID;
		Singleton<ShopManager>.Instance.UnEquipItem( itemID );
	}
	
	/// <summary>
	/// A part is Equip when owned and in row 0 of either equip table, UnEquipped when owned but not
	/// worn, and Sale when not owned. The set is Equip when all parts are owned and worn,
	/// UnEquipped when all are owned but not all worn, NotSale when some are owned, and Sale when
	/// none are. For example, one of three owned gives NotSale.
	/// </summary>
	public void UpdateItemState()
	{
		bool isAll = true;
		bool isAllEquip = true;
		bool hasOne = false;
		for(int i = 0; i < partItems.Count; i++)
		{
			var itemData = partItems[i].ItemInfo;
			if( Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemData.ID) )
			{
				hasOne = true;
				if( Singleton<DataTable>.Instance.EquipTableHanbok.containInRow(0,itemData.ID) || 
					Singleton<DataTable>.Instance.EquipTableDaily.containInRow(0,itemData.ID) )
				{
					partItems[i].setItemState( EquipItemManager.ItemState.Equip );
				}
				else
				{
					partItems[i].setItemState( EquipItemManager.ItemState.UnEquipped );
					isAllEquip = false;
				}
			}
			else
			{
				isAll = false;
				partItems[i].setItemState( EquipItemManager.ItemState.Sale );
			}
		}
		
		if( isAll )
		{
			if( isAllEquip )			set.setItemState( EquipItemManager.ItemState.Equip );
			else 						set.setItemState( EquipItemManager.ItemState.UnEquipped );
		}
		else 
		{
			if( hasOne )				set.setItemState( EquipItemManager.ItemState.NotSale );
			else						set.setItemState( EquipItemManager.ItemState.Sale );
		}
	}
}
