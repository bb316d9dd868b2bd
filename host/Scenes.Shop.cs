using UnityEngine;

public static partial class Scenes
{
	static void MyRoom() { Open(Scene<MyroomManager>("myroom")); }
	static void Date() { Open(Scene<DateManager>("date")); }
}
