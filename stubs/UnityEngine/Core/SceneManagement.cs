// Stand-in for the Unity engine (UnityEngine.SceneManagement): a scene load asks the host's Engine.SceneBuilder to build it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int handle;
		internal Scene(int handle) { this.handle = handle; }

		public string name { get { return SceneManager.names.TryGetValue(handle, out string n) ? n : null; } }
		public bool isLoaded { get { return SceneManager.names.ContainsKey(handle); } }
		public bool IsValid() { return isLoaded; }
		public GameObject[] GetRootGameObjects()
		{
			int h = handle;
			return Engine.objects.Where(o => o.transform_.parent_ == null && o.sceneHandle == h).ToArray();
		}
		public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
		public override int GetHashCode() { return handle; }
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
	}

	public static class SceneManager
	{
		internal const int dontDestroyHandle = -1;
		internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		internal static int activeHandle;
		static int nextHandle;

		internal static void Clear()
		{
			names.Clear();
			activeHandle = 0;
		}

		static int Base()
		{
			if (activeHandle == 0)
			{
				activeHandle = ++nextHandle;
				names[activeHandle] = "Base";
			}
			return activeHandle;
		}

		public static int sceneCount { get { Base(); return names.Count; } }
		public static Scene GetActiveScene() { return new Scene(Base()); }
		public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; activeHandle = scene.handle; return true; }
		public static Scene GetSceneByName(string name) { return new Scene(names.FirstOrDefault(p => p.Value == name).Key); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Base();
			if (mode == LoadSceneMode.Single)
				foreach (int h in names.Keys.ToArray()) { UnloadSceneAsync(new Scene(h)); }
			int handle = ++nextHandle;
			names[handle] = sceneName;
			if (mode == LoadSceneMode.Single) activeHandle = handle;
			int outer = Engine.loadingScene;
			Engine.loadingScene = handle;
			try
			{
				if (Engine.SceneBuilder == null || !Engine.SceneBuilder(sceneName))
				{
					names.Remove(handle);
					Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				}
			}
			finally { Engine.loadingScene = outer; }
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			// The scene is built before this returns, unlike Unity, where LoadSceneAsync loads
			// over later frames and LoadScene finishes in the next frame.
			LoadScene(sceneName, mode);
			return new AsyncOperation();
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			foreach (GameObject root in scene.GetRootGameObjects()) Engine.DestroyNow(root);
			names.Remove(scene.handle);
			if (activeHandle == scene.handle) activeHandle = 0;
			return new AsyncOperation();
		}
	}
}
