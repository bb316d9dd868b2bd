/*
 * Hides controlObjs on each enable and shows them again once the Animator on this object has moved
 * past the start of its layer-0 state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//컴포넌트에 활성화될 * 1frame * 이후 Animator가 시작점에 머물러 있는경우 보여질 오브젝트 리스트
public class AnimatorFlickerFix : MonoBehaviour {

    public GameObject[] controlObjs;

    void OnEnable()
    {
        StartCoroutine(OnEnable_Process());
    }
    /// <summary>
    /// Requires an Animator on the same object.
    /// </summary>
    IEnumerator OnEnable_Process()
    {
        for (int i = 0; i < controlObjs.Length; i++)
        {
            controlObjs[i].SetActive(false);
        }
        Animator anim = GetComponent<Animator>();

        // Checked at the end of each frame; the objects stay hidden while the normalized time is
        // still 0 or less.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0)
        {
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < controlObjs.Length; i++)
        {
            controlObjs[i].SetActive(true);
        }
    }
}
