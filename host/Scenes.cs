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
		main.imgPool.images.Add(Resources.Load<Sprite>("main/btn_main_1"));
		main.imgPool.images.Add(Resources.Load<Sprite>("main/btn_main_1_off"));
		Transform t = main.transform;
		global::Build.Button(main.loginBtn, main.loginBtnClick);
		global::Build.Button(main.CouponBtn, main.CouponBtnClick);
		global::Build.Button(main.soundBtnImage.gameObject, main.SoundBtnClick);
		global::Build.Button("chargeBtn", t, main.ChargeBtnClick);
		Label(global::Build.Button("startBtn", t, main.StartBtnClick), "title_start", "시작하기");
		Label(global::Build.Button("albumBtn", t, main.AlbumBtnClick), "title_album", "앨범");
		Open(main);
	}

	// A prefab label: its Korean text, translated by TransLanguage when the language changes.
	static void Label(Component parent, string key, string text)
	{
		GameObject go = global::Build.Obj("label", parent.transform);
		go.AddComponent<UnityEngine.UI.Text>().text = text;
		go.AddComponent<TransLanguage>().TextKey = key;
	}
}
