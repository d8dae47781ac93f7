// Stand-in for the Unity engine (UnityEngine.UI, CanvasGroup): UI components as rendering data only.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		Color tint = Color.white;

		public virtual Color color { get { return tint; } set { tint = value; } }
	}

	public class MaskableGraphic : Graphic {
	}

	public class Image : MaskableGraphic {
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

		// Sizes the rect to the sprite's own size.
		public void SetNativeSize() {
			RectTransform rt = GetComponent<RectTransform>();
			if (sprite != null && rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic {
		public Texture texture;
	}

	public class Text : MaskableGraphic {
		public string text = "";
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public Graphic targetGraphic;

		/// <summary>
		/// When targetGraphic is null, this stub returns the object's own Image, while Unity's
		/// getter returns null.
		/// </summary>
		public Image image {
			get { return targetGraphic != null ? targetGraphic as Image : GetComponent<Image>(); }
			set { targetGraphic = value; }
		}

		// Interactable itself and not turned off by an enclosing CanvasGroup.
		public bool IsInteractable() {
			if (!interactable) return false;
			// Unity stops at a group set to ignore parent groups, but this stub checks every
			// ancestor.
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Selectable {
		public string text = "";
	}

	public class Slider : Selectable {
		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float current;

		public float value {
			get { return Fit(current); }
			set {
				float v = Fit(value);
				if (v == Fit(current)) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}

		float Fit(float v) {
			v = Mathf.Clamp(v, minValue, maxValue);
			return wholeNumbers ? Mathf.Round(v) : v;
		}
	}

	public class ScrollRect : UIBehaviour {
		public Vector2 normalizedPosition;
	}

	public class CanvasScaler : UIBehaviour {
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float matchWidthOrHeight;
	}
}
