using UnityEngine;
using UnityEngine.Events;

// The story player (declared here; its behaviour comes with the main-story issue).
public class DialogueManager : MonoBehaviour
{
	public static FlowManager.STORYTYPE storyType;
	public static string StoryXml = string.Empty;
	public static UnityAction OnEndDialogue;

	public static void setStory(FlowManager.STORYTYPE type, string xml)
	{
	}

	public static void setStory(string type, string xml)
	{
	}

	public static void QuitForced()
	{
	}

	public int getDidx()
	{
		return 0;
	}

	public void setRestoreStory(int btnIdx)
	{
	}

	public void setDialogueFromChoice(int dIdx)
	{
	}

	public void AddStory(string xml)
	{
	}

	public void EndDialogue()
	{
	}
}
