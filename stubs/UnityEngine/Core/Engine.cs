// Stand-in for the Unity engine's player loop: the object registry, message order, coroutines and the frame clock.
// Engine is not Unity API: the host drives it (Frame, Run, Reset) and registers the scene builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
		public override bool keepWaiting { get { return Time.unscaledTime < until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always done, at full progress, here; Unity reports the real load state.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName, invoke;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// A fixed step per frame, FrameTime scaled by timeScale; Unity measures how long the last
		/// frame actually took.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Simulated like unscaledTime, not a wall clock as in Unity, so WaitForSecondsRealtime
		/// also counts frames times FrameTime.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
	}

	public static class Engine
	{
		public static float FrameTime = 0.05f;
		public static Func<string, bool> SceneBuilder;
		public static bool isPlaying { get; private set; } = true;
		public static bool quit { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool buildingAsset;
		static double clock, scaledClock;
		internal static int loadingScene;
		internal static Coroutine CurrentCoroutine;

		// ---- host control

		public static void Frame()
		{
			Time.frameCount++;
			clock += FrameTime;
			scaledClock += FrameTime * Time.timeScale;
			Time.unscaledTime = (float)Math.Round(clock, 4);
			Time.time = (float)Math.Round(scaledClock, 4);
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.startCalled && b.isActiveAndEnabled)
				{
					b.startCalled = true;
					object r = Call(b, "Start", null);
					if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
				}
			// Only Update and LateUpdate are broadcast: FixedUpdate never runs here, and
			// fixedDeltaTime has no effect.
			Broadcast("Update");
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c, false)) Step(c);
			Broadcast("LateUpdate");
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c, true)) Step(c);
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
			foreach (var p in pendingDestroy.ToArray())
				if (p.at <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !quit; i++) Frame();
		}

		// Sends a message to every live behaviour, e.g. OnApplicationPause(true).
		public static void SendToAll(string message, object value)
		{
			foreach (Behaviour b in behaviours.ToArray()) if (b.gameObject_.activeInHierarchy) Send(b, message, value);
		}

		public static void Quit()
		{
			if (quit) return;
			SendToAll("OnApplicationQuit", null);
			Teardown();
			quit = true;
		}

		// Destroys every object, as a process exit would, so the host can start the game again.
		public static void Reset()
		{
			Teardown();
			quit = false;
		}

		static void Teardown()
		{
			isPlaying = false;
			foreach (GameObject go in objects.ToArray()) if (go.transform_.parent_ == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			SceneManagement.SceneManager.Clear();
			Time.time = Time.unscaledTime = 0f;
			clock = scaledClock = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			isPlaying = true;
		}

		// Builds a prefab template outside the world: no messages, not found by Find.
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); }
			finally { buildingAsset = was; }
		}

		// ---- registry

		internal static void Register(GameObject go)
		{
			if (buildingAsset) { go.isAsset = true; return; }
			go.sceneHandle = loadingScene != 0 ? loadingScene : SceneManagement.SceneManager.GetActiveScene().handle;
			objects.Add(go);
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject_.isAsset) return;
			if (c is Behaviour b) behaviours.Add(b);
			if (c.gameObject_.activeInHierarchy) Wake(c);
		}

		// An Instantiate copy joins the world under parent and wakes up.
		internal static void Adopt(GameObject copy, Transform parent)
		{
			var all = new List<GameObject>();
			Walk(copy, all);
			foreach (GameObject go in all)
			{
				go.isAsset = false;
				objects.Add(go);
				foreach (Component c in go.components) if (c is Behaviour b) behaviours.Add(b);
			}
			copy.sceneHandle = loadingScene != 0 ? loadingScene : SceneManagement.SceneManager.GetActiveScene().handle;
			if (parent != null)
			{
				copy.transform_.parent_ = parent;
				parent.children_.Add(copy.transform_);
			}
			if (copy.activeInHierarchy) Activate(copy);
		}

		static void Walk(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.transform_.children_) Walk(c.gameObject_, into);
		}

		// ---- active state

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
			foreach (Transform child in go.transform_.children_.ToArray())
				if (child.gameObject_.activeSelf_) Activate(child.gameObject_);
		}

		static void Wake(Component c)
		{
			if (!(c is Behaviour b)) return;
			if (!b.awakeCalled)
			{
				b.awakeCalled = true;
				Call(b, "Awake", null);
			}
			if (b.enabled && !b.enableCalled && b.isActiveAndEnabled && !b.destroyed)
			{
				b.enableCalled = true;
				Call(b, "OnEnable", null);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform_.children_.ToArray())
				if (child.gameObject_.activeSelf_) Deactivate(child.gameObject_);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
				if (c is Behaviour b && b.enableCalled)
				{
					b.enableCalled = false;
					Call(b, "OnDisable", null);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject_ == null || !b.gameObject_.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else if (b.enableCalled)
			{
				b.enableCalled = false;
				Call(b, "OnDisable", null);
			}
		}

		internal static void Reparent(Transform t, Transform parent)
		{
			if (t.parent_ == parent) return;
			GameObject go = t.gameObject_;
			bool was = go.activeInHierarchy;
			if (t.parent_ != null) t.parent_.children_.Remove(t);
			t.parent_ = parent;
			if (parent != null) parent.children_.Add(t);
			else go.sceneHandle = SceneManagement.SceneManager.GetActiveScene().handle;
			if (!go.isAsset) ActiveChanged(go, was);
		}

		// ---- destroy

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			pendingDestroy.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				if (go.transform_.parent_ != null) go.transform_.parent_.children_.Remove(go.transform_);
				go.transform_.parent_ = null;
			}
			else if (obj is Component c)
			{
				// Destroying a Transform destroys its whole GameObject here; Unity refuses to
				// destroy a Transform and logs an error.
				if (c is Transform) { DestroyNow(c.gameObject_); return; }
				if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
				if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable", null); }
				if (c.awakeCalled) Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject_.components.Remove(c);
				if (c is Behaviour bh) behaviours.Remove(bh);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform_.children_.ToArray()) DestroyTree(child.gameObject_);
			foreach (Component c in go.components.ToArray())
			{
				if (c.awakeCalled) Call(c, "OnDestroy", null);
				c.destroyed = true;
				if (c is Behaviour b) behaviours.Remove(b);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---- messages

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
			return methods[(type, name)] = m;
		}

		static object Call(Component c, string message, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			return m == null ? null : Invoke(c, m, value);
		}

		// Calls a message on one component; false when it has no such method.
		internal static bool Send(Component c, string message, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null) return false;
			Invoke(c, m, value);
			return true;
		}

		static object Invoke(Component c, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			var trace = (e.StackTrace ?? "").Split('\n').Take(6);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", trace));
		}

		static void Broadcast(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b.startCalled && b.isActiveAndEnabled && !b.destroyed) Call(b, message, null);
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject_.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && match(c)) c.done = true;
		}

		internal static bool HasCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			return coroutines.Any(c => !c.done && c.owner == (object)owner && match(c));
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.owner.destroyed || !c.owner.gameObject_.activeInHierarchy) { c.done = true; return false; }
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= c.resumeAt;
				case Coroutine other: return !endOfFrame && other.done;
				case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
				default: return !endOfFrame && Time.frameCount > c.yieldFrame;
			}
		}

		static void Step(Coroutine c)
		{
			Coroutine outer = CurrentCoroutine;
			CurrentCoroutine = c;
			try
			{
				while (!c.done)
				{
					IEnumerator top = c.stack.Peek();
					bool more;
					try { more = top.MoveNext(); }
					catch (Exception e) { LogException(e); c.done = true; return; }
					if (!more)
					{
						c.stack.Pop();
						if (c.stack.Count == 0) c.done = true;
						continue;
					}
					object y = top.Current;
					c.wait = y;
					c.yieldFrame = Time.frameCount;
					if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
					else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
					return;
				}
			}
			finally { CurrentCoroutine = outer; }
		}
	}
}
