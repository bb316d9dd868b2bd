/*
 * Registers this object's BlueCharacter with CharacterManager while enabled, and removes it on
 * disable if the manager still exists.
 */
using UnityEngine;

public class CharacterAutoLook : MonoBehaviour {

    BlueCharacter mCharacter;

    void OnEnable()
    {
        mCharacter = GetComponent<BlueCharacter>();
        if (mCharacter != null)
            CharacterManager.Instance.AddCharacter(mCharacter);
    }

    void OnDisable()
    {
        if (mCharacter != null && CharacterManager.Instance != null)
            CharacterManager.Instance.RemoveCharacter(mCharacter);
    }

}
