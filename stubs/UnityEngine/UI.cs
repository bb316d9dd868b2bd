// Stand-in for the Unity engine (UnityEngine.UI, EventSystems, CanvasRenderer): UI components holding what the game sets, with their events.
using UnityEngine.Events;

namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color color = Color.white;
		public void SetColor(Color c) { color = c; }
		public void SetAlpha(float alpha) { color.a = alpha; }
		public float GetAlpha() { return color.a; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		/// <summary>
		/// This is a plain field here, so setting it marks nothing for redraw as Unity's color
		/// property does.
		/// </summary>
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float _fillAmount = 1f;
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
		Sprite _overrideSprite;
		public Sprite overrideSprite { get { return _overrideSprite != null ? _overrideSprite : sprite; } set { _overrideSprite = value; } }

		// Sizes the rect to the shown sprite's pixels.
		public void SetNativeSize()
		{
			Sprite s = overrideSprite;
			// This uses the whole texture's pixel size, whereas Unity sizes to the sprite's rect.
			if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.texture.width, s.texture.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		/// <summary>
		/// Nothing in this stub raises onClick on a click, unlike Unity; it fires only when invoked
		/// directly.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool _isOn;
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		string _text = "";
		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? "";
				if (_text == value) return;
				_text = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		float _value, _size = 0.2f;
		public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
		public float size { get { return _size; } set { _size = Mathf.Clamp01(value); } }
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}

	public class GraphicRaycaster : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
