// Stand-in for the Unity engine (UnityEngine.Object, Component, Behaviour), written for these scripts:
// a destroyed object compares equal to null; Instantiate deep-copies an object tree with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool _destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y))
				return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return this == other as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, Quaternion.identity); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Clone(original, position, rotation);
		}

		/// <summary>Destroyed at the end of the current frame (OnDisable, OnDestroy, then gone).</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				Engine.QueueDestroy(obj);
		}

		/// <summary>The stand-in never unloads a scene, so every object already survives.</summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Objects and components of active objects in the scene.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T)
					found.Add(go as T);
				foreach (Component c in go._components)
					if (c is T)
						found.Add(c as T);
			}
			return found.ToArray();
		}

		// ---- Instantiate: copy the tree, then copy the serialized fields with references remapped

		static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? (original as Component).gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(source, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component c in sources)
				CopyFields(c, map[c], c.GetType(), map);
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation;
			}
			root._asset = false;
			Engine.Refresh(root);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject copy = new GameObject(source.name, source._placeholder);
			copy._asset = true; // no messages while the tree is being built
			copy.layer = source.layer;
			copy._activeSelf = source._activeSelf;
			if (copy.transform.GetType() != source.transform.GetType())
				copy.ReplaceTransform((Transform)Activator.CreateInstance(source.transform.GetType(), true));
			map[source] = copy;
			for (int i = 0; i < source._components.Count; i++)
			{
				Component c = source._components[i];
				Component d = i == 0 ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (i > 0)
				{
					d._gameObject = copy;
					copy._components.Add(d);
				}
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map, sources);
				childCopy._asset = false;
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Copied(f))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		/// <summary>As Unity's serialization: public or [SerializeField] fields of a serializable type, not readonly or
		/// [NonSerialized]; the copy keeps its own initial values in the others. The engine stand-in's own types copy
		/// every field but [NonSerialized] ones (they hold what Unity keeps natively).</summary>
		static bool Copied(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly && (f.DeclaringType.Namespace ?? "").StartsWith("UnityEngine"))
				return true;
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
		}

		static bool Serializable(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(type.GetGenericArguments()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System"));
		}

		/// <summary>References into the copied tree point at the copies; arrays, lists and [Serializable]
		/// classes are copied as Unity's serialization would; anything else is shared.</summary>
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			Type type = value.GetType();
			if (value is Array)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in (IList)value)
					copy.Add(Remap(item, map));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System") && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(type, true);
				map[value] = copy;
				CopyFields(value, copy, type, map);
				return copy;
			}
			return value;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		/// <summary>Turning a behaviour off or on sends OnDisable / OnEnable (and Awake the first time).</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour && _gameObject != null)
					Engine.UpdateState(this as MonoBehaviour);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }
	}
}
