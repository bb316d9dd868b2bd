/*
 * Keeps a stack of scenes loaded additively, where only the top one is loaded, and changes it
 * through queued requests. Action adds a ChangeScene coroutine to a queue, and RunActions plays
 * the queue one coroutine after another, so a request made during a change waits its turn. Each
 * change announces the next scene, waits sceneChageStartDelay if a SceneChageStart listener set
 * it, unloads the top scene, edits the stack, loads the new top and records the object that holds
 * its BCScene. Escape reaches the top scene's BackPressed only while no change runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class BCSceneManager : Singleton<BCSceneManager>
{
	public enum ACTION
	{
		ACTION_PUSH,
		ACTION_POP,
		ACTION_REPLACE,
		ACTION_INSERT
	}

	public class SceneInfo
	{
		public string name;
		public GameObject scene;
	}

	public UnityAction<string> SceneChageStart;
	public UnityAction<string> SceneChageEnd;
	public UnityAction Exit;
	public bool resourceAutoUnLoad = false;
	public float sceneChageStartDelay = 0f;

	private List<SceneInfo> sceneStack = new List<SceneInfo>();
	private Queue<IEnumerator> actions = new Queue<IEnumerator>();
	private bool isChanging = false;

	public SceneInfo CurrentScene()
	{
		// An empty stack gives a new SceneInfo with a null name and scene, not null.
		return sceneStack.Count > 0 ? sceneStack[sceneStack.Count - 1] : new SceneInfo();
	}

	public string[] SceneNames()
	{
		return sceneStack.ConvertAll(s => s.name).ToArray();
	}

	public void Action(ACTION action, string scene1 = null, string scene2 = null, object param = null)
	{
		// Popping the last scene exits instead of changing. While a change runs, the pop is
		// queued, and ChangeScene checks again once the stack has settled.
		if (action == ACTION.ACTION_POP && sceneStack.Count <= 1 && !isChanging)
		{
			if (Exit != null) Exit();
			return;
		}
		actions.Enqueue(ChangeScene(action, scene1, scene2));
		if (!isChanging) StartCoroutine(RunActions());
	}

	IEnumerator RunActions()
	{
		isChanging = true;
		while (actions.Count > 0)
		{
			yield return StartCoroutine(actions.Dequeue());
		}
		isChanging = false;
	}

	IEnumerator ChangeScene(ACTION action, string scene1, string scene2)
	{
		// POP returns to the scene below the top, INSERT loads scene2, and PUSH and REPLACE load
		// scene1.
		string next = action == ACTION.ACTION_POP ? (sceneStack.Count > 1 ? sceneStack[sceneStack.Count - 2].name : null)
					: action == ACTION.ACTION_INSERT ? scene2 : scene1;
		if (next == null)
		{
			if (Exit != null) Exit();
			yield break;
		}

		// This is reset before each change, so a delay a listener sets applies only to this
		// change.
		sceneChageStartDelay = 0f;
		if (SceneChageStart != null) SceneChageStart(next);
		if (sceneChageStartDelay > 0f) yield return new WaitForSeconds(sceneChageStartDelay);

		UnloadTop();
		switch (action)
		{
			case ACTION.ACTION_PUSH:
				break;
			case ACTION.ACTION_POP:
			case ACTION.ACTION_REPLACE:
				sceneStack.RemoveAt(sceneStack.Count - 1);
				break;
			case ACTION.ACTION_INSERT:
				// With the stack A, B and INSERT of X then Y: B is dropped, X is added unless it
				// is already the top, and Y is pushed below, giving A, X, Y. X is then listed but
				// not loaded.
				sceneStack.RemoveAt(sceneStack.Count - 1);
				if (sceneStack.Count == 0 || sceneStack[sceneStack.Count - 1].name != scene1)
					sceneStack.Add(new SceneInfo { name = scene1 });
				break;
		}
		// POP has already removed the top, so the entry below becomes the top without anything
		// being added.
		if (action != ACTION.ACTION_POP) sceneStack.Add(new SceneInfo { name = next });

		SceneInfo top = CurrentScene();
		AsyncOperation load = SceneManager.LoadSceneAsync(top.name, LoadSceneMode.Additive);
		while (!load.isDone) yield return null;
		foreach (GameObject root in SceneManager.GetSceneByName(top.name).GetRootGameObjects())
		{
			// If several roots hold a BCScene, the last one found is kept.
			if (root.GetComponentInChildren<BCScene>(true) != null) top.scene = root.GetComponentInChildren<BCScene>(true).gameObject;
		}
		if (resourceAutoUnLoad) Resources.UnloadUnusedAssets();

		if (SceneChageEnd != null) SceneChageEnd(next);
	}

	void UnloadTop()
	{
		if (sceneStack.Count == 0) return;
		SceneInfo top = CurrentScene();
		if (top.scene != null)
		{
			BCScene bcScene = top.scene.GetComponent<BCScene>();
			if (bcScene != null) bcScene.CloseAllLayers();
			SceneManager.UnloadSceneAsync(top.name);
		}
		top.scene = null;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !isChanging && CurrentScene().scene != null)
		{
			CurrentScene().scene.GetComponent<BCScene>().BackPressed();
		}
	}
}
