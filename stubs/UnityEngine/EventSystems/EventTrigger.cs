// Stand-in for the Unity engine's EventTrigger and EventTriggerType: a list of entries, each
// calling its callback when the EventSystem sends a pointer event of its type to the object.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		Drop = 6,
		BeginDrag = 13,
		EndDrag = 14
	}

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		// Kept with its owner: Instantiate copies fields as they are, so a clone finds the list is
		// another trigger's and takes its own copy, as the engine copies a trigger's entries.
		class Entries
		{
			internal EventTrigger owner;
			internal List<Entry> list = new List<Entry>();
		}

		Entries m_Delegates;

		public List<Entry> triggers {
			get {
				if (m_Delegates == null) m_Delegates = new Entries { owner = this };
				else if (!ReferenceEquals(m_Delegates.owner, this)) {
					Entries copy = new Entries { owner = this };
					foreach (Entry e in m_Delegates.list) {
						Entry c = new Entry { eventID = e.eventID, callback = null };
						if (e.callback != null) {
							c.callback = new TriggerEvent();
							c.callback.copyListenersFrom(e.callback);
						}
						copy.list.Add(c);
					}
					m_Delegates = copy;
				}
				return m_Delegates.list;
			}
		}

		internal void execute(EventTriggerType id, BaseEventData eventData) {
			foreach (Entry e in triggers.ToArray()) {
				if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
			}
		}
	}
}
