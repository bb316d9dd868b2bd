using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Plays Unity's part: loads the base scene, builds each scene BCSceneManager asks for, runs frames and takes the
// player's typed commands (click, type, wait, back, show).
public static class GameHost
{
	static int logCursor;

	public static void Start()
	{
		Engine.Reset();
		FreshStatics();
		PlayerPrefs.Reload();
		Engine.SceneBuilder = Scenes.Build;
		BaseScene.Build();
		Settle();
	}

	// As in a new process, the game's static fields start from their initial values again: the values they held
	// before the first start (.NET runs a type initializer only once, so they are kept and put back).
	static Dictionary<FieldInfo, object> initialStatics;

	static void FreshStatics()
	{
		if (initialStatics != null)
		{
			foreach (var s in initialStatics) s.Key.SetValue(null, s.Value);
			return;
		}
		initialStatics = new Dictionary<FieldInfo, object>();
		foreach (Type t in typeof(DataTable).Assembly.GetTypes())
		{
			if (t.ContainsGenericParameters || t.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null);
		}
	}

	// Runs frames until no scene change is under way and input is free again (at most 10 s of game time).
	public static void Settle()
	{
		Engine.Run(0.1f);
		for (int i = 0; i < 200 && Busy(); i++) Engine.Frame();
	}

	static bool Busy()
	{
		baseObj b = UnityEngine.Object.FindObjectOfType<baseObj>();
		return b != null && b.eventSystem != null && !b.eventSystem.enabled;
	}

	public static void Wait(float seconds)
	{
		Engine.Run(seconds);
		Settle();
	}

	public static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Engine.Frame();
		Settle();
	}

	public static void Pause(bool pause)
	{
		Engine.SendToAll("OnApplicationPause", pause);
		Settle();
	}

	// "Target.Member args…": a public method of a live component (Target = its type or object name), a Button
	// or Toggle field of it, a public static method of type Target, or a Button object named Target.
	public static void Click(string what, params string[] args)
	{
		int dot = what.LastIndexOf('.');
		string target = dot < 0 ? what : what.Substring(0, dot), member = dot < 0 ? null : what.Substring(dot + 1);
		if (member == null)
		{
			Button button = Live(target).Select(c => c.GetComponent<Button>()).FirstOrDefault(b => b != null);
			if (button == null) throw new ArgumentException("no button " + target);
			Press(button);
		}
		else Member(target, member, args, null);
		Settle();
	}

	// Types text into an InputField ("Target.field" or an object named Target) and ends the edit.
	public static void Type(string what, string text)
	{
		Member(what.Contains('.') ? what.Substring(0, what.LastIndexOf('.')) : what, what.Contains('.') ? what.Substring(what.LastIndexOf('.') + 1) : null, null, text);
		Settle();
	}

	static object Member(string target, string member, string[] args, string typed)
	{
		foreach (Component c in Live(target))
		{
			if (member == null)
			{
				InputField input = c.GetComponent<InputField>();
				if (input != null) { Enter(input, typed); return null; }
				continue;
			}
			Type t = c.GetType();
			FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object v = f != null ? f.GetValue(c) : t.GetProperty(member)?.GetValue(c);
			if (v is Button b) { Press(b); return null; }
			if (v is Toggle tg) { tg.isOn = !tg.isOn; return null; }
			if (v is InputField input2 && typed != null) { Enter(input2, typed); return null; }
			if (Call(t, c, member, args, BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static, out object result)) return result;
		}
		// No live object answers: a public static method of a game or stand-in type (an SDK's callback, say).
		Type type = member == null ? null : new[] { typeof(DataTable).Assembly, typeof(GameServer).Assembly }.Select(a => a.GetType(target)).FirstOrDefault(x => x != null);
		if (type != null && Call(type, null, member, args, BindingFlags.Public | BindingFlags.Static, out object value)) return value;
		throw new ArgumentException("nothing live answers " + target + (member == null ? "" : "." + member));
	}

	static bool Call(Type t, object target, string member, string[] args, BindingFlags flags, out object result)
	{
		result = null;
		args = args ?? new string[0];
		MethodInfo m = t.GetMethods(flags)
			.FirstOrDefault(x => x.Name == member && x.GetParameters().Length >= args.Length && x.GetParameters().Count(p => !p.IsOptional) <= args.Length);
		if (m == null) return false;
		object[] values = m.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		try { result = m.Invoke(m.IsStatic ? null : target, values); }
		catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace); }
		return true;
	}

	static void Press(Button b)
	{
		if (b.interactable && b.gameObject.activeInHierarchy) b.onClick.Invoke();
		else Debug.Log("(button " + b.name + " is not clickable)");
	}

	static void Enter(InputField input, string text)
	{
		input.text = text;
		input.onEndEdit.Invoke(text);
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s);
		if (typeof(Component).IsAssignableFrom(t)) return Live(s).Select(c => c.GetComponent(t)).First(x => x != null);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	// Live components whose type or object name is target, the top scene's and the open popups' first.
	static IEnumerable<Component> Live(string target)
	{
		Component[] all = UnityEngine.Object.FindObjectsOfType<Component>();
		return all.Where(c => c.GetType().Name == target).Concat(all.Where(c => c.name == target && c.GetType().Name != target))
			.OrderBy(c => c.GetComponentInParent<mLayer>() != null ? 0 : 1);
	}

	// New log lines since the last call.
	public static string Log()
	{
		var lines = Debug.lines.Skip(logCursor).ToList();
		logCursor = Debug.lines.Count;
		return string.Join("\n", lines);
	}

	// The scene stack, the open layers and their visible texts.
	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("== scenes: " + string.Join(" > ", BCSceneManager.Instance.SceneNames()));
		var layers = UnityEngine.Object.FindObjectsOfType<mLayer>().Where(l => l.GetComponentsInParent<mLayer>().Length == 1).ToList();
		GameObject scene = BCSceneManager.Instance.CurrentScene().scene;
		if (scene != null) Texts(sb, scene, layers);
		foreach (mLayer layer in layers)
		{
			sb.AppendLine("== layer: " + layer.name + " (" + layer.GetType().Name + ")");
			Texts(sb, layer.gameObject, null);
		}
		var ads = new StringBuilder();
		foreach (BC21ADLib ad in UnityEngine.Object.FindObjectsOfType<BC21ADLib>()) Texts(ads, ad.gameObject, null);
		if (ads.Length > 0) sb.Append("== ads\n").Append(ads);
		return sb.ToString();
	}

	static void Texts(StringBuilder sb, GameObject root, List<mLayer> skip)
	{
		var buttons = new List<string>();
		foreach (Component c in root.GetComponentsInChildren<Component>())
		{
			if (skip != null && c.GetComponentInParent<mLayer>() != null && skip.Contains(c.GetComponentInParent<mLayer>())) continue;
			if (c is Text t && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
			if (c is RawImage r && r.texture != null) sb.AppendLine("  " + r.name + ": image " + r.texture.width + "x" + r.texture.height);
			if (c is InputField i) sb.AppendLine("  [" + i.name + "] " + i.text);
			if (c is Button b && b.interactable) buttons.Add(b.name);
			if (c is Character ch) sb.AppendLine("  " + ch.name + " wears " + Characters.Look(ch));
		}
		if (buttons.Count > 0) sb.AppendLine("  buttons: " + string.Join(", ", buttons.Distinct()));
	}
}
