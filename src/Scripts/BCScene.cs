/*
 * Keeps a scene's stack of open layers, topmost last, and a queue of layers that wait until every
 * open layer has closed. When the stack empties, the next waiting layer opens. The back key closes
 * the top layer or, with none open, pops the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCScene : MonoBehaviour
{
	private List<mLayer> layers = new List<mLayer>();
	private Queue<mLayer> waitLayers = new Queue<mLayer>();

	public bool HasLayer { get { return layers.Count > 0; } }

	public void AddLayer(mLayer layer)
	{
		// Removing first moves a layer that is already open to the top, rather than listing it
		// twice.
		layers.Remove(layer);
		layers.Add(layer);
		layer.scene = this;
		layer.StartLayer();
	}

	public void AddWaitLayer(mLayer layer)
	{
		if (layers.Count == 0)	AddLayer(layer);
		else					waitLayers.Enqueue(layer);
	}

	public void LayerClosed(mLayer layer)
	{
		layers.Remove(layer);
		if (layers.Count == 0 && waitLayers.Count > 0) AddLayer(waitLayers.Dequeue());
	}

	public void CloseAllLayers()
	{
		waitLayers.Clear();
		foreach (mLayer layer in layers) if (layer != null) layer.gameObject.SetActive(false);
		layers.Clear();
	}

	public virtual void BackPressed()
	{
		if (layers.Count > 0)	layers[layers.Count - 1].EndLayer();
		else					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
	}
}
