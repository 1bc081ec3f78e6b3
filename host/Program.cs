// The start outside Unity: plays the engine's part and no more. It puts the game's Loader into the
// scene, runs the frame loop in real time and takes typed commands on standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DorteRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DorteRia.Host
{
	public static class Program
	{
		/// <summary>
		/// Filled by the reader thread and drained by the frame loop; BlockingCollection makes the
		/// hand-over thread-safe, and CompleteAdding marks that standard input has ended.
		/// </summary>
		private static readonly BlockingCollection<string> _commands = new BlockingCollection<string>();

		public static int Main(string[] args)
		{
			// The Loader exists before the first Engine.Frame, so it takes part from the first
			// frame on.
			new GameObject("Loader").AddComponent<Loader>();

			// ReadLine blocks, so input is read off the frame loop; as a background thread it does
			// not keep the process alive after quit, and a null line at end of input completes the
			// queue.
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					_commands.Add(line);
				_commands.CompleteAdding();
			}) { IsBackground = true };
			reader.Start();

			var clock = Stopwatch.StartNew();
			double last = 0;
			double waitUntil = 0;
			while (true)
			{
				double now = clock.Elapsed.TotalSeconds;
				// The delta is the real time since the last frame, capped at 0.1 s: a 0.4 s stall
				// reaches the game as one 0.1 s step.
				Engine.Frame((float)Math.Min(now - last, 0.1));
				last = now;

				// At most one command is taken per frame, and none while a wait runs, though
				// frames go on; once input is closed, the queue is empty and no wait is pending,
				// the loop ends.
				if (now >= waitUntil && _commands.TryTake(out string command))
				{
					string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0)
						continue;
					Console.WriteLine("> " + command.Trim());
					if (words[0] == "quit")
						break;
					// Seconds of real time in invariant format: "wait 1.5" holds later commands
					// for 1.5 s while frames keep running.
					if (words[0] == "wait")
						waitUntil = now + float.Parse(words[1], CultureInfo.InvariantCulture);
					else
						Run(words);
				}
				else if (now >= waitUntil && _commands.IsCompleted)
					break;
				// About 15 ms between frames; game time still follows the clock through the
				// measured delta.
				Thread.Sleep(15);
			}
			return 0;
		}

		private static void Run(string[] words)
		{
			// A missing word, a bad number or a throwing game call prints "failed:" and leaves the
			// loop running.
			try
			{
				switch (words[0])
				{
					case "show": Show(words[1], words.Skip(2).ToArray()); break;
					case "click": Click(words[1]); break;
					case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
					case "swipe": Swipe(words[1]); break;
					case "ui": PrintUI(); break;
					case "prefs": PrintPrefs(); break;
					case "cleared": Board().OnLevelCleared(int.Parse(words[1])); break;
					case "outofmoves": Board().OnOutOfMoves(); break;
					case "nomoves": Board().OnNoPossibleMove(); break;
					case "quitlevel": Board().OnQuit(); break;
					case "pause": Engine.ApplicationPause(true); break;
					case "resume": Engine.ApplicationPause(false); break;
					default: Console.WriteLine("unknown command " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("failed: " + e.Message);
			}
		}

		/// <summary>The in-game scene, to which the commands standing for the match-3 board report.</summary>
		private static IngameScene Board()
		{
			// Only a started, unended in-game scene is found: one never started does not exist yet.
			IngameScene scene = UnityEngine.Object.FindObjectOfType<IngameScene>();
			if (scene == null)
				throw new InvalidOperationException("no level is being played");
			return scene;
		}

		/// <summary>Opens a popup through the game's PopupManager and calls its Set.</summary>
		private static void Show(string name, string[] args)
		{
			// The name must be both an E_Resource member and a popup class: "show PopupDataSync"
			// loads that resource and calls Show<PopupDataSync>.
			E_Resource resource = (E_Resource)Enum.Parse(typeof(E_Resource), name);
			Type popupType = typeof(AbstractPopup).Assembly.GetTypes().First(t => t.Name == name && typeof(AbstractPopup).IsAssignableFrom(t));
			PopupManager manager = PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance;
			// Show is generic, so it is closed over the type found at run time and invoked by
			// reflection.
			object popup = typeof(PopupManager).GetMethod("Show").MakeGenericMethod(popupType).Invoke(manager, new object[] { resource });

			MethodInfo set = popupType.GetMethods().FirstOrDefault(m => m.Name == "Set");
			if (set == null)
				return;
			var queue = new Queue<string>(args);
			// Parameters are filled left to right from the remaining words; callbacks take no
			// word, so Set(Action, int) with the word "3" gets a printing callback and 3.
			object[] values = set.GetParameters().Select(p => Argument(p, queue, name)).ToArray();
			set.Invoke(popup, values);
		}

		private static object Argument(ParameterInfo p, Queue<string> args, string popupName)
		{
			Type type = p.ParameterType;
			if (type == typeof(Action))
				return (Action)(() => Console.WriteLine("closed " + popupName));
			// T is known only at run time, so Closed<T> is made generic by reflection; its
			// callback prints the value it is given.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Action<>))
				return typeof(Program).GetMethod(nameof(Closed), BindingFlags.NonPublic | BindingFlags.Static)
					.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new object[] { popupName });
			// Past the last word a parameter gets its declared default, else zero for value types
			// and null for others.
			if (args.Count == 0)
				return p.HasDefaultValue ? p.DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
			string text = args.Dequeue();
			if (type.IsEnum)
				return Enum.Parse(type, text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		private static Action<T> Closed<T>(string popupName)
		{
			return value => Console.WriteLine("closed " + popupName + " " + value);
		}

		/// <summary>Presses an active button, as a tap would.</summary>
		private static void Click(string nameOrPath)
		{
			// Only objects active in the hierarchy count; a button that is not interactable is
			// reported instead of pressed.
			Button button = Find<Button>(nameOrPath);
			if (button == null)
				Console.WriteLine("no active button " + nameOrPath);
			else if (!button.interactable)
				Console.WriteLine("button not interactable " + nameOrPath);
			else
				button.onClick.Invoke();
		}

		/// <summary>Enters text in an input field and ends the edit.</summary>
		private static void Type(string nameOrPath, string text)
		{
			InputField field = Find<InputField>(nameOrPath);
			if (field == null)
			{
				Console.WriteLine("no active input field " + nameOrPath);
				return;
			}
			field.text = text;
			field.onEndEdit.Invoke(text);
		}

		/// <summary>Drags 300 px left or right across the active roadmap list, as a finger would.</summary>
		private static void Swipe(string direction)
		{
			if (direction != "left" && direction != "right")
			{
				Console.WriteLine("swipe left or right");
				return;
			}
			// With several active handlers, the last one FindObjectsOfType lists receives the
			// drag.
			SwipeHandler handler = UnityEngine.Object.FindObjectsOfType<SwipeHandler>().LastOrDefault(h => h.isActiveAndEnabled);
			if (handler == null)
			{
				Console.WriteLine("no active swipe object");
				return;
			}
			var pointer = new PointerEventData(null) { pressPosition = new Vector2(360f, 640f), position = new Vector2(360f, 640f) };
			ExecuteEvents.Execute(handler.gameObject, pointer, ExecuteEvents.beginDragHandler);
			// One drag step from x 360 to 660 (right) or 60 (left), a 300 px move, then the drag
			// ends there.
			pointer.position = new Vector2(direction == "right" ? 660f : 60f, 640f);
			ExecuteEvents.Execute(handler.gameObject, pointer, ExecuteEvents.dragHandler);
			ExecuteEvents.Execute(handler.gameObject, pointer, ExecuteEvents.endDragHandler);
		}

		/// <summary>
		/// Matches an object's own name or the end of its path on whole segments, so "Panel/OK"
		/// matches /Canvas/Panel/OK; inactive objects are skipped and among several matches the
		/// last listed wins.
		/// </summary>
		private static T Find<T>(string nameOrPath) where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>()
				.Where(c => c.gameObject.activeInHierarchy && (c.name == nameOrPath || PathOf(c.transform).EndsWith("/" + nameOrPath)))
				.LastOrDefault();
		}

		private static string PathOf(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
				path = p.name + "/" + path;
			// The leading slash lets Find match "/" + name as a whole segment, so "OK" does not
			// match "/Canvas/NotOK".
			return "/" + path;
		}

		/// <summary>Prints the active texts and buttons.</summary>
		private static void PrintUI()
		{
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)))
				Console.WriteLine("text   " + PathOf(text.transform) + " = " + text.text);
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy))
				Console.WriteLine("button " + PathOf(button.transform) + (button.interactable ? "" : " (not interactable)"));
			foreach (CanvasGroup group in UnityEngine.Object.FindObjectsOfType<CanvasGroup>().Where(g => g.gameObject.activeInHierarchy))
				Console.WriteLine("group  " + PathOf(group.transform) + " alpha " + group.alpha.ToString(CultureInfo.InvariantCulture));
		}

		private static void PrintPrefs()
		{
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			Console.WriteLine(File.Exists(file) ? File.ReadAllText(file) : "{}");
		}
	}
}
