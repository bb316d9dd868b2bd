/*
 * A screen touch requests permissions through the ad plugin and then replaces this scene with the
 * intro scene.
 */
using UnityEngine;

public class permissionManager : BCScene {

    public void ScreenTouch()
    {
        BecomeAdPlugin.Instance.requestPermission();
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.intro.ToString(), null);
    }
}
