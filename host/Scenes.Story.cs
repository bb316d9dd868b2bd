/*
 * Builds the story-side scenes as object trees: each method makes a root with its manager, wires
 * children, buttons, tabs and animator clips to the manager's methods, then calls Open to activate
 * the root. Scene<T> fills the fields at once, while Bare<T> leaves them, so pools and child
 * components are assigned first and Build.Fill runs after. Caption registers prefab builders that
 * story captions load by path.
 */
using UnityEngine;
using UnityEngine.UI;

// The story scenes as their Unity scenes hold them: cover, story, prologue, boy select, his interview, album, date.
public static partial class Scenes
{
	/// <summary>
	/// Five tab labels, one per boy, shared by the boy-select, album and date tab rows.
	/// </summary>
	static readonly string[] boys = { "boy1", "boy2", "boy3", "boy4", "boy5" };

	// The scene's root with its manager, fields still empty so the caller can wire some before Build.Fill.
	static T Bare<T>(string name) where T : BCScene
	{
		return global::Build.Obj(name, null, false).AddComponent<T>();
	}

	static void Cover()
	{
		CoverManager cover = Scene<CoverManager>("cover");
		// Parents the caption text under the caption object so it moves and shows with it.
		cover.captionText.transform.SetParent(cover.caption.transform, false);
		global::Build.Anim(cover.fadeAnim, "fadein", "fadeout");
		global::Build.Button(cover.coverImg.gameObject, cover.ScreenTouch);
		Open(cover);
	}

	static void Story()
	{
		// Registers the caption_fx prefabs that a story line's caption column can name.
		Caption("heart");
		Caption("surprise");
		// Bare, because storyCh, captionFx and choice are set by hand before Build.Fill(dm) at the
		// end.
		DialogueManager dm = Bare<DialogueManager>("story");
		Transform t = dm.transform;
		dm.storyCh = global::Build.Obj("characters", t).AddComponent<StoryCharacter>();
		dm.storyCh.pool = Pool(t);
		// Three slots, matching the three comma-separated entries of a line's ch column;
		// StoryCharacter sizes its characters array from slots.Length.
		global::Build.Fill(dm.storyCh, "slots=3");
		dm.captionFx = global::Build.Obj("captionFx", t, false).AddComponent<CaptionFx>();
		dm.captionFx.storyCh = dm.storyCh;
		dm.captionFx.positions = new Vector2[3];
		global::Build.Fill(dm.captionFx);
		DialogueObject ui = global::Build.Comp<DialogueObject>("dialogue", t);
		// The like-up heart starts hidden until likeUp.setLikeUp shows it.
		ui.likeUp.gameObject.SetActive(false);
		global::Build.Button(ui.nextBtn.gameObject, dm.Next);

		// The chained assignment stores the new Choice in dm.choice and in the local alike.
		Choice choice = dm.choice = global::Build.Obj("choice", t).AddComponent<Choice>();
		choice.dialogueBox = dm;
		choice.payTipPos = new Vector2[3];
		global::Build.Fill(choice, "ChoiceBtns=3");
		for (int i = 0; i < choice.ChoiceBtns.Count; i++)
		{
			ChoiceBtn b = choice.ChoiceBtns[i];
			b.bgRes = new Sprite[3];
			// Button and label share one name: i = 0 gives "choice1".
			b.label.name = b.btn.name = "choice" + (i + 1);
			b.CostLabel.transform.SetParent(b.CostObj.transform, false);
			global::Build.Button(b.btn.gameObject, b.OnClick);
		}
		choice.tipText.transform.SetParent(choice.tipObj.transform, false);
		choice.payTipText.transform.SetParent(choice.payTip.transform, false);
		global::Build.Button(choice.AnswerBtn, choice.AnswerBtnClick);
		Animator anim = global::Build.Anim(choice.gameObject.AddComponent<Animator>(), "open");
		// The choice clip fires OnCloseAniEnd at its end, 0.5 s.
		anim.AddClip("choice", 0.5f, (0.5f, "OnCloseAniEnd"));
		// Fills the manager's remaining fields after those wired above.
		global::Build.Fill(dm);
		Open(dm);
	}

	// The prefab caption_fx/<name>: its animation ends by AnimationEvent.AnimationEnd.
	static void Caption(string name)
	{
		Resources.RegisterPrefab("caption_fx/" + name, () =>
		{
			GameObject go = global::Build.Obj(name);
			go.AddComponent<Text>().text = name;
			// AnimationEnd sends Method to the object passed to setTarget, so code using this
			// prefab must set both before the clip ends.
			go.AddComponent<AnimationEvent>();
			Animator anim = go.AddComponent<Animator>();
			anim.AddClip("play", 1f, (1f, "AnimationEnd"));
			anim.Play("play");
			return go;
		});
	}

