/*
 * A scene whose back key closes its top layer, else pops the scene.
 */
using UnityEngine;

public class mScene : BCScene
{
	public Transform ScenePopupRoot;

	public override void BackPressed()
	{
		if (HasLayer)	base.BackPressed();
		else			EndScene();
	}

	public virtual void EndScene()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
	}
}
