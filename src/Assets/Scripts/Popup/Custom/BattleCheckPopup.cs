/*
 * An OK/Cancel popup before a battle: OK runs the given action, Cancel pops the current scene, and
 * mentObj shows only after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleCheckPopup : OkCancelPopUp
{
    public GameObject mentObj;
    public float waitMentTime = 0.5f;


    /// <summary>
    /// Empty strings are passed for the message and the button texts.
    /// </summary>
    public void setBattleCheckPopup(UnityEngine.Events.UnityAction OnProcess)
    {
        setOkCancelPopUp(OnProcess, string.Empty, string.Empty, string.Empty, checkMyCloth);
    }

    /// <summary>
    /// The cancel action pops the scene stack through BCSceneManager.
    /// </summary>
    void checkMyCloth()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, null, null);
    }

    void OnEnable()
    {
        StartCoroutine(mentOn_Process(waitMentTime));
    }

    /// <summary>
    /// Runs on each enable, so mentObj is hidden and then shown after waitMentTime seconds (0.5 by
    /// default) every time the popup opens.
    /// </summary>
    IEnumerator mentOn_Process(float time)
    {
        mentObj.SetActive(false);

        yield return new WaitForSeconds(time);

        mentObj.SetActive(true);

    }
}
