// Stand-in for the Unity engine's player loop, written for these scripts (not a Unity API): a host or test
// drives frames through Engine; lifecycle messages are found by name on the most derived type, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<Coroutine> _routines = new List<Coroutine>();
		static readonly List<Invocation> _invokes = new List<Invocation>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static double _time;
		internal static float _deltaTime;
		internal static int _frameCount;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double at;
		}

		/// <summary>One frame: Time advances; Start for components not yet started; Update; coroutines and
		/// Invoke timers; LateUpdate; then the objects destroyed this frame go away.</summary>
		public static void Frame(float deltaTime)
		{
			_frameCount++;
			_deltaTime = deltaTime;
			_time += deltaTime;
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b._live && !b._started)
				{
					b._started = true;
					Send(b, "Start");
				}
			}
			// A behaviour made after the Start pass gets its Start, then its Updates, from the next frame on.
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b._live && b._started)
					Send(b, "Update");
			foreach (Coroutine c in _routines.ToArray())
				if (!c._done && c.Ready)
					c.Step();
			_routines.RemoveAll(c => c._done);
			foreach (Invocation i in _invokes.FindAll(due => due.at <= _time))
			{
				_invokes.Remove(i);
				if (i.owner)
					Call(i.owner, i.method);
			}
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b._live && b._started)
					Send(b, "LateUpdate");
			while (_destroyQueue.Count > 0)
			{
				Object[] queued = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in queued)
					DestroyNow(o);
			}
		}

		/// <summary>Frames of `step` seconds (the last one shorter) until that much engine time has passed.</summary>
		public static void Run(float seconds, float step = 1f / 30f)
		{
			double end = _time + seconds;
			while (_time < end - 1e-6)
				Frame((float)Math.Min(step, end - _time));
		}

		/// <summary>Destroys every object at once (OnDisable/OnDestroy, no frame), sets Time to 0, drops
		/// PlayerPrefs' memory and the loaded resources, and clears the recorded requests.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Objects.ToArray())
				if (!go._destroyed && go.transform._parent == null)
					DestroyTree(go);
			foreach (GameObject go in Objects) // made by OnDestroy handlers
			{
				go._destroyed = true;
				foreach (Component c in go._components)
					c._destroyed = true;
			}
			Objects.Clear();
			_routines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_time = 0;
			_deltaTime = 0;
			_frameCount = 0;
			Resources.Clear();
			PlayerPrefs.ResetCache();
			Application.openedURLs.Clear();
			AudioSource.playedClips.Clear();
			Animator.playedStates.Clear();
		}

		/// <summary>Sends OnApplicationPause(paused) to every active and enabled behaviour.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in LiveBehaviours())
				Send(b, "OnApplicationPause", paused);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in Objects)
				foreach (Component c in go._components)
					if (c is MonoBehaviour && ((MonoBehaviour)c)._live)
						live.Add((MonoBehaviour)c);
			return live;
		}

		/// <summary>Brings a behaviour's messages up to date with its state: Awake once when its object is first
		/// active in the hierarchy, OnEnable/OnDisable as it turns on or off; an inactive object's coroutines stop.</summary>
		internal static void UpdateState(MonoBehaviour b)
		{
			if (b._destroyed)
				return;
			if (!b.gameObject.activeInHierarchy)
			{
				if (b._live)
				{
					b._live = false;
					Send(b, "OnDisable");
				}
				b.StopAllCoroutines();
				return;
			}
			if (!b._awoken)
			{
				b._awoken = true;
				Send(b, "Awake");
			}
			bool live = b.isActiveAndEnabled && !b._destroyed;
			if (live != b._live)
			{
				b._live = live;
				Send(b, live ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Refresh(GameObject go)
		{
			if (go.activeInHierarchy)
				go._wasActive = true;
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour)
					UpdateState((MonoBehaviour)c);
			foreach (Transform child in go.transform._children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void QueueDestroy(Object o)
		{
			if (!_destroyQueue.Contains(o))
				_destroyQueue.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o._destroyed)
				return;
			if (o is GameObject)
			{
				Transform parent = ((GameObject)o).transform._parent;
				DestroyTree((GameObject)o);
				if (parent != null)
					parent._children.Remove(((GameObject)o).transform);
			}
			else if (o is Component)
			{
				if (o is Transform)
					return;
				DestroyComponent((Component)o);
				((Component)o)._gameObject._components.Remove((Component)o);
			}
			else
				o._destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			// Parent first: a child that the parent's OnDestroy moves out of the tree survives.
			foreach (Component c in go._components.ToArray())
				DestroyComponent(c);
			foreach (Transform child in go.transform._children.ToArray())
				DestroyTree(child.gameObject);
			go._destroyed = true;
			Objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b._live)
				{
					b._live = false;
					Send(b, "OnDisable");
				}
				b.StopAllCoroutines();
				if (b._awoken)
					Send(b, "OnDestroy");
			}
			c._destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			owner._routines.Add(c);
			_routines.Add(c);
			c.Step();
			return c;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			_invokes.Add(new Invocation { owner = owner, method = method, at = _time + delay });
		}

		static void Call(MonoBehaviour b, string method)
		{
			if (FindMethod(b.GetType(), method, 0) == null)
				Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called.");
			else
				Send(b, method);
		}

		/// <summary>Calls the message if the behaviour's type declares it; an exception is logged with its stack.
		/// A message written as an IEnumerator (e.g. Start) runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message, args.Length);
			if (m == null)
				return;
			try
			{
				IEnumerator routine = m.Invoke(b, args.Length == 0 ? null : args) as IEnumerator;
				if (routine != null)
					StartCoroutine(b, routine, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
		}

		/// <summary>The method of that name and parameter count declared on the most derived type, any visibility.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameterCount)
						found = m;
			_methods[key] = found;
			return found;
		}
	}
}
