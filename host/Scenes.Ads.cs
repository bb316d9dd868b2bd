using UnityEngine;

public static partial class Scenes
{
	// The resource-download scene: the five profile pages (portraits resource_c1..5) and the progress bar.
	static void Resource()
	{
		ResourceSceneManager scene = Scene<ResourceSceneManager>("resource", "PostObj=2", "PostPaper=2");
		for (int i = 1; i <= 5; i++) scene.ImgPool.images.Add(Resources.Load<Sprite>("resource/resource_c" + i));
		Open(scene);
	}
}
