/*
 * Keeps a fixed set of Character objects keyed by chIdx. Using one reparents it under the caller's
 * transform, and unusing moves it back under poolObj, so nothing is created or destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPool : MonoBehaviour {

	public Transform poolObj;
	public Character[] characters;
	public Dictionary<int,Character> characterPool;


	void Awake () {
		Init();
	}
	void Init(){
		if(characterPool == null){
			characterPool = new Dictionary<int,Character>();
			// Dictionary.Add throws on a repeated key, so each character needs a distinct chIdx.
			for(int i=0;i<characters.Length;i++){
				characterPool.Add(characters[i].chIdx,characters[i]);
			}
		}
	}


	public void UnUseCharacter(Character ch){
		Init();
		ch.transform.SetParent(poolObj,false);
	}

	public void UnUseAllCharacter(){
		Init();
		for(int i=0;i<characters.Length;i++){
			if(characters[i].transform.parent != poolObj)	//존재하는가?
				UnUseCharacter(characters[i]);
		}
	}

	public Character UseCharacter(Transform parant,int chIdx){
		Init();
		// UseCharacter throws KeyNotFoundException for a chIdx that no character in characters
		// has.
		if(characterPool[chIdx].transform.parent != parant)	//존재하는가?
			characterPool[chIdx].transform.SetParent(parant,false);
		return characterPool[chIdx];
	}



}
