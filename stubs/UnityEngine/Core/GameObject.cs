// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transform_;
		internal bool activeSelf_ = true;
		internal bool isAsset;
		internal int sceneHandle;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every object here is given a RectTransform, unlike Unity, where a new GameObject
			// starts with a plain Transform.
			transform_ = new RectTransform { gameObject_ = this };
			this.components.Add(transform_);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		// A copy made by Instantiate: filled by the caller, registered later.
		internal GameObject(GameObject source, bool copy)
		{
			name = source.name;
			activeSelf_ = source.activeSelf_;
			tag = source.tag;
			layer = source.layer;
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy
		{
			get { return !isAsset && !destroyed && activeSelf_ && (transform_.parent_ == null || transform_.parent_.gameObject_.activeInHierarchy); }
		}
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(transform_.root.gameObject_.sceneHandle); } }

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			Engine.ActiveChanged(this, was);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject_ = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform_.children_.ToArray()) Collect(child.gameObject_, includeInactive, found);
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			// includeInactive is ignored and inactive parents are searched too, unlike Unity,
			// which by default skips components on inactive GameObjects.
			for (Transform t = transform_; t != null; t = t.parent_) found.AddRange(t.gameObject_.GetComponents<T>());
			return found.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			// Inactive parents are searched as well, while Unity's GetComponentInParent by default
			// passes over inactive GameObjects.
			for (Transform t = transform_; t != null; t = t.parent_)
			{
				T c = t.gameObject_.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && Engine.Send(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform_.children_.ToArray()) child.gameObject_.BroadcastMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}
}
