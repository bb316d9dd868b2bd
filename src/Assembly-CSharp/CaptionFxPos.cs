/*
 * Per-character caption offsets that CaptionFx prefers over its own positions.
 */
using UnityEngine;

public class CaptionFxPos : MonoBehaviour {

	public Vector2[] positions;

}
