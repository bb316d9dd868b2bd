/*
 * Drives one premium set card and its part cards: it fills them from shop data, wires their
 * buttons, equips or unequips parts through ShopManager, and recomputes every button state
 * whenever the shop raises OnItemUpdate. Buying goes through in-app purchase. The static OnBuySet
 * then equips the set and, through the static list of enabled instances, plays the change particle
 * on each card that shows that set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// The premium twin of g1SetInventory: the set is bought whole in the store, its parts are equipped one by one.
public class g1SetInventoryPremium : MonoBehaviour
{
	/// <summary>
	/// Holds only enabled instances, kept by OnEnable and OnDisable, so the static EquipSet can
	/// reach the cards on screen.
	/// </summary>
	static List<g1SetInventoryPremium> live = new List<g1SetInventoryPremium>();

	public Text detail;
	public EquipItemManager set;
	public List<g1ItemPremium> partItems;
	public GameObject particle;

	void OnEnable()
	{
		live.Add(this);
		Singleton<ShopManager>.Instance.OnItemUpdate += UpdateItemState;
	}
	void OnDisable()
	{
		live.Remove(this);
		// Instance is null when the app is not playing, so unsubscribing is skipped then.
		if( Singleton<ShopManager>.Instance != null )
			Singleton<ShopManager>.Instance.OnItemUpdate -= UpdateItemState;
	}

	public void SetItem(ShopManager.GHanbokSetPremiumMetaData setItem)
	{
		string[] partIDs = setItem.partItemIDs;
		// partIDs is indexed by card position, so the set needs at least as many part IDs as there
		// are part cards.
		for(int i = 0; i < partItems.Count; i++)
		{
			partItems[i].SetItem( Singleton<ShopManager>.Instance.getGHanbokItemPremiumMetaData(partIDs[i]) );
			partItems[i].OnEquipBtnClick = EquipBtnClick;
			partItems[i].OnUnEquipBtnClick = UnEquipBtnClick;
		}

		set.SetItem(setItem.item);
		detail.text = setItem.item.detail;

		set.OnBuyBtnClick = BuySetBtnClick;
		set.OnEquipBtnClick = EquipSetBtnClick;
		set.OnUnEquipBtnClick = UnEquipSetBtnClick;
	}

	// The store's purchase event brings OnBuySet.
	public void BuySetBtnClick(EquipItemManager from)
	{
		string productID = Singleton<ShopManager>.Instance.getPremiumPackageData(from.ItemInfo.ID).field.IAP_product_ID;
		Singleton<BecomeInappManager>.Instance.InappPurchase(productID);
	}

	// The set was sold (GoldManager grants it): wear it and show the charisma rise.
	public static void OnBuySet(string setItemID)
	{
		EquipSet(setItemID);
		int charisma = Singleton<ShopManager>.Instance.getGHanbokSetPremiumMetaData(setItemID).field.getCharisma;
		Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setCharismaUpPopup(charisma), null );
	}

	public void EquipSetBtnClick(EquipItemManager from)
	{
		EquipSet(from.ItemInfo.ID);
	}

	static void EquipSet( string setItemID )
	{
		foreach(var partID in Singleton<ShopManager>.Instance.getGHanbokSetPremiumMetaData(setItemID).partItemIDs)
		{
			Singleton<ShopManager>.Instance.EquipItem( partID );
		}
		// The look-change share popup opens only for sets not yet in the shared list.
		if( !Singleton<DataTable>.Instance.SharedItemList.ContainsItem(setItemID) )
		{
			Singleton<MasterPopUpManager>.Instance.openPopUp( Singleton<MasterPopUpManager>.Instance.setLookChangeSharePopup(setItemID) , null );
		}
		foreach(var inventory in live)
		{
			if( inventory.set.ItemInfo != null && inventory.set.ItemInfo.ID == setItemID ) inventory.playParticle();
		}
	}

	public void UnEquipSetBtnClick(EquipItemManager from)
	{
		for(int i = 0; i < partItems.Count; i++)
		{
			Singleton<ShopManager>.Instance.UnEquipItem( partItems[i].ItemInfo.ID );
		}
	}

	public void EquipBtnClick(EquipItemManager from)
	{
		Singleton<ShopManager>.Instance.EquipItem( from.ItemInfo.ID );
		playParticle();
	}

	public void UnEquipBtnClick(EquipItemManager from)
	{
		Singleton<ShopManager>.Instance.UnEquipItem( from.ItemInfo.ID );
	}

	void playParticle()
	{
		if( particle != null )
		{
			// Turning it off first makes SetActive(true) enable it again even if it was already
			// active.
			particle.SetActive(false);
			particle.SetActive(true);
			Singleton<baseObj>.Instance.PlaySFX("change");
		}
	}

	// Parts are sold only with the set.
	public void UpdateItemState()
	{
		// Starts true and drops on any part that is unbought or not worn; with no part cards the
		// set reads as fully equipped.
		bool isAllEquip = true;
		for(int i = 0; i < partItems.Count; i++)
		{
			string itemID = partItems[i].ItemInfo.ID;
			if( !Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID) )
			{
				partItems[i].setItemState( EquipItemManager.ItemState.NotSale );
				isAllEquip = false;
			}
			else if( Singleton<CharacterManager>.Instance.isCharacterEquip(0, itemID) )
			{
				partItems[i].setItemState( EquipItemManager.ItemState.Equip );
			}
			else
			{
				partItems[i].setItemState( EquipItemManager.ItemState.UnEquipped );
				isAllEquip = false;
			}
		}

		// Not bought gives Sale, bought with every part worn gives Equip, else UnEquipped; for
		// example, 3 parts with 2 worn gives UnEquipped.
		if( !Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(set.ItemInfo.ID) )	set.setItemState( EquipItemManager.ItemState.Sale );
		else if( isAllEquip )															set.setItemState( EquipItemManager.ItemState.Equip );
		else																			set.setItemState( EquipItemManager.ItemState.UnEquipped );
	}
}
