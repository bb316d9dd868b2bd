/*
 * Shows a popup layer with an optional sound; closing hides it, tells its scene, then runs a
 * one-shot callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class mLayer : MonoBehaviour
{
	public string popSound = string.Empty;
	public UnityAction _OnClose;

	[HideInInspector]
	public BCScene scene;

	public virtual void StartLayer()
	{
		gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(popSound)) AudioController.Play(popSound);
	}

	public virtual void EndLayer()
	{
		Close();
	}

	protected virtual void Close()
	{
		gameObject.SetActive(false);
		if (scene != null) scene.LayerClosed(this);

		if (_OnClose != null)
		{
			UnityAction onClose = _OnClose;
			// Cleared before the call, so a callback that sets a new _OnClose keeps it.
			_OnClose = null;
			onClose();
		}
	}
}
