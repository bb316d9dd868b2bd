/*
 * Applies the color to every listed canvas renderer, but only in a LateUpdate where it differs
 * from the last applied color.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AnimatedColor : MonoBehaviour {
    public CanvasRenderer[] renders;//색변경할 캔버스 렌더러리스트
    public Color color = Color.white;

    /// <summary>
    /// A -1 sentinel that no real color equals, so the first LateUpdate always applies the color.
    /// </summary>
    private Color _lastColor = new Color(-1f, -1f, -1f, -1f);

    private void LateUpdate()
    {
        if (renders != null && renders.Length > 0 && _lastColor != color)
        {
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].SetColor(color);
            }
            _lastColor = color;

        }
    }
}
