// Stand-in for the Unity engine (UnityEngine.MonoBehaviour), written for these scripts: coroutines and Invoke
// run on the stand-in's frame loop (Engine); lifecycle messages are sent by name from Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken;
		[NonSerialized] internal bool _live;
		[NonSerialized] internal bool _started;
		[NonSerialized] internal readonly List<Coroutine> _routines = new List<Coroutine>();

		/// <summary>Runs the routine at once up to its first yield; null when the object is inactive.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		/// <summary>Starts the method of that name (any visibility, no parameters); StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in _routines.ToArray())
				if (c._methodName == methodName)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in _routines.ToArray())
				c.Stop();
		}

		/// <summary>Calls the method of that name (any visibility, no parameters) after that much engine time.</summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}
}
