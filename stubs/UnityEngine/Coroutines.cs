// Stand-in for the Unity engine (UnityEngine.YieldInstruction, Coroutine, WaitForSeconds,
// CustomYieldInstruction, WWW), written for these scripts: what a coroutine may yield, and how long it waits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	/// <summary>Yielding one waits, from the next frame on, while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs as a sub-routine to its
	/// end) and what the top one waits for. Yielding a Coroutine waits until it has ended.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		readonly MonoBehaviour _owner;
		internal readonly string _methodName;
		internal bool _done;
		int _frame;
		double _resumeAt;
		Coroutine _waitFor;
		CustomYieldInstruction _custom;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			_owner = owner;
			_methodName = methodName;
			_stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				return Engine._frameCount > _frame && Engine._time >= _resumeAt
					&& (_waitFor == null || _waitFor._done) && (_custom == null || !_custom.keepWaiting);
			}
		}

		/// <summary>Advances until the next yield that waits. An exception is logged and ends the coroutine.</summary>
		internal void Step()
		{
			_waitFor = null;
			_custom = null;
			_resumeAt = 0;
			_frame = Engine._frameCount;
			while (!_done)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					Stop();
					return;
				}
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0)
						Stop();
					continue;
				}
				object current = top.Current;
				if (current is WaitForSeconds)
					_resumeAt = Engine._time + ((WaitForSeconds)current)._seconds;
				else if (current is Coroutine)
					_waitFor = (Coroutine)current;
				else if (current is CustomYieldInstruction)
					_custom = (CustomYieldInstruction)current;
				else if (current is IEnumerator)
				{
					_stack.Push((IEnumerator)current);
					continue;
				}
				return;
			}
		}

		internal void Stop()
		{
			_done = true;
			_owner._routines.Remove(this);
		}
	}

	/// <summary>Sends nothing: it completes after 0.1 s of engine time with a blank texture and no error.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		const float LoadTime = 0.1f;
		readonly double _doneAt;
		Texture2D _texture;

		public WWW(string url)
		{
			this.url = url;
			_doneAt = Engine._time + LoadTime;
		}

		public string url { get; private set; }
		public bool isDone { get { return Engine._time >= _doneAt; } }
		public Texture2D texture { get { return _texture ?? (_texture = new Texture2D(8, 8)); } }
		public string error { get { return null; } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }
	}
}
