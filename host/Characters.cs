using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The characters as the game's prefabs hold them: one Image per Character.PartsName, dressed from the save data.
public static class Characters
{
	static readonly string[] parts = Enum.GetNames(typeof(Character.PartsName));

	// chIdx 0 is the heroine (g1Character), 1 the boy b1 (b1Character), 8 the dog, the others BlueCharacters.
	public static Character Make(int chIdx, Transform parent)
	{
		Type type = chIdx == 0 ? typeof(g1Character) : chIdx == 1 ? typeof(b1Character) : chIdx == 8 ? typeof(dog1) : typeof(BlueCharacter);
		GameObject go = Build.Obj("ch" + chIdx, parent);
		Image[] images = parts.Select(p => Build.Obj(p, go.transform).AddComponent<Image>()).ToArray();
		Character ch = (Character)go.AddComponent(type);
		ch.chIdx = chIdx;
		ch.UseAssetBundle = BaseScene.FromBundle;
		ch.bundleName = "character";
		ch.parts = images;
		ch.defaultImgNames = parts.Select(p => "").ToArray();
		if (ch is g1Character g) g.basicFace = "g1_face_0";
		if (ch is BlueCharacter) go.AddComponent<CharacterAutoLook>();
		return ch;
	}

	// A CharacterPool holding the heroine and the five boys.
	public static CharacterPool Pool(Transform parent)
	{
		CharacterPool pool = Build.Comp<CharacterPool>("CharacterPool", parent);
		pool.poolObj.gameObject.SetActive(false);
		pool.characters = Enumerable.Range(0, 6).Select(i => Make(i, pool.poolObj)).ToArray();
		return pool;
	}

	// What a character wears: each part's sprite name.
	public static string Look(Character ch)
	{
		return string.Join(", ", ch.parts.Where(p => p.gameObject.activeSelf && p.overrideSprite != null).Select(p => p.name + "=" + p.overrideSprite.name));
	}
}
