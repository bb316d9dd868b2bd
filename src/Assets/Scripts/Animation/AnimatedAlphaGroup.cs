using UnityEngine;
using UnityEngine.UI;

//캔버스 알파값을 그룹 / 포스톨 / 렌더속성들중 하나를 설정해야 정상 작동 합니다.
[ExecuteInEditMode]
public class AnimatedAlphaGroup : MonoBehaviour {
    public CanvasRenderer[] renders;//알파조절할 캔버스 렌더러리스트
    [Range(0,1)]
    public float alpha = 1;//변경 알파값

    /// <summary>
    /// -1 lies outside the 0..1 range, so the first LateUpdate with renders set applies alpha even
    /// when it is 1.
    /// </summary>
    private float _lastAlpha = -1;

    private void LateUpdate()
	{
        if (renders != null && renders.Length > 0 && _lastAlpha != alpha)
        {
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].SetAlpha(alpha);
            }
            _lastAlpha = alpha;

        }
    }
}
