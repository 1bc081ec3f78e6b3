/*
 * Wraps PlayerPrefs so that each SetString and SetInt call saves at once, while reads go straight
 * through.
 */
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// PlayerPrefs access that saves at once on every write.
	/// </summary>
	public static class PlayerPrefsManager
	{
		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static string GetString(string key)
		{
			// A missing key reads as an empty string, not null.
			return PlayerPrefs.GetString(key, string.Empty);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
	}
}
