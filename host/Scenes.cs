using UnityEngine;

// Builds each scene that BCSceneManager loads: the manager component with its inspector fields wired.
public static partial class Scenes
{
	public static bool Build(string name)
	{
		switch (name)
		{
			case "permission": Open(Scene<permissionManager>(name)); return true;
			case "intro": Open(Scene<introManager>(name)); return true;
			case "main": Title(); return true;
			case "myroom": MyRoom(); return true;
			case "cover": Cover(); return true;
			case "story": Story(); return true;
			case "prologue": Prologue(); return true;
			case "boyselect": BoySelect(); return true;
			case "his_interview": HisInterview(); return true;
			case "date": Date(); return true;
			case "album": Album(); return true;
			case "resource": Resource(); return true;
		}
		return false;
	}

	// The scene's root object with its manager T, fields filled; activate it with Open once wired.
	public static T Scene<T>(string name, params string[] sizes) where T : BCScene
	{
		GameObject root = global::Build.Obj(name, null, false);
		T manager = global::Build.Add<T>(root, sizes);
		return manager;
	}

	public static void Open(Component manager)
	{
		manager.gameObject.SetActive(true);
	}

	static void Title()
	{
		MainManager main = Scene<MainManager>("main");
		global::Build.Anim(main.gameObject.AddComponent<Animator>(), "play");
		Open(main);
	}
}
