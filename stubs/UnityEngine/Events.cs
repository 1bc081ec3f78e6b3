// Stand-in for the Unity engine (UnityEngine.Events), written for these scripts: events with runtime
// listeners, called in the order added. A copied object (Instantiate) gets events without listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] List<Delegate> _calls;

		internal List<Delegate> calls { get { return _calls ?? (_calls = new List<Delegate>()); } }

		public void RemoveAllListeners() { calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }

		public void Invoke()
		{
			foreach (Delegate call in calls.ToArray())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in calls.ToArray())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
