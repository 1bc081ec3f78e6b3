using System;
using UnityEngine;

namespace DorteRia
{
	public static class Utils
	{
		public static readonly Vector3 v3Zero = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 v3One = new Vector3(1f, 1f, 1f);
		/// <summary>
		/// The horizontal unit: callers move things left by subtracting it.
		/// </summary>
		public static readonly Vector3 v3Left = new Vector3(1f, 0f, 0f);
		public static readonly Vector3 v3Up = new Vector3(0f, 1f, 0f);
		/// <summary>
		/// X and Y only; added to v3Depth it makes a full scale.
		/// </summary>
		public static readonly Vector3 v3Plane = new Vector3(1f, 1f, 0f);
		public static readonly Vector3 v3Depth = new Vector3(0f, 0f, 1f);
		public static readonly Vector2 v2Plane = new Vector2(1f, 1f);
		public static readonly Quaternion defaultRotation = Quaternion.identity;

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// UTC seconds since 1970.
		/// </summary>
		public static int GetCurrentTimeSecondFromEpoch()
		{
			return (int)(DateTime.UtcNow - EPOCH).TotalSeconds;
		}

		/// <summary>
		/// UTC seconds since 1970, addSeconds from now.
		/// </summary>
		public static int GetTargetTimeSecondFromEpoch(int addSeconds)
		{
			return GetCurrentTimeSecondFromEpoch() + addSeconds;
		}

		/// <summary>
		/// 7 -> "007", 12 -> "012".
		/// </summary>
		public static string GetIntFormatToThreeDigitString(int value)
		{
			return value.ToString("D3");
		}

		/// <summary>
		/// Seconds as "m:ss", or "mm:ss" when twoDigitMinutes is set (e.g. 65 -> "01:05").
		/// </summary>
		public static string parseMinSec(int seconds, bool twoDigitMinutes)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			return Utility.UseStringBuilder(twoDigitMinutes ? "{0:D2}:{1:D2}" : "{0}:{1:D2}", seconds / 60, seconds % 60);
		}
	}
}
