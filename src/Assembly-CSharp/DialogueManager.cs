using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

// The story scene: plays a story file (xml/story/<name>) line by line with its characters, captions and choices.
public class DialogueManager : mScene
{
	const string commonDataPath = "xml/story/";

	// One row of a story file (row order = line index): name says text ({name} = the heroine's name); ch sets the character
	// slots ("1,,3": chIdx per slot, blank = empty; kept until the next ch); caption plays caption_fx/<caption> at slot pos;
	// go is the line after it (-1 = the next row). Rows with a choice type (NORMAL, PAY, FEVER) right after a line are its
	// options: target = the boy's chIdx, data = like points (PAY: the paid story), go = the line the option leads to.
	public class LineData
	{
		public string name = string.Empty;
		public string text = string.Empty;
		public string ch = string.Empty;
		public string caption = string.Empty;
		public int pos;
		public string choice = string.Empty;
		public int target = -1;
		public string data = string.Empty;
		public int go = -1;
	}

	public static FlowManager.STORYTYPE storyType;
	public static string StoryXml = string.Empty;
	public static UnityAction OnEndDialogue;

	public Choice choice;
	public CaptionFx captionFx;
	public StoryCharacter storyCh;

	List<LineData> lines;
	int dIdx;
	Queue<string> addedStories = new Queue<string>();

	public static void setStory(FlowManager.STORYTYPE type, string xml)
	{
		storyType = type;
		StoryXml = xml;
	}

	public static void setStory(string type, string xml)
	{
		setStory(Singleton<FlowManager>.Instance.getStoryType(type), xml);
	}

	//스토리에 들어가지 않고 나갈 때: 스토리 끝에 걸어 둔 일도 버린다
	public static void QuitForced()
	{
		OnEndDialogue = null;
		Singleton<FlowManager>.Instance.ClearEvent();
	}

	void Start()
	{
		LoadStory();
	}

	void LoadStory()
	{
		lines = XmlParser.Read<LineData>(commonDataPath + StoryXml) ?? new List<LineData>();
		showLine(0);
	}

	void showLine(int idx)
	{
		dIdx = idx;
		if (dIdx >= lines.Count)
		{
			EndDialogue();
			return;
		}
		LineData line = lines[dIdx];
		if (line.ch != string.Empty) storyCh.setCharacters(line.ch.Split(','));
		Singleton<DialogueObject>.Instance.setLine(fillName(line.name), fillName(line.text));
		if (line.caption != string.Empty) captionFx.setCaption(line.caption, line.pos);

		List<Choice.ChoiceMetaData> options = new List<Choice.ChoiceMetaData>();
		for (int i = dIdx + 1; i < lines.Count && lines[i].choice != string.Empty; i++)
		{
			LineData o = lines[i];
			options.Add(new Choice.ChoiceMetaData(o.go, (Choice.ChoiceType)System.Enum.Parse(typeof(Choice.ChoiceType), o.choice), fillName(o.text), o.target, o.data));
		}
		choice.gameObject.SetActive(options.Count > 0);
		if (options.Count > 0) choice.setChoice(options.ToArray());
	}

	string fillName(string str)
	{
		return str.Replace("{name}", Singleton<DataTable>.Instance.UserName.data);
	}

	//다음 버튼
	public void Next()
	{
		int go = lines[dIdx].go;
		showLine(go >= 0 ? go : dIdx + 1);
	}

	public int getDidx()
	{
		return dIdx;
	}

	//이어보기는 없다: 스토리는 늘 처음부터
	public void setRestoreStory(int btnIdx)
	{
	}

	public void setDialogueFromChoice(int dIdx)
	{
		showLine(dIdx);
	}

	public void AddStory(string xml)
	{
		addedStories.Enqueue(xml);
	}

	public void EndDialogue()
	{
		if (addedStories.Count > 0)
		{
			StoryXml = addedStories.Dequeue();
			LoadStory();
			return;
		}
		Singleton<DialogueObject>.Instance.nextBtnLock(0);
		UnityAction onEnd = OnEndDialogue;
		OnEndDialogue = null;
		if (onEnd != null) onEnd();
		StartCoroutine(EndUI_process());
	}

	//끝난 뒤 뜬 팝업이 모두 닫히면 플로우의 다음 단계로
	IEnumerator EndUI_process()
	{
		while (HasLayer) yield return null;
		Singleton<FlowManager>.Instance.EndUI();
	}

	//스토리 중 백버튼은 팝업만 닫는다
	public override void EndScene()
	{
	}
}
