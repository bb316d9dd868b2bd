/// <summary>
/// Lists the game's scenes and its one button sound type.
/// </summary>
public enum SceneList
{
	permission,
	intro,
	main,
	myroom,
	cover,
	story,
	prologue,
	offair,
	boyselect,
	his_interview,
	date,
	album,
	resource
}

public enum BtnSoundType
{
	button
}
