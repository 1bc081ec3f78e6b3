// Stand-in for UnityEngine.Random (engine random numbers), over System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random _random = new System.Random();

		/// <summary>A float from min to max.</summary>
		public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

		/// <summary>min inclusive, max exclusive; min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max > min ? _random.Next(min, max) : min; }
	}
}
