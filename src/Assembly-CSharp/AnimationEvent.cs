using UnityEngine;

// Put on an animated object: the clip's last frame calls AnimationEnd, which sends Method to the target.
public class AnimationEvent : MonoBehaviour
{
	public string Method;
	GameObject target;

	public void setTarget(GameObject obj)
	{
		target = obj;
	}

	public void AnimationEnd()
	{
		target.SendMessage(Method);
	}
}
