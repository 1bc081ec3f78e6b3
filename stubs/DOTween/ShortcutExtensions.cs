// Stand-in for DOTween's shortcut extension methods (DG.Tweening.ShortcutExtensions for Transform,
// ShortcutExtensions43 for SpriteRenderer, ShortcutExtensions46 for the UI): each builds a working
// Tweener on the target's real value (see DOTween.cs).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, duration, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, duration, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, duration, () => target.position.y, y => { Vector3 p = target.position; p.y = Snap(y, snapping); target.position = p; }, endValue);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Float(target, duration, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Float(target, duration, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue);
		}

		/// <summary>Rotates to the world Euler angles endValue, each axis the short way round.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = default(Vector3), delta = default(Vector3);
			return new Tweener(target, duration, () =>
			{
				start = target.eulerAngles;
				delta = new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
			}, t => target.eulerAngles = t == 1f ? endValue : start + delta * t);
		}

		/// <summary>Shakes the local position: vibrato shakes per second along strength (alternating sides,
		/// turned by up to randomness degrees in the XY plane, shrinking when fadeOut), back to the start at the end.</summary>
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			int count = Math.Max(1, (int)(vibrato * duration));
			Vector3 start = default(Vector3);
			Vector3[] points = new Vector3[count + 2];
			Tweener tween = new Tweener(target, duration, () =>
			{
				start = target.localPosition;
				points[0] = start;
				points[count + 1] = start;
				for (int i = 0; i < count; i++)
				{
					float size = (fadeOut ? 1f - (float)i / count : 1f) * (i % 2 == 0 ? 1f : -1f);
					float angle = UnityEngine.Random.Range(-randomness, randomness) * MathF.PI / 180f;
					float cos = MathF.Cos(angle), sin = MathF.Sin(angle);
					Vector3 offset = new Vector3(strength.x * cos - strength.y * sin, strength.x * sin + strength.y * cos, strength.z) * size;
					points[i + 1] = start + offset;
				}
			}, t =>
			{
				float s = Math.Clamp(t, 0f, 1f) * (count + 1);
				int i = Math.Min((int)s, count);
				Vector3 p = t == 1f ? start : points[i] + (points[i + 1] - points[i]) * (s - i);
				if (snapping) p = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
				target.localPosition = p;
			});
			return tween.SetEase(Ease.Linear);
		}

		/// <summary>Moves the world position along a path from the current position through the given points
		/// (copied now), Catmull-Rom or straight segments, each segment's share of the time following its length.</summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
		{
			Vector3[] points = new Vector3[path.Length + 1];
			Array.Copy(path, 0, points, 1, path.Length);
			int last = points.Length - 1;
			float[] lengths = new float[points.Length];
			return new Tweener(target, duration, () =>
			{
				points[0] = target.position;
				for (int i = 1; i <= last; i++)
				{
					Vector3 d = points[i] - points[i - 1];
					// Each segment's length here is the straight distance between its two points,
					// for CatmullRom too, so on a curved path the time share and speed of a
					// segment differ from DOTween, which measures the curve itself by sampling it
					// (its DOPath takes a resolution argument for that, which this stub lacks).
					lengths[i] = lengths[i - 1] + MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
				}
			}, t =>
			{
				if (t == 1f || lengths[last] <= 0f) { target.position = points[last]; return; }
				float at = t * lengths[last];
				int i = 0;
				while (i < last - 1 && at > lengths[i + 1]) i++;
				float u = lengths[i + 1] > lengths[i] ? (at - lengths[i]) / (lengths[i + 1] - lengths[i]) : 0f;
				Vector3 p1 = points[i], p2 = points[i + 1];
				if (pathType == PathType.Linear) { target.position = p1 + (p2 - p1) * u; return; }
				Vector3 p0 = points[Math.Max(i - 1, 0)], p3 = points[Math.Min(i + 2, last)];
				target.position = (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
			});
		}

		internal static Tweener Float(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float endValue)
		{
			float start = 0f;
			return new Tweener(target, duration, () => start = get(), t => set(t == 1f ? endValue : start + (endValue - start) * t));
		}

		static Tweener Vector(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
		{
			Vector3 start = default(Vector3);
			return new Tweener(target, duration, () => start = get(), t => set(t == 1f ? endValue : start + (endValue - start) * t));
		}

		static float Snap(float value, bool snapping)
		{
			return snapping ? MathF.Round(value) : value;
		}

		static float Shortest(float degrees)
		{
			degrees %= 360f;
			if (degrees > 180f) degrees -= 360f;
			if (degrees < -180f) degrees += 360f;
			return degrees;
		}
	}

	public static class ShortcutExtensions43
	{
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return ShortcutExtensions.Float(target, duration, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue);
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			Color start = endValue;
			return new Tweener(target, duration, () => start = target.color, t => target.color = t == 1f ? endValue
				: new Color(start.r + (endValue.r - start.r) * t, start.g + (endValue.g - start.g) * t, start.b + (endValue.b - start.b) * t, start.a + (endValue.a - start.a) * t));
		}
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return ShortcutExtensions.Float(target, duration, () => target.alpha, a => target.alpha = a, endValue);
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return ShortcutExtensions.Float(target, duration, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue);
		}
	}
}
