// Replaces DOTween (DG.Tweening), which no registry serves: tweens that change their target over
// frames, driven by a hidden object kept across scene loads. A tween reads its start value when it
// starts and sets its end value exactly on its last step; the ease is linear.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	/// <summary>
	/// This LoopType has only Restart and Yoyo, while DOTween's own LoopType also has Incremental.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public class Tween {
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal bool yoyo, started;
		internal Action begin, complete;
		internal Action<float> set;

		public void Kill() => DOTween.tweens.Remove(this);

		/// <summary>Shows the state at time t of one loop.</summary>
		internal virtual void apply(float t) {
			if (!started) {
				started = true;
				begin();
			}
			set(duration > 0 ? Math.Min(t / duration, 1) : 1);
		}

		/// <summary>Advances a running tween; true once it has completed.</summary>
		internal bool step(float dt) {
			elapsed += dt;
			float t = elapsed - delay;
			if (t < 0) {
				return false;
			}
			bool end = loops >= 0 && t >= duration * loops;
			int loop = end ? loops - 1 : duration > 0 ? (int)(t / duration) : 0;
			float at = end ? duration : t - loop * duration;
			apply(yoyo && loop % 2 == 1 ? duration - at : at);
			if (end) {
				complete?.Invoke();
			}
			return end;
		}
	}

	/// <summary>Plays its tweens on one timeline: Append after the others, Join beside the last appended.</summary>
	public class Sequence : Tween {
		readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();
		float last;

		public Sequence Append(Tween t) {
			last = duration;
			return Join(t);
		}

		public Sequence Join(Tween t) {
			DOTween.tweens.Remove(t);
			parts.Add((last, t));
			duration = Math.Max(duration, last + t.duration);
			return this;
		}

		internal override void apply(float t) {
			foreach (var (at, tween) in parts) {
				if (t >= at || tween.started) {
					tween.apply(Math.Max(t - at, 0));
				}
			}
		}
	}

	public static class DOTween {
		internal static readonly List<Tween> tweens = new List<Tween>();
		static GameObject host;

		public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
			to(getter, setter, endValue, duration, lerp);

		public static Sequence Sequence() => add(new Sequence());

		internal static T add<T>(T tween) where T : Tween {
			if (host == null || host.destroyed) {
				host = new GameObject("[DOTween]");
				host.AddComponent<driver>();
				GameObject.DontDestroyOnLoad(host);
			}
			tweens.Add(tween);
			return tween;
		}

		internal static Tween to<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp) {
			T from = default;
			return add(new Tween { duration = duration, begin = () => from = get(), set = k => set(k >= 1 ? end : lerp(from, end, k)) });
		}

		/// <summary>Shakes around the start value and comes back to it.</summary>
		internal static Tween punch(Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato) {
			Vector3 from = default;
			return add(new Tween { duration = duration, begin = () => from = get(), set = k => set(from + punch * (Mathf.Sin(k * Mathf.PI * vibrato) * (1 - k))) });
		}

		internal static float lerp(float a, float b, float k) => a + (b - a) * k;
		internal static Vector3 lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;

		class driver : MonoBehaviour {
			void Update() {
				foreach (var t in tweens.ToArray()) {
					if (tweens.Contains(t) && t.step(Time.deltaTime)) {
						tweens.Remove(t);
					}
				}
			}
		}
	}

	public static class TweenExtensions {
		public static T OnComplete<T>(this T t, Action action) where T : Tween {
			t.complete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}

		/// <summary>-1 loops for ever.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			t.loops = loops;
			t.yoyo = loopType == LoopType.Yoyo;
			return t;
		}

		public static Tween DOFade(this Graphic target, float endValue, float duration) =>
			DOTween.to(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, DOTween.lerp);

		public static Tween DOColor(this Graphic target, Color endValue, float duration) =>
			DOTween.to(() => target.color, c => target.color = c, endValue, duration, Color.lerp);

		public static Tween DOFillAmount(this Image target, float endValue, float duration) =>
			DOTween.to(() => target.fillAmount, f => target.fillAmount = f, endValue, duration, DOTween.lerp);

		public static Tween DOColor(this Material target, Color endValue, float duration) => target.DOColor(endValue, "_Color", duration);

		public static Tween DOColor(this Material target, Color endValue, string property, float duration) =>
			DOTween.to(() => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, Color.lerp);

		public static Tween DOFloat(this Material target, float endValue, string property, float duration) =>
			DOTween.to(() => target.GetFloat(property), f => target.SetFloat(property, f), endValue, duration, DOTween.lerp);

		public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
			DOTween.to(() => target.localScale, s => target.localScale = s, endValue, duration, DOTween.lerp);

		public static Tween DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		/// <summary>
		/// This stub ignores the elasticity argument, here and in DOPunchPosition, while DOTween
		/// uses it to set how far a punch swings back past its start value.
		/// </summary>
		public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
			DOTween.punch(() => target.localScale, s => target.localScale = s, punch, duration, vibrato);

		public static Tween DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
			DOTween.punch(() => target.position, p => target.position = p, punch, duration, vibrato);

		public static Tween DOMoveX(this Transform target, float endValue, float duration) => move(target, 0, endValue, duration);

		public static Tween DOMoveZ(this Transform target, float endValue, float duration) => move(target, 2, endValue, duration);

		static Tween move(Transform target, int axis, float end, float duration) => DOTween.to(() => target.position[axis], v => {
			var p = target.position;
			p[axis] = v;
			target.position = p;
		}, end, duration, DOTween.lerp);

		public static Tween DOFieldOfView(this Camera target, float endValue, float duration) =>
			DOTween.to(() => target.fieldOfView, f => target.fieldOfView = f, endValue, duration, DOTween.lerp);
	}
}
