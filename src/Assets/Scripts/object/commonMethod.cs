/*
 * Static helpers that find an animator's clip by name and push all game data to the cloud save.
 */
using UnityEngine;

public class commonMethod
{
    //animationClip의 이름으로 애니메이션클립 가져오기
    public static AnimationClip GetAnimationClip(Animator anim, string name)
    {
        if (!anim) return null; // no animator
        // Returns the first clip with a matching name, or null.
        foreach (AnimationClip clip in anim.runtimeAnimatorController.animationClips) if (clip.name == name) return clip; 
        return null; // no clip by that name
    }

    public static void CloudSaveAllData(){
        int loginflag = PlayerPrefs.GetInt("PlPrf_Data_CloudLogin_Flag", 0);
        // Saves only when the stored login flag is 1 and the manager reports a login.
        if (loginflag == 1 && CloudSaveManager.Instance.IsLogin()){
            CloudSaveManager.Instance.Save(DataTable.Instance.getAllData());
        }
    }
}
