// Stand-in helper for the plug-ins' singletons: finds the plug-in's object or creates it, kept across scene loads as the plug-ins' own objects are.
using UnityEngine;

static class PluginObject
{
	internal static T Get<T>() where T : MonoBehaviour
	{
		T found = Object.FindObjectOfType<T>();
		if (found != null) return found;
		GameObject go = new GameObject(typeof(T).Name);
		Object.DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}
}
