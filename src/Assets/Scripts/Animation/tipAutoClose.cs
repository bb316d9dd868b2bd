/*
 * Fires the Animator's "close" trigger Time seconds after each enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tipAutoClose : MonoBehaviour
{
    public float Time;
    private Animator anim;


    /// <summary>
    /// The Animator is looked up on the first enable and reused, and every enable starts a new
    /// wait.
    /// </summary>
    void OnEnable()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();

        }

        StartCoroutine(waitClose(Time));
    }


    IEnumerator waitClose(float time)
    {
        yield return new WaitForSeconds(time);
        anim.SetTrigger("close");
    }

}
