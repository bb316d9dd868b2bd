// Stand-in for the Unity engine (Component, Transform, RectTransform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObject_;
		internal bool awakeCalled, startCalled, enableCalled;

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_.transform_; } }
		public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
		public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
		public bool CompareTag(string t) { return gameObject_.tag == t; }

		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject_.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject_.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject_.BroadcastMessage(methodName, value, options); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal List<Transform> children_ = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localEulerAngles;

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public Transform root { get { return parent_ == null ? this : parent_.root; } }
		public int childCount { get { return children_.Count; } }
		public Transform GetChild(int index) { return children_[index]; }

		public Vector3 position
		{
			// Adds parent offsets only, ignoring the parent rotation and scale that Unity's world
			// position applies.
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}
		/// <summary>
		/// Returns the local rotation, so a rotated parent is not taken into account, unlike
		/// Unity's world rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// worldPositionStays is ignored. The local position is kept, so the world position moves
		/// with the new parent, whereas Unity by default keeps the world position.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays) { Engine.Reparent(this, p); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children_.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parent_) if (t == p) return true; return false; }
		public int GetSiblingIndex() { return parent_ == null ? 0 : parent_.children_.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parent_ == null) return;
			parent_.children_.Remove(this);
			parent_.children_.Insert(Math.Min(Math.Max(index, 0), parent_.children_.Count), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void DetachChildren() { foreach (Transform c in children_.ToArray()) c.SetParent(null); }
		public IEnumerator GetEnumerator() { return children_.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// Equal to localPosition whatever the anchors and pivot, and rect comes from sizeDelta
		/// alone; in Unity both depend on the anchors, and stretched anchors add the parent's size.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject_ != null && gameObject_.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		/// <summary>
		/// Invokes run as coroutines here, so StopAllCoroutines cancels them too, which Unity's
		/// does not.
		/// </summary>
		public void Invoke(string methodName, float time) { StartCoroutine(Invoking(methodName, time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(Invoking(methodName, time, repeatRate)); }
		public void CancelInvoke() { Engine.StopCoroutines(this, c => c.invoke != null); }
		public void CancelInvoke(string methodName) { Engine.StopCoroutines(this, c => c.invoke == methodName); }
		public bool IsInvoking(string methodName) { return Engine.HasCoroutine(this, c => c.invoke == methodName); }

		IEnumerator Invoking(string methodName, float time, float repeatRate)
		{
			Engine.CurrentCoroutine.invoke = methodName;
			yield return new WaitForSeconds(time);
			do
			{
				Engine.Send(this, methodName, null);
				if (repeatRate >= 0f) yield return new WaitForSeconds(repeatRate);
			} while (repeatRate >= 0f);
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
