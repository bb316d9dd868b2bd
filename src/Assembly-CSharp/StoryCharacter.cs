using UnityEngine;

// The characters on the story screen by slot (declared here; its behaviour comes with the main-story issue).
public class StoryCharacter : MonoBehaviour
{
	public Character[] characters;
}
