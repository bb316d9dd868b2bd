/*
 * Sets the Animator's playback speed, optionally once in Start and again whenever setSpeed is
 * called.
 */
using UnityEngine;

public class AnimatorSpeed : MonoBehaviour {

    public bool setOnStart = true;
    public float speed = 1;
	// Use this for initialization
	void Start () {
        if (setOnStart) GetComponent<Animator>().speed = speed;
	}
	

    /// <summary>
    /// Stores the speed and applies it to the Animator right away.
    /// </summary>
    public void setSpeed(float spd)
    {
        speed = spd;
        GetComponent<Animator>().speed = spd;
    }
}
