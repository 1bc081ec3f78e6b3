// Stand-in for the Unity engine (UnityEngine.GameObject), written for these scripts: components, active state,
// lookups. Objects the stand-in makes itself (placeholders) are lenient: GetComponent<T>() adds a missing T.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _placeholder;
		/// <summary>A prefab asset (its root): outside the scene, so never active in the hierarchy.</summary>
		internal bool _asset;
		/// <summary>Has been active in the hierarchy at some time.</summary>
		internal bool _wasActive;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		/// <summary>Placeholders (stand-in made) are UI-like objects and get a RectTransform.</summary>
		internal GameObject(string name, bool placeholder)
		{
			this.name = name;
			_placeholder = placeholder;
			Transform t = placeholder ? new RectTransform() : new Transform();
			t._gameObject = this;
			_components.Add(t);
			Engine.Objects.Add(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (GameObject go = this; go._activeSelf; go = go.transform._parent._gameObject)
					if (go.transform._parent == null)
						return !go._asset;
				return false;
			}
		}

		/// <summary>Sends Awake/OnEnable or OnDisable down the tree; deactivation stops the coroutines.</summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(transform))
					ReplaceTransform((Transform)Activator.CreateInstance(type, true));
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Placeholders.Fill(b);
				Engine.UpdateState(b);
			}
			return c;
		}

		/// <summary>As Unity does when a RectTransform is added: the new transform takes the old one's place.</summary>
		internal void ReplaceTransform(Transform t)
		{
			Transform old = transform;
			t._gameObject = this;
			t._localPosition = old._localPosition;
			t._localRotation = old._localRotation;
			t._localScale = old._localScale;
			t._parent = old._parent;
			t._children.AddRange(old._children);
			foreach (Transform child in t._children)
				child._parent = t;
			if (t._parent != null)
				t._parent._children[t._parent._children.IndexOf(old)] = t;
			_components[0] = t;
			old._destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c))
					return c;
			if (!_placeholder || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				return null;
			Component added = AddComponent(type);
			MonoBehaviour b = added as MonoBehaviour;
			// As if it had come with the prefab: awoken already if its object has been active before.
			if (b != null && _wasActive && !b._awoken)
			{
				b._awoken = true;
				Engine.Send(b, "Awake");
			}
			return added;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in _components)
				if (c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform._children)
				Collect(child._gameObject, found, includeInactive);
		}

		/// <summary>An active object by name, or by path "parent/child" ("/root/child" from a root).</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 && (!name.StartsWith('/') || t == null))
					return go;
			}
			return null;
		}
	}
}
