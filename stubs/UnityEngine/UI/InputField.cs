// Stand-in for the Unity engine's InputField: selecting or clicking it gives it the keyboard focus
// (its text selected, so the first typed character replaces it); each typed character passes
// onValidateInput ('\0' drops it); Enter or losing the selection ends the edit with onEndEdit.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		public class SubmitEvent : UnityEvent<string> { }

		string m_Text = string.Empty;
		OnValidateInput m_OnValidateInput;
		SubmitEvent m_OnEndEdit = new SubmitEvent();
		bool m_AllowInput, m_SelectAll;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

		public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		void OnDisable() { deactivate(); }

		internal override bool handles(EventTriggerType type) {
			return type == EventTriggerType.PointerClick || type == EventTriggerType.BeginDrag
				|| type == EventTriggerType.Drag || type == EventTriggerType.EndDrag || base.handles(type);
		}

		internal override void pointerEvent(EventTriggerType type, PointerEventData data) {
			bool hadFocus = m_AllowInput;
			base.pointerEvent(type, data);
			// A press into a field that already has the focus puts the caret (at the end here) instead.
			if (type == EventTriggerType.PointerDown && hadFocus) m_SelectAll = false;
			if (type == EventTriggerType.PointerClick) activate();
		}

		internal void activate() {
			if (m_AllowInput || !isActiveAndEnabled || !isInteractable()) return;
			m_AllowInput = true;
			m_SelectAll = true;
		}

		internal void deactivate() {
			if (!m_AllowInput) return;
			m_AllowInput = false;
			m_SelectAll = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		void append(char c) {
			if (m_OnValidateInput != null) c = m_OnValidateInput(m_Text, m_Text.Length, c);
			if (c == '\0') return;
			if (m_SelectAll) {
				m_Text = string.Empty;
				m_SelectAll = false;
			}
			m_Text += c;
		}

		// ---- the host's side

		/// <summary>Host: the field that has the keyboard focus (in the current EventSystem's selection), or null.</summary>
		public static InputField focused {
			get {
				EventSystem es = EventSystem.current;
				if (es == null || es.selected == null) return null;
				foreach (InputField f in es.selected.GetComponents<InputField>()) {
					if (f.m_AllowInput && f.isActiveAndEnabled && f.isInteractable()) return f;
				}
				return null;
			}
		}

		/// <summary>Host: during the frame after the pointer actions queued before it, types the text into the focused field and presses Enter. Without a focused field the keys go nowhere.</summary>
		public static void Type(string text) {
			EventSystem.enqueue(delegate {
				InputField f = focused;
				if (f == null) return;
				foreach (char c in text) f.append(c);
				f.deactivate();
			});
		}
	}
}
