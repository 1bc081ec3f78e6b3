// Stand-in for DOTween (Demigiant's tween engine, namespace DG.Tweening): a small working replacement.
// Tweens run on the engine stand-in's frame loop through one hidden runner object "[DOTween]"; each
// tween reads its start value when it starts (first update after its delay), applies its ease (Penner
// formulas, default OutQuad as in DOTween), sets the exact end value at the end and fires OnComplete
// once. A tween whose target was destroyed stops silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, OutCubic, InQuart, OutQuart, InQuint, OutQuint, InBack, OutBack }

	public enum PathType { Linear, CatmullRom }

	/// <summary>Orientation mode of a path; positions do not depend on it here.</summary>
	public enum PathMode { Full3D, Sidescroller2D }

	public abstract class Tween
	{
		internal float _delay;
		internal Ease _ease = Ease.OutQuad;
		internal TweenCallback _onComplete;
		internal bool _active = true;
		float _duration;
		float _elapsed;
		bool _started;

		protected Tween(float duration)
		{
			_duration = duration;
			DOTweenComponent.Add(this);
		}

		/// <summary>Reads the start value; false when the target is gone.</summary>
		internal abstract bool Begin();

		/// <summary>Sets the value for eased progress t (exactly 1 at the end); false when the target is gone.</summary>
		internal abstract bool Apply(float t);

		internal void Step(float deltaTime)
		{
			if (!_active) return;
			_elapsed += deltaTime;
			if (_elapsed < _delay) return;
			if (!_started)
			{
				_started = true;
				if (!Begin()) { _active = false; return; }
			}
			float t = _duration > 0f ? (_elapsed - _delay) / _duration : 1f;
			if (!Apply(t >= 1f ? 1f : Evaluate(_ease, t))) { _active = false; return; }
			if (t >= 1f) Finish();
		}

		void Finish()
		{
			_active = false;
			if (_onComplete != null) _onComplete();
		}

		static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			const float halfPi = MathF.PI * 0.5f;
			float u = t - 1f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - MathF.Cos(t * halfPi);
				case Ease.OutSine: return MathF.Sin(t * halfPi);
				case Ease.InQuad: return t * t;
				case Ease.OutCubic: return u * u * u + 1f;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: return 1f - u * u * u * u;
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: return u * u * u * u * u + 1f;
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: return u * u * ((s + 1f) * u + s) + 1f;
				default: return -t * (t - 2f); // OutQuad, DOTween's default
			}
		}
	}

	/// <summary>A tween of one value of a target, through a start reader and a setter for eased progress.</summary>
	public class Tweener : Tween
	{
		readonly UnityEngine.Object _target;
		readonly Action _begin;
		readonly Action<float> _apply;

		internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply) : base(duration)
		{
			_target = target;
			_begin = begin;
			_apply = apply;
		}

		bool TargetAlive { get { return (object)_target == null || _target != null; } }

		internal override bool Begin()
		{
			if (!TargetAlive) return false;
			if (_begin != null) _begin();
			return true;
		}

		internal override bool Apply(float t)
		{
			if (!TargetAlive) return false;
			if (_apply != null) _apply(t);
			return true;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t._ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t._delay = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t._onComplete = action;
			return t;
		}
	}

	public static class DOVirtual
	{
		/// <summary>Calls callback after delay seconds of engine time (the stand-in has one clock, so ignoreTimeScale changes nothing).</summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return new Tweener(null, 0f, null, null).SetDelay(delay).OnComplete(callback);
		}
	}
}

namespace DG.Tweening.Core
{
	/// <summary>The hidden runner: advances every tween by Time.deltaTime each frame.</summary>
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent _instance;
		readonly List<Tween> _tweens = new List<Tween>();

		/// <summary>Registers a new tween; (re)creates the runner when it is missing or was destroyed,
		/// dropping the tweens of the destroyed one.</summary>
		internal static void Add(Tween tween)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<DOTweenComponent>();
			}
			_instance._tweens.Add(tween);
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;
			// Tweens added by callbacks during this loop start on the next frame.
			foreach (Tween tween in _tweens.ToArray()) tween.Step(deltaTime);
			_tweens.RemoveAll(t => !t._active);
		}
	}
}

// Namespaces that the game's files import without naming a type of theirs.
namespace DG.Tweening.Core.Enums { internal enum UpdateMode { Update } }
namespace DG.Tweening.Plugins { internal static class PluginsNamespace { } }
namespace DG.Tweening.Plugins.Options { internal static class OptionsNamespace { } }
