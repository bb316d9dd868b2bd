using UnityEngine;

public class AnimationAudio : MonoBehaviour
{
    public void PlaySFX(string id)
    {
        AudioController.Play(id);
    }

    public void PlayBGM(string id)
    {
        AudioObject closer = AudioController.GetCurrentMusic();
        if (closer != null)
        {
            if (closer.audioID != id)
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
        AudioController.StopMusic(2.0f);
    }
}
