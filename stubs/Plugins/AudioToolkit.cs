// Stand-in for ClockStone Audio Toolkit (AudioController, AudioObject, SingletonMonoBehaviour): logs what would play, keeps volume and current music.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance => PluginObject.Get<T>();
}

public class AudioObject
{
	public string audioID;
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	public float Volume = 1f;
	AudioObject music;

	/// <summary>
	/// This stub only logs, while Audio Toolkit plays the audio item.
	/// </summary>
	public static AudioObject Play(string audioID)
	{
		Debug.Log("♪ " + audioID);
		return new AudioObject { audioID = audioID };
	}

	public static bool IsValidAudioID(string audioID) => !string.IsNullOrEmpty(audioID);

	public static AudioObject GetCurrentMusic() => Instance.music;

	public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f) => Instance.music = Play(audioID);

	public static void StopMusic(float fadeOut = 0f) => Instance.music = null;
}
