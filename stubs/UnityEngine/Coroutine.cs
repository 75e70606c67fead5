// Stand-in for the Unity engine's coroutines and yield instructions: each coroutine resumes in
// the frame phase that its last yield asks for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>True while the coroutine that yielded this must wait.</summary>
		internal virtual bool keepWaitingInternal { get { return false; } }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		internal override bool keepWaitingInternal { get { return !isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		internal static readonly List<Coroutine> all = new List<Coroutine>();

		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		bool done;
		Phase phase;
		float resumeAt;
		object waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
			all.Add(this);
		}

		internal override bool keepWaitingInternal { get { return !done; } }

		internal void stop() {
			done = true;
			all.Remove(this);
			owner.coroutines.Remove(this);
		}

		bool ready(Phase now) {
			if (phase != now) return false;
			if (Time.time < resumeAt) return false;
			if (waitingOn is YieldInstruction && ((YieldInstruction)waitingOn).keepWaitingInternal) return false;
			if (waitingOn is CustomYieldInstruction && ((CustomYieldInstruction)waitingOn).keepWaiting) return false;
			return true;
		}

		/// <summary>Runs until the next yield and notes when to resume.</summary>
		internal void step() {
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) {
					Debug.LogException(e);
					stop();
					return;
				}
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) {
						stop();
						return;
					}
					continue;
				}
				object y = top.Current;
				waitingOn = null;
				resumeAt = 0;
				// A coroutine started during Update that yields null is resumed later in the same
				// frame, unlike Unity, where it waits for the next frame.
				phase = Phase.Update;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForFixedUpdate) phase = Phase.FixedUpdate;
				else if (y is WaitForEndOfFrame) phase = Phase.EndOfFrame;
				else if (y is YieldInstruction || y is CustomYieldInstruction) waitingOn = y;
				else if (y is IEnumerator) {
					stack.Push((IEnumerator)y);
					continue;
				}
				return;
			}
		}

		internal static void resumeAll(Phase now) {
			foreach (Coroutine c in all.ToArray()) {
				if (c.done || !c.ready(now)) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) {
					c.stop();
					continue;
				}
				c.step();
			}
		}
	}
}
