// Stand-in for DOTween (DG.Tweening): a small tween engine that moves values over game time. A
// hidden object's Update drives it each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease
	{
		Unset, Linear, OutQuad, InBack, OutBack, OutBounce, OutElastic
	}

	public enum LogBehaviour
	{
		Default, Verbose, ErrorsOnly
	}

	public class Tween
	{
		internal object target;
		internal float delay, duration, elapsed, overshoot = 1.70158f, period;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete, onStepComplete;
		internal Func<Action<float>> begin;
		internal Action<float> apply;
		internal bool killed, completed, nested;

		internal virtual float Length
		{
			get { return delay + duration; }
		}

		/// <summary>Puts the tween at a time from its creation; true once it has reached its end.</summary>
		internal virtual bool Goto(float time)
		{
			if (time < delay)
			{
				return false;
			}
			if (apply == null)
			{
				apply = begin();
			}
			float t = duration <= 0 ? 1f : Mathf.Clamp01((time - delay) / duration);
			apply(t >= 1f ? 1f : Eased(t));
			return t >= 1f;
		}

		float Eased(float t)
		{
			float c3 = overshoot + 1f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InBack: return c3 * t * t * t - overshoot * t * t;
				case Ease.OutBack: return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + overshoot * (t - 1f) * (t - 1f);
				case Ease.OutBounce: return Bounce(t);
				case Ease.OutElastic:
					float p = period > 0 ? period : 0.3f;
					return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - p / 4f) * 2f * Mathf.PI / p) + 1f;
				default: return t * (2f - t);
			}
		}

		static float Bounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}

		internal void Finish()
		{
			completed = true;
			DOTween.Call(onStepComplete);
			DOTween.Call(onComplete);
		}

		public void Kill(bool complete = false)
		{
			if (complete && !completed && !killed)
			{
				Goto(float.MaxValue);
				Finish();
			}
			killed = true;
		}

		public bool IsActive()
		{
			return !killed && !completed;
		}
	}

	public class Tweener : Tween
	{
	}

	public class Sequence : Tween
	{
		List<KeyValuePair<float, Tween>> steps = new List<KeyValuePair<float, Tween>>();
		float end;

		internal override float Length
		{
			get { return delay + end; }
		}

		public Sequence Append(Tween t)
		{
			t.nested = true;
			steps.Add(new KeyValuePair<float, Tween>(end, t));
			end += t.Length;
			return this;
		}

		public Sequence PrependInterval(float interval)
		{
			steps = steps.Select(s => new KeyValuePair<float, Tween>(s.Key + interval, s.Value)).ToList();
			end += interval;
			return this;
		}

		internal override bool Goto(float time)
		{
			foreach (var step in steps.ToList())
			{
				Tween t = step.Value;
				if (!t.completed && !t.killed && time >= step.Key && t.Goto(time - step.Key))
				{
					t.Finish();
				}
			}
			return time >= Length;
		}
	}

	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.ManualUpdate(Time.deltaTime);
		}
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();
		static DOTweenComponent driver;

		public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
		{
			// The three arguments are ignored and only the update object is made; in DOTween they
			// set tween recycling, safe mode and log level.
			Driver();
		}

		static void Driver()
		{
			if (driver == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<DOTweenComponent>();
			}
		}

		internal static void Call(TweenCallback callback)
		{
			try
			{
				callback?.Invoke();
			}
			catch (Exception e)
			{
				EngineLoop.Report(e);
			}
		}

		internal static T Add<T>(T t) where T : Tween
		{
			Driver();
			tweens.Add(t);
			return t;
		}

		public static Tweener To(object target, float duration, Func<Action<float>> begin)
		{
			return Add(new Tweener { target = target, duration = duration, begin = begin });
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		/// <summary>
		/// Advances every tween by one time step; DOTween's ManualUpdate also takes an unscaled
		/// time step and moves only tweens set to manual update.
		/// </summary>
		public static void ManualUpdate(float deltaTime)
		{
			foreach (Tween t in tweens.ToList())
			{
				if (t.killed || t.nested || t.target is UnityEngine.Object o && o == null)
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += deltaTime;
				try
				{
					if (!t.Goto(t.elapsed))
					{
						continue;
					}
				}
				catch (Exception e)
				{
					EngineLoop.Report(e);
				}
				tweens.Remove(t);
				t.Finish();
			}
		}

		public static int Kill(object target, bool complete = false)
		{
			List<Tween> hit = tweens.Where(t => ReferenceEquals(t.target, target) && t.IsActive()).ToList();
			foreach (Tween t in hit)
			{
				t.Kill(complete);
			}
			return hit.Count;
		}

		public static bool IsTweening(object target)
		{
			return tweens.Any(t => ReferenceEquals(t.target, target) && t.IsActive());
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude, float period = 0f) where T : Tween
		{
			t.ease = ease;
			// For OutElastic the amplitude argument is dropped and only the period is kept, while
			// DOTween uses it as the elastic amplitude.
			t.overshoot = ease == Ease.OutElastic ? t.overshoot : overshootOrAmplitude;
			t.period = period;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStepComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Vector(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
		{
			return DOTween.To(t, duration, () =>
			{
				Vector3 from = get();
				Vector3 to = end(from);
				return v => set(Vector3.Lerp(from, to, v));
			});
		}

		static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float to)
		{
			return DOTween.To(target, duration, () =>
			{
				float from = get();
				return v => set(from + (to - from) * v);
			});
		}

		public static Tweener DOMove(this Transform t, Vector3 to, float duration)
		{
			return Vector(t, duration, () => t.position, v => t.position = v, f => to);
		}

		public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
		{
			return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, f => new Vector3(f.x, to, f.z));
		}

		public static Tweener DOScale(this Transform t, Vector3 to, float duration)
		{
			return Vector(t, duration, () => t.localScale, v => t.localScale = v, f => to);
		}

		public static Tweener DOScale(this Transform t, float to, float duration)
		{
			return t.DOScale(new Vector3(to, to, to), duration);
		}

		public static Tweener DOScaleX(this Transform t, float to, float duration)
		{
			return Vector(t, duration, () => t.localScale, v => t.localScale = v, f => new Vector3(to, f.y, f.z));
		}

		public static Tweener DOScaleY(this Transform t, float to, float duration)
		{
			return Vector(t, duration, () => t.localScale, v => t.localScale = v, f => new Vector3(f.x, to, f.z));
		}

		/// <summary>
		/// This and DOAnchorPosX and DOAnchorPosY move localPosition, whereas DOTween tweens
		/// anchoredPosition; the two are not the same value in general.
		/// </summary>
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 to, float duration)
		{
			return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, f => new Vector3(to.x, to.y, f.z));
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float to, float duration)
		{
			return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, f => new Vector3(to, f.y, f.z));
		}

		public static Tweener DOAnchorPosY(this RectTransform t, float to, float duration)
		{
			return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, f => new Vector3(f.x, to, f.z));
		}

		public static Tweener DOFade(this Graphic g, float to, float duration)
		{
			return Float(g, duration, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), to);
		}

		public static Tweener DOFade(this SpriteRenderer s, float to, float duration)
		{
			return Float(s, duration, () => s.color.a, a => s.color = new Color(s.color.r, s.color.g, s.color.b, a), to);
		}

		public static Tweener DOFade(this Material m, float to, float duration)
		{
			return Float(m, duration, () => m.color.a, a => m.color = new Color(m.color.r, m.color.g, m.color.b, a), to);
		}

		public static Tweener DOFade(this CanvasGroup c, float to, float duration)
		{
			return Float(c, duration, () => c.alpha, a => c.alpha = a, to);
		}

		public static Tweener DOFade(this AudioSource s, float to, float duration)
		{
			return Float(s, duration, () => s.volume, v => s.volume = v, to);
		}

		public static Tweener DOFillAmount(this Image i, float to, float duration)
		{
			return Float(i, duration, () => i.fillAmount, v => i.fillAmount = v, to);
		}

		public static int DOKill(this UnityEngine.Object target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
