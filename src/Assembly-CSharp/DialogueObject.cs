using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// The story screen's UI: the speaker, the line, the next button (locked while any id holds it) and the like-up heart.
public class DialogueObject : Singleton<DialogueObject>
{
	public Text nameText;
	public Text lineText;
	public Button nextBtn;
	public likeUp likeUp;

	HashSet<int> locks = new HashSet<int>();

	public void setLine(string speaker, string line)
	{
		nameText.text = speaker;
		lineText.text = line;
	}

	public void nextBtnLock(int id)
	{
		locks.Add(id);
		nextBtn.interactable = false;
	}

	public void nextBtnFree(int id)
	{
		locks.Remove(id);
		nextBtn.interactable = locks.Count == 0;
	}
}
