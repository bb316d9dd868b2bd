using UnityEngine;

public static partial class Scenes
{
	static void Resource() { Open(Scene<ResourceSceneManager>("resource")); }
}
