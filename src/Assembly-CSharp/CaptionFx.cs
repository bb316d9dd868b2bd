/*
 * Plays a one-shot caption effect prefab from caption_fx/ under obj at a slot position. setCaption
 * replaces the current caption and shows this object; the prefab's AnimationEvent later calls
 * OnAnimationEnd, which destroys the caption and hides this object.
 */
using UnityEngine;

public class CaptionFx : MonoBehaviour {

	const string commonPath = "caption_fx/";
	
	public StoryCharacter storyCh;
	public RectTransform obj;
	public Vector2[] positions;

	GameObject captionObj;

	public void setCaption(string resName , int pos){
		RemoveCaption();
		// Hidden during setup and shown again only on success, so a missing resource leaves the
		// caption hidden.
		gameObject.SetActive(false);
		GameObject g = Resources.Load<GameObject>(commonPath + resName);
		if(g != null){
			captionObj = Instantiate(g);

			captionObj.transform.SetParent(obj,false);
			// pos indexes storyCh.characters and either that character's CaptionFxPos table or the
			// fallback positions array.
			if(storyCh.characters[pos] != null){
				CaptionFxPos cfxp =  storyCh.characters[pos].GetComponent<CaptionFxPos>();
				if(cfxp!=null){
					obj.anchoredPosition = cfxp.positions[pos];
				}else{
					obj.anchoredPosition = positions[pos];				
				}
			}else{
				obj.anchoredPosition = positions[pos];
			}

			AnimationEvent ae = captionObj.GetComponent<AnimationEvent>();
			ae.setTarget(gameObject);
			ae.Method = "OnAnimationEnd";

			gameObject.SetActive(true);
		}else{
			Debug.LogError("CaptionFx setCaption resName error : " + resName);
		}

	}

	public void OnAnimationEnd(){
		RemoveCaption();
		gameObject.SetActive(false);
	}
	public void RemoveCaption(){
		if(captionObj != null){
			Destroy(captionObj);
		}
	}
}
