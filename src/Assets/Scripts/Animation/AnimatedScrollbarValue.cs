/*
 * Copies the value field onto the Scrollbar in LateUpdate whenever it changes, so animating value
 * drives the scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

//스크롤바 value 에니메이션 컴포넌트
[RequireComponent(typeof(Scrollbar))]
[ExecuteInEditMode]
public class AnimatedScrollbarValue : MonoBehaviour {
    public Scrollbar scroll;
    [Range(0,1)]
    public float value = 1;

    /// <summary>
    /// A -1 sentinel outside the 0–1 range, so the first LateUpdate always pushes the value to the
    /// scrollbar.
    /// </summary>
    private float _lastValue = -1;


    void Awake()
    {
        if (scroll == null)
        {
            scroll = GetComponent<Scrollbar>();
        }
    }
	// Update is called once per frame
	void LateUpdate () {
        if (scroll != null && _lastValue != value)
        {
            scroll.value = value;
            _lastValue = value;
        }

    }
}
