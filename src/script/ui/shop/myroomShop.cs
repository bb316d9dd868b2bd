/*
 * Drives the shop panel through the Animator's integer "state". setShop sets it to a tab index and
 * stays silent the first time. BtnClick toggles it between -1 and the toggle group's active index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyroomShop : MonoBehaviour {

	Animator anim;
	public mToggleGroup categoryGroup;
	bool startMute = true;

	public void setShop( int tabNumber )
	{
		// The Animator is looked up lazily by either method, and without one only the sound plays.
		if( anim == null )
			anim = GetComponent<Animator>();
			
		if( anim != null )
		{
			anim.SetInteger("state", tabNumber);
		}
		
		if( !startMute )
			Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
		else startMute = false;
	}
	
	public void BtnClick()
	{
		if( anim == null )
			anim = GetComponent<Animator>();
			
		if( anim != null )
		{
			int state = anim.GetInteger("state");
			if( state < 0 ) 
			{
				int tabIdx = categoryGroup.getActiveToggleIdx();
				anim.SetInteger("state", tabIdx);
			}
			else anim.SetInteger("state", -1);
		}
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}
}
