/*
 * Builds small GameObjects with the helper components the game's prefabs use and sets their
 * fields. It then advances the engine with Engine.Frame or Engine.Run and checks what the helpers
 * changed: renderer alpha, scrollbar value, animator speed and triggers, label text, current music
 * and active flags. Obj builds each object inactive, so every field is set before SetActive(true)
 * starts the components. The last test opens the story scene for the caption and borrows a
 * character from a pool, checking that each puts its objects back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The animation and UI helpers under the stand-in engine, placed on objects as the prefabs place them.
public class HelperTests
{
	static GameObject Obj(params System.Type[] components)
	{
		TestSetup.FirstRun();
		var go = new GameObject("helper");
		go.SetActive(false);
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	[Fact]
	public void AnimatedValuesReachTheirRenderersAndBars()
	{
		GameObject go = Obj(typeof(CanvasRenderer), typeof(Scrollbar), typeof(AnimatedColor), typeof(AnimatedAlphaGroup), typeof(AnimatedScrollbarValue));
		CanvasRenderer r = go.GetComponent<CanvasRenderer>();
		go.GetComponent<AnimatedAlphaGroup>().renders = new[] { r };
		go.GetComponent<AnimatedColor>().renders = new[] { r };
		go.SetActive(true);
		go.GetComponent<AnimatedColor>().color = Color.black;
		go.GetComponent<AnimatedAlphaGroup>().alpha = 0.25f;
		go.GetComponent<AnimatedScrollbarValue>().value = 0.5f;
		Engine.Frame();
		// The alpha group's 0.25 reaches the renderer even though the animated color, black, has
		// alpha 1.
		Assert.Equal(0.25f, r.GetAlpha());
		Assert.Equal(0.5f, go.GetComponent<Scrollbar>().value);
	}

	[Fact]
	public void AnimatorHelpers_SetSpeed_PlayListedStates_WaitInStates_CloseTips_HideUntilPlaying()
	{
		GameObject go = Obj(typeof(Animator), typeof(AnimatorSpeed), typeof(AnimationManager), typeof(tipAutoClose), typeof(AnimatorFlickerFix));
		Animator anim = go.GetComponent<Animator>();
		anim.AddClip("idle", 1f);
		go.GetComponent<AnimatorSpeed>().speed = 2f;
		go.GetComponent<AnimationManager>().Anim = anim;
		go.GetComponent<AnimationManager>().stateNames = new System.Collections.Generic.List<string> { "idle" };
		go.GetComponent<tipAutoClose>().Time = 1f;
		var shown = new GameObject("shown");
		go.GetComponent<AnimatorFlickerFix>().controlObjs = new[] { shown };
		var wait = new WaitAndActive { startWait = 4f, loopWait = 10f };
		anim.AddBehaviour("idle", wait);
		go.SetActive(true);

		// A new GameObject starts active, so an inactive shown here means the flicker fix hid it
		// when go was activated. It shows again only after a state plays and a frame passes.
		Assert.False(shown.activeSelf);
		Engine.Frame();
		Assert.Equal(2f, anim.speed);
		go.GetComponent<AnimationManager>().playAnimation("walk");
		// walk is not in stateNames, so playAnimation logs an error instead of playing.
		Assert.Contains(Debug.lines, l => l.Contains("playAnimation stateName error. walk"));
		go.GetComponent<AnimationManager>().playAnimation(0);
		Assert.Equal(0.25f, anim.speed);
		Engine.Frame();
		Assert.True(shown.activeSelf);
		go.GetComponent<AnimationManager>().playFixedTime("idle");
		Assert.Equal(0.1f, anim.speed);
		Assert.DoesNotContain("close", anim.triggers);
		// This follows tipAutoClose's Time of 1 second: the close trigger is absent before one
		// second of engine time passes and present after it.
		Engine.Run(1f);
		Assert.Contains("close", anim.triggers);
	}

	[Fact]
	public void GoldBarFollowsTheGold_FreeButtonsHideWithoutAds_TimerCounts_AnimationAudioSwitchesMusic()
	{
		GameObject go = Obj(typeof(GoldBar), typeof(AnimationAudio), typeof(Timer));
		go.GetComponent<GoldBar>().GoldLabel = new GameObject("gold").AddComponent<Text>();
		go.GetComponent<Timer>().label = new GameObject("time").AddComponent<Text>();
		DataTable.Instance.Gold.data = 1200;
		go.SetActive(true);
		Assert.Equal("1,200", go.GetComponent<GoldBar>().GoldLabel.text);
		GoldManager.gainGold(300);
		Assert.Equal("1,500", go.GetComponent<GoldBar>().GoldLabel.text);
		Engine.Run(2f);
		Assert.Equal("00:00:02", go.GetComponent<Timer>().label.text);

		go.GetComponent<AnimationAudio>().PlayBGM("love_bgm_1");
		Assert.Equal("love_bgm_1", AudioController.GetCurrentMusic().audioID);
		go.GetComponent<AnimationAudio>().StopBGM();
		Assert.Null(AudioController.GetCurrentMusic());

		var free = new GameObject("free");
		free.SetActive(false);
		free.AddComponent<FreeBtns>();
		// useAd is false only while free is activated and is true again before the assert, so the
		// buttons hide through a check made on activation.
		BecomeAdPlugin.useAd = false;
		free.SetActive(true);
		BecomeAdPlugin.useAd = true;
		Assert.False(free.activeSelf);
	}

	[Fact]
	public void CaptionAppearsAtItsSlotUntilItsAnimationEnds_PoolLendsCharactersAndTakesThemBack()
	{
		TestSetup.ToTitle();
		DialogueManager.setStory(FlowManager.STORYTYPE.NmEpisode, "nm_ep_1");
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "story");
		GameHost.Settle();
		CaptionFx fx = Object.FindObjectOfType<DialogueManager>().captionFx;
		// Slot 2's position is set before setCaption, so the caption's anchored position can be
		// matched exactly.
		fx.positions[2] = new Vector2(40f, 90f);
		fx.setCaption("heart", 2);
		Assert.True(fx.gameObject.activeSelf);
		Assert.Equal(new Vector2(40f, 90f), fx.obj.anchoredPosition);
		Assert.Equal(1, fx.obj.childCount);
		Engine.Run(1.5f);
		Assert.False(fx.gameObject.activeSelf);
		Assert.Equal(0, fx.obj.childCount);

		var stage = new GameObject("stage");
		// The stage is inactive while the pool is made and is activated afterwards, so the
		// borrowed character is active in the hierarchy only through its new parent.
		stage.SetActive(false);
		CharacterPool pool = Characters.Pool(stage.transform);
		stage.SetActive(true);
		Character boy = pool.UseCharacter(stage.transform, 3);
		Assert.Equal(3, boy.chIdx);
		Assert.True(boy.gameObject.activeInHierarchy);
		pool.UnUseAllCharacter();
		// Taking all characters back moves each one under the pool object, where it is inactive
		// again.
		Assert.Equal(pool.poolObj, boy.transform.parent);
		Assert.False(boy.gameObject.activeInHierarchy);
	}
}
