// Stand-in for the Unity engine's UnityEvent and UnityAction: a list of listeners called in the
// order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		// A listener added during the call waits for the next one.
		public void Invoke() {
			foreach (UnityAction call in calls.ToArray()) call();
		}
	}

	public abstract class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
		}

		internal void copyListenersFrom(UnityEvent<T0> other) { calls = new List<UnityAction<T0>>(other.calls); }
	}
}