	// The cuts: each plays by itself and its clip's event moves the prologue on.
	static void Prologue()
	{
		prologueManager p = Scene<prologueManager>("prologue", "prologueParts=4");
		p.storyXml = new[] { "prologue_1", "prologue_2" };
		global::Build.Anim(p.fadeAnim, "fadein", "fadeout");
		global::Build.Button(p.skipBtn, p.EndScene);
		// Event i goes to cut i: cut 1 calls NextStory, cut 2 NextPart, cut 3 whiteFade, cut 4
		// End; the four entries match prologueParts=4.
		string[] events = { "NextStory", "NextPart", "whiteFade", "End" };
		for (int i = 0; i < events.Length; i++)
		{
			// Each cut's 3 s clip fires its event on its last frame.
			p.prologueParts[i].AddComponent<Animator>().AddClip("play", 3f, (3f, events[i]));
			p.prologueParts[i].AddComponent<CutEvents>();
			p.prologueParts[i].AddComponent<Text>().text = "컷 " + (i + 1);
		}
		Open(p);
	}

	// On each cut, as in the Unity scene: its animation events go on to the prologue scene.
	class CutEvents : MonoBehaviour
	{
		/// <summary>
		/// Looks up the nearest prologueManager among the parents on each call.
		/// </summary>
		prologueManager scene { get { return GetComponentInParent<prologueManager>(); } }
		void NextPart() { scene.NextPart(); }
		void NextStory() { scene.NextStory(); }
		void whiteFade() { scene.whiteFade(); }
		void End() { scene.End(); }
	}

	// The lock lies on top of its slot: while it shows, the slot can't be tapped.
	class LockCover : MonoBehaviour
	{
		public Button slot;
		/// <summary>
		/// Also runs when the lock's object or a parent is activated or deactivated, so the slot
		/// follows the lock's active state.
		/// </summary>
		void OnEnable() { slot.interactable = false; }
		void OnDisable() { slot.interactable = true; }
	}

	static void BoySelect()
	{
		// Bare so chPool is set before Build.Fill.
		BoySelectManager bs = Bare<BoySelectManager>("boyselect");
		bs.chPool = Pool(bs.transform);
		global::Build.Fill(bs);
		Tabs(bs.boyToggles, bs.OnSelectBoy, null, boys);
		global::Build.Anim(bs.ChangeAnim, "focus_in");
		bs.bubbleText.transform.SetParent(bs.bubble.transform, false);
		// The go button is built on the button text's object and renamed goBtn.
		global::Build.Button(bs.buttonText.gameObject, bs.GoBtnClick).name = "goBtn";
		global::Build.Button(bs.nmEndingBtn, bs.GoNmEndingClick);
		bs.endSelPop.gameObject.SetActive(false);
		Open(bs);
	}

	static void HisInterview()
	{
		HisInterviewManager hi = Scene<HisInterviewManager>("his_interview", "nameLabel=5", "interview_btns=5");
		hi.g1ment.transform.SetParent(hi.g1MentObj.transform, false);
		// Puts name label i under interview button i; the 5 matches both sizes given to Scene
		// above.
		for (int i = 0; i < 5; i++) hi.nameLabel[i].transform.SetParent(hi.interview_btns[i].transform, false);
		Open(hi);
	}

	static void Album()
	{
		AlbumManager album = Scene<AlbumManager>("album", "illustImgs=3", "illustLocks=3", "PostObj=2", "PostPaper=2");
		Tabs(album.selectTab, album.OnPageChange, null, boys);
		for (int i = 0; i < album.illustImgs.Length; i++)
		{
			// Copies i so each click lambda keeps its own index; the for variable is shared by all
			// iterations and would read 3.
			int idx = i;
			album.illustImgs[i].name = "illust" + (i + 1);
			Button slot = global::Build.Button(album.illustImgs[i].gameObject, () => album.IllustClick(idx));
			album.illustLocks[i].AddComponent<Text>().text = "잠김";
			// Ties lock i to slot i, so a shown lock blocks that illustration's click.
			album.illustLocks[i].AddComponent<LockCover>().slot = slot;
		}
		global::Build.Button("secretBtn", album.transform, album.OnSecretInterviewClick);
		Open(album);
	}

	static void DateScene()
	{
		DateManager date = Bare<DateManager>("date");
		DateCoupleShop shop = global::Build.Obj("coupleShop", date.transform).AddComponent<DateCoupleShop>();
		shop.pool = Pool(shop.transform);
		// Pool and shop are set before the shop's fields are filled, with one effect and one
		// particle.
		global::Build.Fill(shop, "Effects=1", "particle=1");
		Card(shop, "couple");
		global::Build.Anim(shop.characterAnim, "data_character_hide", "data_character_appear");
		// Assigned before Build.Fill(date); the group tabs below call the shop's setCoupleItem.
		date.dateCShop = shop;
		global::Build.Fill(date);
		Tabs(date.groupToggle, shop.setCoupleItem, null, boys);
		global::Build.Button("dateBtn", date.transform, date.DateBtnClick);
		global::Build.Button("spDateBtn", date.transform, date.SpDateBtnClick);
		Open(date);
	}
}
