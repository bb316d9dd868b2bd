using UnityEngine;

// The characters on the story screen by slot, taken from the scene's CharacterPool.
public class StoryCharacter : MonoBehaviour
{
	public CharacterPool pool;
	public Transform[] slots;
	public Character[] characters;

	void Awake()
	{
		characters = new Character[slots.Length];
	}

	//슬롯별 chIdx, 빈칸은 빈 슬롯
	public void setCharacters(string[] chIdxs)
	{
		pool.UnUseAllCharacter();
		for (int i = 0; i < slots.Length; i++)
			characters[i] = i < chIdxs.Length && chIdxs[i] != string.Empty ? pool.UseCharacter(slots[i], int.Parse(chIdxs[i])) : null;
	}
}
