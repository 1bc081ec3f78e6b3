// Stand-in for the Unity engine (UnityEngine.Application, Time, Screen, Debug), written for these scripts:
// Time follows the stand-in's frames (Engine), URLs opened are recorded, Debug writes lines to standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The URLs OpenURL was asked to open, in order (cleared by Engine.Reset).</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Debug.Log("OpenURL " + url);
		}

		/// <summary>The folder in UNITY_PERSISTENT_DATA_PATH, else PersistentData beside the program (created).</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	}

	/// <summary>Engine time: advanced only by Engine.Frame.</summary>
	public static class Time
	{
		public static float time { get { return (float)Engine._time; } }
		public static float deltaTime { get { return Engine._deltaTime; } }
		public static float realtimeSinceStartup { get { return (float)Engine._time; } }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	/// <summary>One line to standard output per call (line breaks in the message become " | ").</summary>
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		static void Write(string level, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(level + text.Replace("\r\n", " | ").Replace("\n", " | "));
		}
	}
}
