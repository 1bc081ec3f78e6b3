// Test harness: one game server stand-in on a free loopback port for the whole run, and a clean engine,
// clean PlayerPrefs and fresh game singletons for each test. Tests drive the game as the host does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DorteRia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorteRia.Tests
{
	public static class Game
	{
		public static readonly string ServerPrefix;
		public static readonly GameServer.Server Server;
		static readonly StringWriter _log = new StringWriter();
		static readonly List<KeyValuePair<FieldInfo, object>> _launchStatics = new List<KeyValuePair<FieldInfo, object>>();

		static Game()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ServerPrefix = "http://127.0.0.1:" + port + "/";
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerPrefix + "v1");
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "dorteria-tests-" + port));
			Server = new GameServer.Server(ServerPrefix);
			Server.Start();
			Console.SetOut(new Tee(Console.Out, _log));
			foreach (Type t in typeof(GameConfig).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly))
					_launchStatics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
		}

		/// <summary>The lines the game printed since the last Fresh().</summary>
		public static string Log { get { lock (_log) return _log.ToString(); } }

		/// <summary>The lines printed after the log read as before.</summary>
		public static string Since(string before) { return Log.Substring(before.Length); }

		/// <summary>An empty scene, no saved data, and the game's plain singletons and static settings as at launch.</summary>
		public static void Fresh()
		{
			Engine.Reset();
			if (Directory.Exists(Application.persistentDataPath))
				Directory.Delete(Application.persistentDataPath, true);
			PlayerPrefs.DeleteAll();
			foreach (Type t in typeof(GameConfig).Assembly.GetTypes().Where(t => !t.IsGenericType && IsPlainSingleton(t)))
				typeof(Singleton<>).MakeGenericType(t).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			foreach (KeyValuePair<FieldInfo, object> launch in _launchStatics)
				launch.Key.SetValue(null, launch.Value);
			GameConfig.SERVER_URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			Facebook.Unity.FB.LogOut();
			LocalNotifications.DeviceNotifications.CancelAll();
			lock (_log) _log.GetStringBuilder().Clear();
		}

		static bool IsPlainSingleton(Type t)
		{
			for (Type b = t.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
					return true;
			return false;
		}

		/// <summary>Starts the game as the host does and runs it until the lobby has started.</summary>
		public static void Boot()
		{
			Fresh();
			new GameObject("Loader").AddComponent<Loader>();
			Assert.True(RunUntil(() => Log.Contains("[Lobby] start")), "the game did not reach the lobby:\n" + Log);
		}

		/// <summary>Starts the game again on the same device, keeping the saved PlayerPrefs.</summary>
		public static void Reboot()
		{
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			string saved = File.ReadAllText(file);
			Fresh();
			File.WriteAllText(file, saved);
			Engine.Reset();
			new GameObject("Loader").AddComponent<Loader>();
		}

		/// <summary>Runs frames (real time passes too, for HTTP) until the condition holds; false on time-out.</summary>
		public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 15f)
		{
			var clock = Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > timeoutSeconds)
					return false;
				Engine.Frame(1f / 30f);
				Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>Runs frames for that much engine time.</summary>
		public static void Run(float seconds)
		{
			Engine.Run(seconds);
		}

		/// <summary>Opens a popup through the game's PopupManager.</summary>
		public static T Show<T>(E_Resource resource) where T : AbstractPopup
		{
			return PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<T>(resource);
		}

		/// <summary>The active component of that name or path ending, the last made if several.</summary>
		public static T Find<T>(string nameOrPath) where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>()
				.Where(c => c.gameObject.activeInHierarchy && (c.name == nameOrPath || PathOf(c.transform).EndsWith("/" + nameOrPath)))
				.LastOrDefault();
		}

		/// <summary>Presses an active, interactable button, as a tap would.</summary>
		public static void Click(string nameOrPath)
		{
			Button button = Find<Button>(nameOrPath);
			Assert.True(button != null, "no active button " + nameOrPath);
			Assert.True(button.interactable, "button not interactable " + nameOrPath);
			button.onClick.Invoke();
		}

		public static string PathOf(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
				path = p.name + "/" + path;
			return "/" + path;
		}

		public static UserData User { get { return SingletonForGameObject<DataManager>.Instance.GetUserData(); } }

		class Tee : TextWriter
		{
			readonly TextWriter _a, _b;
			public Tee(TextWriter a, TextWriter b) { _a = a; _b = b; }
			public override System.Text.Encoding Encoding { get { return _a.Encoding; } }
			public override void Write(char value) { lock (_b) { _a.Write(value); _b.Write(value); } }
			public override void Write(string value) { lock (_b) { _a.Write(value); _b.Write(value); } }
			public override void WriteLine(string value) { lock (_b) { _a.WriteLine(value); _b.WriteLine(value); } }
		}
	}
}
