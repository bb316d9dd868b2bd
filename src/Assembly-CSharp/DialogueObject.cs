using UnityEngine;

// The story screen's UI (declared here; its behaviour comes with the main-story issue).
public class DialogueObject : Singleton<DialogueObject>
{
	public likeUp likeUp;

	public void nextBtnLock(int id)
	{
	}

	public void nextBtnFree(int id)
	{
	}
}
