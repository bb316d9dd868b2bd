using UnityEngine;

// The "+N" heart over a boy in the story (declared here; its behaviour comes with the main-story issue).
public class likeUp : MonoBehaviour
{
	public void setLikeUp(int chIdx, int point)
	{
	}
}
