using UnityEngine;

public static partial class Scenes
{
	static void Cover() { Open(Scene<CoverManager>("cover")); }
	static void Story() { Open(Scene<mScene>("story")); }
	static void Prologue() { Open(Scene<prologueManager>("prologue")); }
	static void BoySelect() { Open(Scene<BoySelectManager>("boyselect")); }
	static void HisInterview() { Open(Scene<HisInterviewManager>("his_interview")); }
	static void Album() { Open(Scene<AlbumManager>("album")); }
}
