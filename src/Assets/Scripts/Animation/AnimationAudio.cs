/*
 * Animation-event targets that play sound effects and music through AudioController by audio ID.
 */
using UnityEngine;

public class AnimationAudio : MonoBehaviour
{
    public void PlaySFX(string id)
    {
        AudioController.Play(id);
    }

    /// <summary>
    /// Music restarts only when nothing is playing or a different track is playing, so repeated
    /// events with the same ID never restart a running track.
    /// </summary>
    public void PlayBGM(string id)
    {
        AudioObject currentMusic = AudioController.GetCurrentMusic();
        if (currentMusic != null)
        {
            if (currentMusic.audioID != id)
            {
                AudioController.PlayMusic(id);
            }
        }
        else
        {
            AudioController.PlayMusic(id);
        }
    }

    public void PlaySFXwithBGMpause(string id)
    {
        AudioController.StopMusic();
        AudioController.Play(id);
    }

    public void StopBGM()
    {
        // Stops the current music, passing 2.0 to StopMusic.
        AudioController.StopMusic(2.0f);
    }
}
