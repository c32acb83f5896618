// Stand-in for the DOTween plug-in (DG.Tweening): only the called members. A runner object moves the
// tweens each frame in scaled time, so a time scale of 0 freezes them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour
	{
		ErrorsOnly
	}

	public enum Ease
	{
		Linear,
		OutSine
	}

	public class Tween
	{
		internal object target;
		internal float from, to, duration, elapsed;
		internal Action<float> apply;
		/// <summary>
		/// Unset, the ease here is Linear, the enum's first value, while DOTween's default ease is
		/// OutQuad.
		/// </summary>
		internal Ease ease;
		internal Action onComplete;

		public Tween OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		internal bool Step(float deltaTime)
		{
			elapsed += deltaTime;
			float k = Math.Min(1, elapsed / duration);
			apply(from + (to - from) * (ease == Ease.OutSine ? (float)Math.Sin(k * Math.PI / 2) : k));
			if (k < 1) return false;
			onComplete?.Invoke();
			return true;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static GameObject runner;

		/// <summary>
		/// The three arguments are ignored here: a first call only builds the runner. DOTween's
		/// Init uses them to set recycling, safe mode and logging.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
			if (runner != null) return;
			tweens.Clear();
			runner = new GameObject("[DOTween]");
			runner.AddComponent<Runner>();
		}

		internal static Tween To(object target, float from, float to, float duration, Action<float> apply)
		{
			Init(false, true, LogBehaviour.ErrorsOnly);
			var tween = new Tween { target = target, from = from, to = to, duration = duration, apply = apply };
			tweens.Add(tween);
			return tween;
		}

		class Runner : MonoBehaviour
		{
			void Update()
			{
				foreach (Tween tween in tweens.ToList())
				{
					if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.To(target, target.volume, endValue, duration, v => target.volume = v);
		}

		public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return DOTween.To(target, target.anchoredPosition.x, endValue, duration, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y));
		}

		public static int DOKill(this AudioSource target) => DOTween.tweens.RemoveAll(t => t.target == (object)target);
	}
}
