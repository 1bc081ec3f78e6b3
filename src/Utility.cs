using System;
using System.Text;
using UnityEngine;

namespace DorteRia
{
	public static class Utility
	{
		private const string KEY_DEVICE_ID = "device_id";

		private static StringBuilder _stringBuilder = new StringBuilder();

		/// <summary>
		/// string.Format through one reused StringBuilder.
		/// </summary>
		public static string UseStringBuilder(string format, params object[] args)
		{
			_stringBuilder.Length = 0;
			_stringBuilder.AppendFormat(format, args);
			return _stringBuilder.ToString();
		}

		/// <summary>
		/// Parses an enum member by name; on failure result is the enum's default value.
		/// </summary>
		public static bool TryConvertEnumToEnum<T>(string value, out T result) where T : struct
		{
			return Enum.TryParse<T>(value, out result);
		}

		/// <summary>
		/// A GUID made on first use and kept in PlayerPrefs, so it stays the same across runs.
		/// </summary>
		public static string GetDeviceID()
		{
			string id = PlayerPrefs.GetString(KEY_DEVICE_ID, string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(KEY_DEVICE_ID, id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}
}
