// Stand-in for DOTween (DG.Tweening): a small tween engine run by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	/// <summary>
	/// Only six eases are defined here, each worked out in Evaluate; DOTween's own Ease has many
	/// more, such as the Sine, Cubic and Expo families.
	/// </summary>
	public enum Ease { Linear, OutQuad, InBack, OutBack, OutBounce, OutElastic }
	public enum LoopType { Restart, Yoyo }
	/// <summary>
	/// Only two rotate modes exist here; DOTween also has WorldAxisAdd and LocalAxisAdd, which add
	/// the value as a relative turn.
	/// </summary>
	public enum RotateMode { Fast, FastBeyond360 }

	public class Tweener {
		internal readonly UnityEngine.Object target;
		readonly float duration;
		readonly Func<Action<float>> begin;
		Action<float> apply;
		float delay, elapsed, overshoot = 1.70158f, period;
		Ease ease = Ease.OutQuad;
		int loops = 1;
		LoopType loopType;
		TweenCallback onComplete;
		internal bool active = true;

		// begin runs when the tween starts (after its delay): it reads the start value and returns
		// the setter for an eased fraction; it must set the exact end value for 1.
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin) {
			this.target = target;
			this.duration = duration;
			this.begin = begin;
			DG.Tweening.Core.TweenManager.Add(this);
		}

		public Tweener SetDelay(float delay) { this.delay = delay; return this; }
		public Tweener SetEase(Ease ease) { return SetEase(ease, 1.70158f, 0f); }
		public Tweener SetEase(Ease ease, float overshootOrAmplitude, float period) {
			this.ease = ease;
			overshoot = overshootOrAmplitude;
			this.period = period;
			return this;
		}
		public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart) {
			this.loops = loops == 0 ? 1 : loops;
			this.loopType = loopType;
			return this;
		}
		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

		internal void Step(float dt) {
			if (!active) return;
			if (target == null) { Kill(false); return; }
			elapsed += dt;
			if (elapsed < delay) return;
			if (apply == null) apply = begin();
			float t = elapsed - delay;
			if (loops > 0 && t >= duration * loops) { Kill(true); return; }
			int loop = (int)(t / duration);
			float f = t / duration - loop;
			apply(Evaluate(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - f : f));
		}

		internal void Kill(bool complete) {
			if (!active) return;
			active = false;
			DG.Tweening.Core.TweenManager.Remove(this);
			if (!complete || target == null) return;
			if (apply == null) apply = begin();
			apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
			if (onComplete != null) {
				try { onComplete(); } catch (Exception e) { Debug.LogException(e); }
			}
		}

		float Evaluate(float t) {
			float s = overshoot;
			switch (ease) {
			case Ease.Linear: return t;
			case Ease.InBack: return t * t * ((s + 1f) * t - s);
			case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case Ease.OutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			case Ease.OutElastic:
				if (t <= 0f || t >= 1f) return t;
				float p = period > 0f ? period : 0.3f, a = s, shift;
				if (a < 1f) { a = 1f; shift = p / 4f; } else shift = p / (2f * (float)Math.PI) * (float)Math.Asin(1f / a);
				return a * (float)Math.Pow(2, -10f * t) * (float)Math.Sin((t - shift) * 2f * Math.PI / p) + 1f;
			default: return -t * (t - 2f);
			}
		}
	}

	public static class DOTween {
		/// <summary>
		/// Tweens are matched only by reference to their target; DOTween's Kill also matches ids
		/// given with SetId, which this stub does not have.
		/// </summary>
		public static int Kill(object targetOrId, bool complete = false) {
			List<Tweener> found = DG.Tweening.Core.TweenManager.Of(targetOrId);
			foreach (Tweener t in found) t.Kill(complete);
			return found.Count;
		}

		public static bool IsTweening(object targetOrId) {
			return DG.Tweening.Core.TweenManager.Of(targetOrId).Count > 0;
		}
	}
}

namespace DG.Tweening.Core {
	// Runs every live tween once a frame, after the scripts' Update.
	public static class TweenManager {
		static readonly List<Tweener> tweens = new List<Tweener>();

		static TweenManager() {
			Engine.AfterUpdate += Update;
			Engine.Resetting += tweens.Clear;
		}

		internal static void Add(Tweener t) { tweens.Add(t); }
		internal static void Remove(Tweener t) { tweens.Remove(t); }

		internal static List<Tweener> Of(object target) {
			return tweens.FindAll(t => ReferenceEquals(t.target, target));
		}

		static void Update() {
			float dt = Time.deltaTime;
			foreach (Tweener t in tweens.ToArray()) t.Step(dt);
		}
	}
}
