/*
 * Applies app-wide runtime settings and ties BCSceneManager scene changes to a fade animation held
 * on the baseObj singleton. Awake subscribes to the change-start, change-end and exit events. A
 * change start disables the EventSystem and triggers the fade-out, and a change end plays the
 * fade-in. A coroutine then re-enables input once the fade plus 0.1 s has passed. Start pushes the
 * permission scene or the intro scene, depending on the ad plugin's permission check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BaseManager : MonoBehaviour
{

    public const float ColorCorrect = 0.0039f;

    /// <summary>
    /// The duration is the inverse of the animator speed, so setting 2 seconds gives a speed of 0.5
    /// and reading it back returns 2.
    /// </summary>
    public float fadeDuration
    {
        get
        {
            return 1.0f / Singleton<baseObj>.Instance.fadeAnim.speed;
        }
        set
        {
            Singleton<baseObj>.Instance.fadeAnim.speed = 1.0f / value;
        }
    }

    void Awake()
    {
        Screen.sleepTimeout     = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 45;
        Singleton<TimeManager>.Instance.startGetServerTime();
        BCSceneManager.Instance.SceneChageStart += OnSceneChangeStart;
        BCSceneManager.Instance.SceneChageEnd += OnSceneChangeEnd;
        BCSceneManager.Instance.Exit += Exit;
        BCSceneManager.Instance.resourceAutoUnLoad = true;
        UpdateAudioVolume();
    }

    void Start()
    {
        ActiveBanner(false);
        if (Singleton<BecomeAdPlugin>.Instance.checkPermission() == false)
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.permission.ToString(), null);
        }
        else
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.intro.ToString(), null);
        }
    }

    public void Exit()
	{
		BC21ADLib.ReqADEnd ();
	}

	void addFade( string sceneName )
    {
        BCSceneManager.Instance.SceneChageEnd -= addFade;
        BCSceneManager.Instance.SceneChageStart += OnSceneChangeStart;
        BCSceneManager.Instance.SceneChageEnd += OnSceneChangeEnd;
    }

    public void OnSceneChangeStart(string sceneName)
    {
        Singleton<baseObj>.Instance.eventSystem.enabled = false;
        // Gives the fade length to BCSceneManager as its start delay.
        BCSceneManager.Instance.sceneChageStartDelay = fadeDuration;
        Singleton<baseObj>.Instance.fadeAnim.SetTrigger("fadeout");
    }

    public void OnSceneChangeEnd(string sceneName)
    {
        Singleton<baseObj>.Instance.fadeAnim.Play("fadein");
        // This wait uses baseObj's own fadeDuration, not this class's property.
        StartCoroutine(freeInput(Singleton<baseObj>.Instance.fadeDuration + 0.1f));
    }

    IEnumerator freeInput(float wait)
    {
        yield return new WaitForSeconds(wait);

        Singleton<baseObj>.Instance.eventSystem.enabled = true;
		// Once input is back, the fade length is reset to 1 and the fade image to black for the
		// next transition.
		Singleton<baseObj>.Instance.fadeDuration = 1f;
		Singleton<baseObj>.Instance.fadeImg.color = Color.black;
    }

    public static void ActiveBanner( bool active = true ) {
        // The null check covers only the banner object toggle, and the ad plugin calls below still
        // run.
        if (Singleton<baseObj>.Instance != null && Singleton<baseObj>.Instance.bannerObj.activeSelf != active) {
            Singleton<baseObj>.Instance.bannerObj.SetActive(active);
        }
        if (active) {
            if (BCSceneManager.Instance.CurrentScene().name == SceneList.main.ToString()) {
                Singleton<BecomeAdPlugin>.Instance.showBannerMain(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
            } else {
                Singleton<BecomeAdPlugin>.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
            }
        } else {
            Singleton<BecomeAdPlugin>.Instance.hideBanner();
        }
    }

    public static void UpdateAudioVolume() {
		// The sound flag maps only to full volume or mute, with no level in between.
		SingletonMonoBehaviour<AudioController>.Instance.Volume = Singleton<DataTable>.Instance.IsSound.data == true ? 1.0f : 0.0f;
    }
}
