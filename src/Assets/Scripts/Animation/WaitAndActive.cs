/*
 * Slows the state so it lasts startWait seconds on its first entry and loopWait seconds on each
 * later entry.
 */
using UnityEngine;

public class WaitAndActive : StateMachineBehaviour
{
    public float startWait = 3;
    public float loopWait = 10;

    private bool isStart = true;


    /// <summary>
    /// Speed is 1 / waitTime, so a state one second long with startWait 3 plays at about 0.333 and
    /// takes 3 seconds.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float waitTime;
        if (isStart)
        {
            waitTime = startWait;
            isStart = false;
        }
        else
        {
            waitTime = loopWait;
        }

        animator.speed = 1 / waitTime;
    }


    /// <summary>
    /// Restores normal speed so the stretching affects only this state.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 1f;
    }
}
