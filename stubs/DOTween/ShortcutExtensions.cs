// Stand-in for DOTween (DG.Tweening): the shortcut methods that start tweens on components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		static float L(float a, float b, float f) { return a + (b - a) * f; }
		static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
		static Vector3 V3(Vector3 a, Vector3 b, float f) { return new Vector3(L(a.x, b.x, f), L(a.y, b.y, f), L(a.z, b.z, f)); }
		static Vector3 Snap(Vector3 v, bool snapping) { return new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping)); }

		static Tweener To(Component c, Func<float> get, Action<float> set, float end, float duration) {
			return new Tweener(c, duration, () => {
				float s = get();
				return f => set(f == 1f ? end : L(s, end, f));
			});
		}

		static Tweener To(Component c, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) {
			return new Tweener(c, duration, () => {
				Vector3 s = get();
				return f => set(f == 1f ? end : V3(s, end, f));
			});
		}

		static Tweener To(Component c, Func<Color> get, Action<Color> set, Color end, float duration) {
			return new Tweener(c, duration, () => {
				Color s = get();
				return f => set(f == 1f ? end : new Color(L(s.r, end.r, f), L(s.g, end.g, f), L(s.b, end.b, f), L(s.a, end.a, f)));
			});
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) {
			return To(t, () => t.position, v => t.position = Snap(v, snapping), endValue, duration);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) {
			return To(t, () => t.localPosition, v => t.localPosition = Snap(v, snapping), endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) {
			return To(t, () => t.localPosition.x, v => { Vector3 p = t.localPosition; p.x = Snap(v, snapping); t.localPosition = p; }, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) {
			return To(t, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = Snap(v, snapping); t.localPosition = p; }, endValue, duration);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
			return To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration) {
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform t, float endValue, float duration) {
			return To(t, () => t.localScale.x, v => { Vector3 s = t.localScale; s.x = v; t.localScale = s; }, endValue, duration);
		}

		public static Tweener DOScaleY(this Transform t, float endValue, float duration) {
			return To(t, () => t.localScale.y, v => { Vector3 s = t.localScale; s.y = v; t.localScale = s; }, endValue, duration);
		}

		// Fast turns each axis the short way; FastBeyond360 goes from the current angles to the values given.
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			return new Tweener(t, duration, () => {
				Vector3 s = t.eulerAngles, e = endValue;
				if (mode == RotateMode.Fast) e = new Vector3(s.x + Turn(s.x, e.x), s.y + Turn(s.y, e.y), s.z + Turn(s.z, e.z));
				return f => t.eulerAngles = f == 1f ? endValue : V3(s, e, f);
			});
		}

		static float Turn(float from, float to) {
			float d = (to - from) % 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) {
			return To(t, () => { Vector2 p = t.anchoredPosition; return new Vector3(p.x, p.y, 0f); }, v => t.anchoredPosition = new Vector2(Snap(v.x, snapping), Snap(v.y, snapping)), new Vector3(endValue.x, endValue.y, 0f), duration);
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) {
			return To(t, () => t.anchoredPosition.x, v => { Vector2 p = t.anchoredPosition; p.x = Snap(v, snapping); t.anchoredPosition = p; }, endValue, duration);
		}

		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) {
			return To(t, () => t.anchoredPosition.y, v => { Vector2 p = t.anchoredPosition; p.y = Snap(v, snapping); t.anchoredPosition = p; }, endValue, duration);
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) {
			return To(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);
		}

		public static Tweener DOFade(this Image r, float endValue, float duration) {
			return To(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);
		}

		public static Tweener DOFade(this Text r, float endValue, float duration) {
			return To(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);
		}

		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) {
			return To(g, () => g.alpha, a => g.alpha = a, endValue, duration);
		}

		public static Tweener DOFade(this AudioSource s, float endValue, float duration) {
			return To(s, () => s.volume, v => s.volume = v, endValue, duration);
		}

		public static Tweener DOColor(this Image r, Color endValue, float duration) {
			return To(r, () => r.color, c => r.color = c, endValue, duration);
		}

		public static int DOKill(this Component target, bool complete = false) {
			return DOTween.Kill(target, complete);
		}

		public static bool IsTweening(this Component target) {
			return DOTween.IsTweening(target);
		}
	}
}
