// Stand-in for UnityEngine.PlayerPrefs (saved key-value settings): a real store kept in memory, loaded on first use
// from <Application.persistentDataPath>/PlayerPrefs.json and written back there on Save() and on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>int or string per key; a key holds one kind at a time.</summary>
		static Dictionary<string, object> _values;

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		/// <summary>Writes every key to the file: ints as JSON numbers, strings as strings.</summary>
		public static void Save()
		{
			if (_values == null)
				return;
			using (FileStream stream = File.Create(FilePath))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in _values)
				{
					writer.WritePropertyName(pair.Key);
					if (pair.Value is string)
						writer.WriteStringValue((string)pair.Value);
					else
						writer.WriteNumberValue((int)pair.Value);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>Drops the memory; the next use reloads the file (Engine.Reset calls it).</summary>
		internal static void ResetCache()
		{
			_values = null;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
				{
					Dictionary<string, object> values = new Dictionary<string, object>();
					string path = FilePath;
					if (File.Exists(path))
					{
						using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
						{
							foreach (JsonProperty property in document.RootElement.EnumerateObject())
							{
								JsonElement value = property.Value;
								if (value.ValueKind == JsonValueKind.String)
									values[property.Name] = value.GetString();
								else
									values[property.Name] = value.GetInt32();
							}
						}
					}
					_values = values;
				}
				return _values;
			}
		}
	}
}
