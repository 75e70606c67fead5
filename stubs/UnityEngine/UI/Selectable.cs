// Stand-in for the Unity engine's Selectable, ColorBlock and Button: interactable unless switched
// off here or by a CanvasGroup up the parents; a pointer press selects it in the EventSystem; a
// Button's click invokes onClick only while it is active, enabled and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		Color m_NormalColor;

		internal ColorBlock(Color normal) { m_NormalColor = normal; }

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
	}

	public class Selectable : MonoBehaviour
	{
		bool m_Interactable = true;
		ColorBlock m_Colors = new ColorBlock(Color.white);

		public bool interactable {
			get { return m_Interactable; }
			set {
				if (m_Interactable == value) return;
				m_Interactable = value;
				EventSystem es = EventSystem.current;
				if (!value && es != null && es.selected == gameObject) es.SetSelectedGameObject(null);
			}
		}

		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

		/// <summary>Interactable itself and not switched off by an enabled CanvasGroup up the parents.</summary>
		internal bool isInteractable() {
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
			}
			return true;
		}

		/// <summary>The pointer events this component takes, which stops their search up the parents.</summary>
		internal virtual bool handles(EventTriggerType type) {
			return type == EventTriggerType.PointerEnter || type == EventTriggerType.PointerExit
				|| type == EventTriggerType.PointerDown || type == EventTriggerType.PointerUp;
		}

		internal virtual void pointerEvent(EventTriggerType type, PointerEventData data) {
			EventSystem es = EventSystem.current;
			if (type == EventTriggerType.PointerDown && isInteractable() && es != null) es.SetSelectedGameObject(gameObject, data);
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		internal override bool handles(EventTriggerType type) {
			return type == EventTriggerType.PointerClick || base.handles(type);
		}

		internal override void pointerEvent(EventTriggerType type, PointerEventData data) {
			base.pointerEvent(type, data);
			if (type == EventTriggerType.PointerClick && isActiveAndEnabled && isInteractable()) m_OnClick.Invoke();
		}
	}
}
