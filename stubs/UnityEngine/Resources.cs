// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset), written for these scripts. There are no
// prefabs or art: Resources.Load gives blank placeholder assets, and every MonoBehaviour the stand-in creates
// gets its unset serialized object fields filled with blank child objects (Placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		/// <summary>GameObject: a placeholder prefab named after the last path segment, carrying the project's
		/// MonoBehaviour of that name if there is one. Other assets (Sprite, AudioClip): blank, of that name.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string key = typeof(T).FullName + ":" + path;
			Object asset;
			if (!_loaded.TryGetValue(key, out asset) || asset == null)
				_loaded[key] = asset = Create(typeof(T), path);
			return asset as T;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in _loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
				_loaded.Remove(key);
		}

		internal static void Clear() { _loaded.Clear(); }

		static Object Create(Type type, string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject))
				return Placeholders.Prefab(name);
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
	}

	/// <summary>Blank stand-ins for what a scene or prefab would hold.</summary>
	static class Placeholders
	{
		const int ListLength = 4;
		const int MaxDepth = 3;
		static int _depth;
		static Dictionary<string, Type> _behaviours;
		static int _assemblyCount;

		/// <summary>An inactive asset outside the scene, carrying the MonoBehaviour of that class name.</summary>
		internal static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name, true);
			prefab._asset = true;
			Type type = BehaviourType(name);
			if (type != null)
				prefab.AddComponent(type);
			return prefab;
		}

		/// <summary>MonoBehaviour types by class name, from the assemblies that use the stand-in; the
		/// project's type wins over a stand-in's own.</summary>
		static Type BehaviourType(string name)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (_behaviours == null || assemblies.Length != _assemblyCount)
			{
				_assemblyCount = assemblies.Length;
				_behaviours = new Dictionary<string, Type>();
				Assembly stubs = typeof(Engine).Assembly;
				foreach (Assembly a in assemblies)
				{
					if (a != stubs && !a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
						continue;
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.ContainsGenericParameters
							&& (!_behaviours.ContainsKey(t.Name) || _behaviours[t.Name].Assembly == stubs))
							_behaviours[t.Name] = t;
				}
			}
			Type found;
			_behaviours.TryGetValue(name, out found);
			return found;
		}

		/// <summary>Fills the unset serialized fields (public or [SerializeField]) of a GameObject or Component
		/// type, arrays and List&lt;&gt; of them (four entries), and [Serializable] classes holding such fields,
		/// with blank children named after the field. Depth-limited.</summary>
		internal static void Fill(MonoBehaviour b)
		{
			FillFields(b, b.GetType(), b.transform);
		}

		static void FillFields(object target, Type type, Transform parent)
		{
			if (_depth >= MaxDepth)
				return;
			_depth++;
			try
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
							FillField(target, f, parent);
			}
			finally
			{
				_depth--;
			}
		}

		static void FillField(object target, FieldInfo f, Transform parent)
		{
			Type type = f.FieldType;
			object value = f.GetValue(target);
			if (Fillable(type))
			{
				if (value as Object == null)
					f.SetValue(target, Blank(type, f.Name, parent));
			}
			else if (type.IsArray && Fillable(type.GetElementType()))
			{
				if (value == null || ((Array)value).Length == 0)
				{
					Array array = Array.CreateInstance(type.GetElementType(), ListLength);
					for (int i = 0; i < ListLength; i++)
						array.SetValue(Blank(type.GetElementType(), f.Name + i, parent), i);
					f.SetValue(target, array);
				}
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Fillable(type.GetGenericArguments()[0]))
			{
				if (value == null || ((IList)value).Count == 0)
				{
					IList list = (IList)Activator.CreateInstance(type);
					for (int i = 0; i < ListLength; i++)
						list.Add(Blank(type.GetGenericArguments()[0], f.Name + i, parent));
					f.SetValue(target, list);
				}
			}
			else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
				&& !(type.Namespace ?? "").StartsWith("System") && type.GetConstructor(Type.EmptyTypes) != null)
			{
				if (value == null)
					f.SetValue(target, value = Activator.CreateInstance(type));
				FillFields(value, type, parent);
			}
		}

		static bool Fillable(Type type)
		{
			return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
		}

		static object Blank(Type type, string name, Transform parent)
		{
			GameObject child = new GameObject(name, true);
			child.transform.SetParent(parent, false);
			return type == typeof(GameObject) ? child : (object)child.GetComponent(type);
		}
	}
}
