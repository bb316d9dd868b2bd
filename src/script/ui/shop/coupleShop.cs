/*
 * Shows one couple-look shop item. It places a girl and a boy character from a pool, dresses both
 * in the item, and sets the button state from ownership and whether character 0 wears it. Buying
 * equips the item, adds like points to the targeted boy, queues a like-up popup and then calls the
 * OnItemBuy hook. Equipping may offer a share popup and replays particle effects. The state
 * refreshes on enable and on every shop item update while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoupleItem : EquipItemManager
{
	public CharacterPool pool;
	public Transform girl;
	public Transform boy;

	/// <summary>
	/// Characters taken from the pool for the current item, replaced on each setCoupleItem call.
	/// </summary>
	protected Character ch_g;
	protected Character ch_b;
	
	public GameObject[] particle;
	void OnEnable()
	{
		UpdateItemState();
		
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
	/// boyIdx indexes coupleLookMetaData and maps to a character index through CharacterManager.
	/// The pool is emptied first, so only the two new characters remain in use.
	/// </summary>
	public virtual void setCoupleItem( int boyIdx )
	{
		Init();
		ShopManager.CoupleLookMetaData couple = Singleton<ShopManager>.Instance.coupleLookMetaData[boyIdx];
		string item = couple.item.ID;

		SetItem( couple.item );
		
		pool.UnUseAllCharacter();
		// The girl always uses character index 0.
		ch_g = pool.UseCharacter( girl , 0 );
		ch_b = pool.UseCharacter( boy  , Singleton<CharacterManager>.Instance.getChIdx(boyIdx)  );
		Singleton<CharacterManager>.Instance.lookChange(ch_g, item);
		Singleton<CharacterManager>.Instance.lookChange(ch_b, item);
		
		UpdateItemState();
		
		// Particles are switched off so an earlier equip effect does not carry over to the new
		// item.
		if( particle != null && particle.Length > 0 )
			for( int i = 0; i < particle.Length; i++ )
				particle[i].SetActive(false);
	}
	
	/// <summary>
	/// Assigns default handlers only where none is set, so handlers assigned elsewhere are kept.
	/// </summary>
	void Init()
	{
		if( OnBuyBtnClick == null ) OnBuyBtnClick = BuyBtnClick;
		if( OnEquipBtnClick == null ) OnEquipBtnClick = EquipBtnClick;
		if( OnUnEquipBtnClick == null ) OnUnEquipBtnClick = UnEquipBtnClick;
	}

	/// <summary>
	/// Owned and worn by character 0 gives Equip, owned but not worn gives UnEquipped, and not
	/// owned gives Sale.
	/// </summary>
	ItemState ItemCheck( string itemID )
	{
		if( Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID) )
		{
			if( Singleton<CharacterManager>.Instance.isCharacterEquip(0 , itemID) )
				return ItemState.Equip;
			else
				return ItemState.UnEquipped;
		}
		else
			return ItemState.Sale;
	}
	
	public void UpdateItemState()
	{
		if( ItemInfo != null )
		{
			ItemState state = ItemCheck( ItemInfo.ID );
			setItemState( state );
			
			switch( state )
			{
				case ItemState.Equip:
					// Passes true only for Equip; in MyroomCoupleShop that hides the veil.
					setItemPreviewLock( true );
					break;
				default:
					setItemPreviewLock( false );
					break;
			}
		}
	}
	
	public void BuyBtnClick(EquipItemManager from)
	{
		string itemID = from.ItemInfo.ID;
		// The target boy and like points are read before the popup opens and are captured by the
		// callback.
		ShopManager.CoupleLookMetaData couple = Singleton<ShopManager>.Instance.getCoupleLookMetaData(itemID);
		int bIdx = couple.field.targetBIdx;
		int likePoint  = Singleton<ShopManager>.Instance.getCoupleLookMetaData(itemID).field.getLikePoint;
		// The callback equips the item, adds likePoint to boy bIdx, queues the like-up popup, then
		// calls OnItemBuy.
		mLayer popup = Singleton<MasterPopUpManager>.Instance.setItemBuyPopup( itemID , ()=> {
			Equip(itemID);
			Singleton<DataTable>.Instance.BoyLikeScores.addPoint(bIdx, likePoint);
			Singleton<MasterPopUpManager>.Instance.waitPopUp( Singleton<MasterPopUpManager>.Instance.setLikeUpPopup( new int[]{ bIdx }, likePoint), null );

			OnItemBuy(itemID);
		});
		Singleton<MasterPopUpManager>.Instance.openPopUp( popup , null );
	}
	protected virtual void OnItemBuy( string ItemID )
	{
	}

	public void EquipBtnClick(EquipItemManager from)
	{
		string itemID = from.ItemInfo.ID;
		Equip(itemID);
	}

	void Equip( string itemID )
	{
		Singleton<ShopManager>.Instance.EquipItem( itemID );
		// The share popup is offered only for items not yet in SharedItemList; its callback
		// records the item so it is not offered again.
		if( !Singleton<DataTable>.Instance.SharedItemList.ContainsItem(itemID) )
		{
			Singleton<MasterPopUpManager>.Instance.openPopUp( Singleton<MasterPopUpManager>.Instance.setLookChangeSharePopup(itemID, ()=>
			{
				Singleton<DataTable>.Instance.SharedItemList.addItem(itemID);
			}) , null );
			Debug.Log("openShare");
		}
		
		if( particle != null && particle.Length > 0 )
		{
			for( int i = 0; i < particle.Length; i++ )
			{
				// Turning each effect off and on replays it even if it was already active.
				particle[i].SetActive(false);
				particle[i].SetActive(true);
			}
			AudioController.Play("change");
		}
	}

	public void UnEquipBtnClick(EquipItemManager from)
	{
		string itemID = from.ItemInfo.ID;
		Singleton<ShopManager>.Instance.UnEquipItem( itemID );
	}

	public virtual void setItemPreviewLock( bool isOpen )
	{
	}
}
