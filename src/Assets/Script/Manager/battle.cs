using UnityEngine;

// The ratings battle: its result story (<xmlFile>_win or _lose) ends the checkpoint.
public class battle : MonoBehaviour
{
	public class Logic
	{
		public enum Result { win, lose }

		public void goStory(string xmlFile, Result result)
		{
			// The enum name is appended to the file name: xmlFile "x" with lose loads "x_lose".
			// Renaming a Result member changes which file loads.
			DialogueManager.setStory(FlowManager.STORYTYPE.Battle, xmlFile + "_" + result);
			// The end of the result story closes the battle checkpoint.
			DialogueManager.OnEndDialogue += Singleton<FlowManager>.Instance.EndCheckPoint;
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.story.ToString());
		}
	}
}
