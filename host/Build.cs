/*
 * Creates GameObjects and components by reflection, giving a component's empty inspector fields of
 * GameObject or Component type new child objects named after the field. Fill walks the component's
 * type and its base types while they belong to the game's assembly. Arrays and lists are filled
 * only when a "field=n" size names them, and single fields only down to a nesting depth of 3.
 * Button and Anim then attach click listeners and clips to objects built this way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds objects as Unity's scenes and prefabs would hold them: the inspector fields of a game component that are
// still empty get plain child objects named after the field; arrays get the sizes the code indexes.
public static class Build
{
	/// <summary>
	/// Types from this assembly count as game types: only they are walked by Fill and recursively
	/// filled by Make.
	/// </summary>
	static readonly Assembly game = typeof(DataTable).Assembly;

	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	// A child object holding T, its fields filled; sizes as "field=n".
	public static T Comp<T>(string name, Transform parent, params string[] sizes) where T : Component
	{
		return Add<T>(Obj(name, parent), sizes);
	}

	public static T Add<T>(GameObject go, params string[] sizes) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		Fill(c, sizes);
		return c;
	}

	public static void Fill(Component c, params string[] sizes)
	{
		// Each spec splits at '=', so "icon=2" maps icon to 2; a spec without '=' throws
		// IndexOutOfRangeException, and a repeated field name throws ArgumentException from
		// ToDictionary.
		var size = sizes.Select(s => s.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		Fill(c, size, 0);
	}

	static void Fill(Component c, Dictionary<string, int> size, int depth)
	{
		// The walk stops at the first base type outside the game assembly, so fields of Unity's
		// own classes are never touched.
		for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Only fields the inspector would show are kept: public or [SerializeField], not
				// [HideInInspector], not readonly.
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.GetCustomAttribute<HideInInspector>() != null || f.IsInitOnly) continue;
				object value = f.GetValue(c);
				Type ft = f.FieldType;
				if (ft.IsArray && Makeable(ft.GetElementType()))
				{
					var a = (Array)value;
					// An array that already holds elements is kept, and an empty or null one is
					// replaced only when its size is given; with icon=2 the children icon0 and
					// icon1 are made.
					if (a != null && a.Length > 0 || !size.TryGetValue(f.Name, out int n)) continue;
					a = Array.CreateInstance(ft.GetElementType(), n);
					for (int i = 0; i < n; i++) a.SetValue(Make(ft.GetElementType(), f.Name + i, c.transform, depth), i);
					f.SetValue(c, a);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Makeable(ft.GetGenericArguments()[0]))
				{
					// A null list is created and stored even when no size is given; elements are
					// added only to an empty list.
					var l = (IList)value ?? (IList)Activator.CreateInstance(ft);
					if (l.Count == 0 && size.TryGetValue(f.Name, out int n))
						for (int i = 0; i < n; i++) l.Add(Make(ft.GetGenericArguments()[0], f.Name + i, c.transform, depth));
					f.SetValue(c, l);
				}
				else if (value == null && Makeable(ft) && depth < 3)
				{
					// Single fields are made only while depth is below 3, which bounds the
					// recursion through game components whose fields hold further game components.
					f.SetValue(c, Make(ft, f.Name, c.transform, depth));
				}
			}
		}
	}

	static bool Makeable(Type t)
	{
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
	}

	static object Make(Type t, string name, Transform parent, int depth)
	{
		GameObject go = Obj(name, parent);
		if (t == typeof(GameObject)) return go;
		// Every GameObject already has its Transform, so the new object's own transform is
		// returned in place of adding one.
		if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
		Component c = go.AddComponent(t);
		// Nested game components are filled with no sizes, so their arrays and lists stay empty,
		// and one level deeper.
		if (t.Assembly == game) Fill(c, new Dictionary<string, int>(), depth + 1);
		return c;
	}

	// A button on go (or a new child named name) whose onClick the inspector links to action.
	public static UnityEngine.UI.Button Button(GameObject go, UnityEngine.Events.UnityAction action)
	{
		// An existing Button is reused, so repeated calls add listeners to the same onClick.
		var button = go.GetComponent<UnityEngine.UI.Button>() ?? go.AddComponent<UnityEngine.UI.Button>();
		button.onClick.AddListener(action);
		return button;
	}

	public static UnityEngine.UI.Button Button(string name, Transform parent, UnityEngine.Events.UnityAction action)
	{
		return Button(Obj(name, parent), action);
	}

	public static Animator Anim(Animator anim, params string[] clips)
	{
		foreach (string clip in clips) anim.AddClip(clip, 1f);
		return anim;
	}
}
