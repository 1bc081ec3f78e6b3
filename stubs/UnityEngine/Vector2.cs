// Stand-in for UnityEngine.Vector2 (engine value type): real arithmetic, the members the scripts and stand-ins use.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }

		/// <summary>Approximate, as in Unity: equal when closer than 1e-5.</summary>
		public static bool operator ==(Vector2 a, Vector2 b)
		{
			Vector2 d = a - b;
			return d.x * d.x + d.y * d.y < 1E-10f;
		}
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		/// <summary>Drops z.</summary>
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		/// <summary>z = 0.</summary>
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public bool Equals(Vector2 other) { return x.Equals(other.x) && y.Equals(other.y); }
		public override bool Equals(object other) { return other is Vector2 && Equals((Vector2)other); }
		/// <summary>
		/// HashCode.Combine is seeded per process, so hashes differ between runs, unlike Unity's,
		/// which depend only on the components.
		/// </summary>
		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
	}
}
