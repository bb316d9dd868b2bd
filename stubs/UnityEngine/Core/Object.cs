// Stand-in for the Unity engine (UnityEngine.Object): identity, destroyed-equals-null, Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Any object in a tree moves the whole root tree to the kept scene, while Unity
			// applies DontDestroyOnLoad only to root GameObjects and warns for others.
			if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.dontDestroyHandle;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Engine.FindAll(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type).ToArray(); }

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }
		/// <summary>
		/// instantiateInWorldSpace, like worldPositionStays below, is ignored here, whereas Unity
		/// uses it to decide whether the copy keeps its world position or its local one under
		/// parent.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Placed(Clone(original, null), position); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Placed(Clone(original, parent), position); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent); }

		/// <summary>
		/// The position is stored as a local position and the rotation is dropped, while Unity
		/// applies both as the copy's world position and rotation.
		/// </summary>
		static Object Placed(Object o, Vector3 position)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.localPosition = position;
			return o;
		}

		// Copies the GameObject (or the component's GameObject) with its components and children; references into the
		// copied tree are pointed at the copies, as Unity does.
		static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// A shallow copy keeps the source's id field, so its GetInstanceID equals the
			// original's, unlike Unity, where every copy gets a new id.
			if (source == null) return (Object)original.MemberwiseClone();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copies = new List<Component>();
			GameObject copy = CopyTree(source, map, copies);
			copy.name = source.name + "(Clone)";
			foreach (Component c in copies) RemapFields(c, map);
			Engine.Adopt(copy, parent);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> copies)
		{
			GameObject go = new GameObject(source, true);
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component n = (Component)c.MemberwiseClone();
				n.id = ++nextId;
				n.destroyed = false;
				n.gameObject_ = go;
				n.awakeCalled = n.startCalled = n.enableCalled = false;
				go.components.Add(n);
				map[c] = n;
				copies.Add(n);
				if (c is Transform) go.transform_ = (Transform)n;
			}
			go.transform_.children_ = new List<Transform>();
			go.transform_.parent_ = null;
			foreach (Transform child in source.transform_.children_)
			{
				GameObject cg = CopyTree(child.gameObject, map, copies);
				cg.transform_.parent_ = go.transform_;
				go.transform_.children_.Add(cg.transform_);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static void RemapFields(Component c, Dictionary<object, object> map)
		{
			Type type = c.GetType();
			if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!(t == typeof(Transform) && (f.Name == "parent_" || f.Name == "children_"))) list.Add(f);
				fieldCache[type] = fields = list.ToArray();
			}
			foreach (FieldInfo f in fields)
			{
				object v = f.GetValue(c);
				object r = Remap(v, map);
				if (!ReferenceEquals(v, r)) f.SetValue(c, r);
			}
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case null: return null;
				case string _: return v;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case Events.UnityEventBase e: return e.CloneRemapped(x => Remap(x, map));
				case Delegate d: return RemapDelegate(d, map);
				case Array a:
				{
					Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
					return n;
				}
				case IDictionary d:
				{
					var n = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry e in d) n[e.Key] = Remap(e.Value, map);
					return n;
				}
				case IList l when v.GetType().IsGenericType:
				{
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) n.Add(Remap(e, map));
					return n;
				}
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>)) return Activator.CreateInstance(type, v);
			return v;
		}

		static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate n = part.Target != null && map.TryGetValue(part.Target, out object t) ? Delegate.CreateDelegate(part.GetType(), t, part.Method) : part;
				result = Delegate.Combine(result, n);
			}
			return result;
		}
	}
}
