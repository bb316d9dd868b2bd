/*
 * Couple shop item for the my-room scene. It shows a veil and stops effects while the item is not
 * worn, offers a jump to the date scene after a purchase, and skips the button sound on the first
 * item selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyroomCoupleShop : CoupleItem 
{
	public GameObject veil;

	bool startMute = true;

	public override void setItemPreviewLock( bool isOpen )
	{
		base.setItemPreviewLock(isOpen);
		veil.SetActive(!isOpen);
		
		if( !isOpen )
		{
			for( int i = 0; i < particle.Length; i++ )
				particle[i].SetActive(false);
		}
	}

	protected override void OnItemBuy( string ItemID )
	{
		base.OnItemBuy(ItemID);
		
		Singleton<MasterPopUpManager>.Instance.waitPopUp(Singleton<MasterPopUpManager>.Instance.setOkCancelPopup( ()=>
		{
			BCSceneManager.Instance.Action( BCSceneManager.ACTION.ACTION_PUSH, SceneList.date.ToString() );
		} , "일러스트가 포함된\n특별하게 마실가기 장소가 열렸습니다.\n지금 바로 이동하시겠습니까?"),null );
	}

	public override void setCoupleItem(int boyIdx)
	{
		base.setCoupleItem(boyIdx);
		
		if( !startMute )
			Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
		else startMute = false;
	}
	
}
