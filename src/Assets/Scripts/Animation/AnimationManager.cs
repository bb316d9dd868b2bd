/*
 * Plays Animator states by name or by index into stateNames, and only states listed there.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationManager : MonoBehaviour {

    public Animator Anim;
    public List<string> stateNames;

    /// <summary>
    /// Names missing from stateNames are logged as errors instead of being played.
    /// </summary>
    public void playAnimation(string stateName)
    {
        if (stateNames.Contains(stateName))
        {
            Anim.Play(stateName);
        }
        else
        {
            Debug.LogError("playAnimation stateName error. " + stateName);
        }
    }

    /// <summary>
    /// Valid indexes are 0 to stateNames.Count - 1; with three names, index 3 or -1 logs an error.
    /// </summary>
    public void playAnimation(int stateIdx)
    {
        if (stateIdx > -1 && stateIdx < stateNames.Count)
        {
            Anim.Play(stateNames[stateIdx]);
        }
        else
        {
            Debug.LogError("playAnimation stateIdx error. out of range " + stateIdx);
        }
    }

    /// <summary>
    /// Same checks as playAnimation, but starts the state through PlayInFixedTime.
    /// </summary>
    public void playFixedTime(string stateName)
    {
        if (stateNames.Contains(stateName))
        {
            Anim.PlayInFixedTime(stateName);
        }
        else
        {
            Debug.LogError("playFixedTime stateName error. " + stateName);
        }
    }

    public void playFixedTime(int stateIdx)
    {
        if (stateIdx > -1 && stateIdx < stateNames.Count)
        {
            Anim.PlayInFixedTime(stateNames[stateIdx]);
        }
        else
        {
            Debug.LogError("playFixedTime stateIdx error. out of range " + stateIdx);
        }
    }
}
