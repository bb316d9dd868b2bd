/*
 * Holds scene-wide references to the event system, fade animator, fade image and banner, and wraps
 * AudioController so music and sound effects play only for IDs it reports as valid, logging
 * unknown ones instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class baseObj : Singleton<baseObj>
{
	public bool IsResourceFromBundle=false;
	public EventSystem eventSystem;
	public Animator fadeAnim;
	public GameObject fadeObj;
	public Image fadeImg;
	public GameObject bannerObj;

	

	//---> sound function
	public void playBtnSound(BtnSoundType type = BtnSoundType.button)
    {
		AudioController.Play ("button");
	}

	/// <summary>
	/// Starts the track only when no music is playing or a different ID is current, so asking for
	/// the track already playing does not restart it.
	/// </summary>
	public void playMusic(string id) {
		if(AudioController.IsValidAudioID(id) == true) {
			AudioObject audioObject = AudioController.GetCurrentMusic ();
			if(audioObject != null){
				if(audioObject.audioID != id) {
					AudioController.PlayMusic (id, 1f, 0f, 0f);
				}
			}
			else{
				AudioController.PlayMusic (id, 1f, 0f, 0f);
			}
		} else {
			Debug.Log ("[lego] no Music : " + id);
		}
	}

	public void PlaySFX(string id){
		if(AudioController.IsValidAudioID(id) == true) {
			AudioController.Play (id);
		} else {
			Debug.Log ("[lego] no SoundFx : " + id);
		}
	}
	//<--- sound function

	//---> fade effect
	public float fadeDuration
	{
		// Duration is the inverse of the animator speed; setting 0.5 makes the speed 2.
		get { return 1/fadeAnim.speed; }
		set { fadeAnim.speed = 1/value; }
	}

	
	//<--- fade effect 

}
