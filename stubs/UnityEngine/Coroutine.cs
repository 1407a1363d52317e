// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction and the waits that a coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal bool done;
		internal bool endOfFrame;
		Func<bool> ready;
		int yieldedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine)
		{
			return stack.Contains(routine);
		}

		internal bool IsReady()
		{
			if (!endOfFrame && Time.frameCount <= yieldedFrame)
				return false;
			return ready == null || ready();
		}

		internal void Advance()
		{
			while (!done)
			{
				if (stack.Count == 0)
				{
					done = true;
					return;
				}
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				Wait(y);
				return;
			}
		}

		void Wait(object y)
		{
			yieldedFrame = Time.frameCount;
			endOfFrame = y is WaitForEndOfFrame;
			ready = null;
			WaitForSeconds seconds = y as WaitForSeconds;
			if (seconds != null)
			{
				float until = Time.time + seconds.seconds;
				ready = () => Time.time >= until;
			}
			WaitForSecondsRealtime realtime = y as WaitForSecondsRealtime;
			if (realtime != null)
			{
				float until = Time.realtimeSinceStartup + realtime.waitTime;
				ready = () => Time.realtimeSinceStartup >= until;
			}
			Coroutine inner = y as Coroutine;
			if (inner != null)
				ready = () => inner.done;
			CustomYieldInstruction custom = y as CustomYieldInstruction;
			if (custom != null)
				ready = () => !custom.keepWaiting;
			AsyncOperation op = y as AsyncOperation;
			if (op != null)
				ready = () => op.isDone;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime;
		readonly float until;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
			until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < until; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		/// <summary>
		/// Only 0 or 1 here, whereas Unity reports the fraction done while the operation runs.
		/// </summary>
		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}
}
