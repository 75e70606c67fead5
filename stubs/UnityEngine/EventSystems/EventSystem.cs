// Stand-in for the Unity engine's EventSystem with its pointer input: the raycast against UI
// graphics, the selection, and the host's clicks and drags dispatched as the engine's input module
// does (enter/exit, down, up, click, begin drag, drag, drop, end drag), mirrored on the mouse.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		GameObject m_CurrentSelected;

		/// <summary>The first enabled EventSystem on an active object, or null.</summary>
		public static EventSystem current {
			get {
				foreach (Object o in Engine.findObjects(typeof(EventSystem))) {
					EventSystem es = (EventSystem)o;
					if (es.enabled) return es;
				}
				return null;
			}
		}

		internal GameObject selected { get { return m_CurrentSelected; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, null); }

		/// <summary>An InputField loses the keyboard focus when deselected and gets it when selected.</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {
			if (selected == m_CurrentSelected) return;
			GameObject old = m_CurrentSelected;
			m_CurrentSelected = selected;
			if (old) {
				foreach (InputField f in old.GetComponents<InputField>()) {
					if (f.isActiveAndEnabled) safely(f.deactivate);
				}
			}
			if (selected) {
				foreach (InputField f in selected.GetComponents<InputField>()) {
					if (f.isActiveAndEnabled) safely(f.activate);
				}
			}
		}

		/// <summary>
		/// Every enabled Graphic with raycastTarget on an active object whose screen rectangle holds
		/// the position, topmost first: later in a depth-first walk of the root objects in creation
		/// order is drawn on top. A disabled Canvas or a CanvasGroup that does not block raycasts
		/// keeps the pointer off its whole tree.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
			List<Graphic> hits = new List<Graphic>();
			foreach (GameObject go in Engine.allObjects()) {
				if (go.transform.parent == null) collectHits(go.transform, eventData.position, hits);
			}
			for (int i = hits.Count - 1; i >= 0; i--) {
				RaycastResult r = new RaycastResult();
				r.gameObject = hits[i].gameObject;
				raycastResults.Add(r);
			}
		}

		static void collectHits(Transform t, Vector2 position, List<Graphic> hits) {
			GameObject go = t.gameObject;
			if (go.destroyed || !go.activeSelf) return;
			foreach (Component c in go.components) {
				if (c.destroyed) continue;
				Canvas canvas = c as Canvas;
				if (canvas != null && !canvas.enabled) return;
				CanvasGroup group = c as CanvasGroup;
				if (group != null && group.enabled && !group.blocksRaycasts) return;
			}
			RectTransform rt = t as RectTransform;
			foreach (Component c in go.components) {
				Graphic g = c as Graphic;
				if (g == null || g.destroyed || !g.enabled || !g.raycastTarget || rt == null) continue;
				if (rt.screenRect.Contains(position)) hits.Add(g);
			}
			foreach (Transform child in t.children.ToArray()) collectHits(child, position, hits);
		}

		// ---- pointer dispatch

		static readonly Queue<Action> steps = new Queue<Action>();
		static GameObject pointerEnter, pointerPress, pointerDrag;
		static bool dragging, eligibleForClick;

		static EventSystem() {
			Engine.onInput += delegate {
				if (steps.Count == 0) return;
				Action step = steps.Dequeue();
				try { step(); }
				catch (Exception e) { Debug.LogException(e); }
			};
		}

		/// <summary>Queues one step of input; each frame's input phase runs the next one.</summary>
		internal static void enqueue(Action step) { steps.Enqueue(step); }

		/// <summary>
		/// Host: a left click at a screen position (pixels from the bottom left), over the next two
		/// frames: the mouse moves there (pointer enter/exit), then is pressed and released there
		/// (pointer down, up, click on the topmost UI element's handlers; GetMouseButtonUp(0) true).
		/// </summary>
		public static void Click(Vector2 screenPosition) {
			enqueue(delegate { pointAt(screenPosition); });
			enqueue(delegate {
				pointAt(screenPosition);
				press(screenPosition);
				release(screenPosition);
				Input.ClickMouse(0);
			});
		}

		/// <summary>
		/// Host: a left-button drag over the next four frames: the mouse moves to from; is pressed
		/// there (pointer down, begin drag, drag); moves to to (drag); is released there (pointer up,
		/// drop on the target, end drag; GetMouseButtonUp(0) true).
		/// </summary>
		public static void Drag(Vector2 from, Vector2 to) {
			enqueue(delegate { pointAt(from); });
			enqueue(delegate {
				pointAt(from);
				press(from);
				beginDrag(from);
			});
			enqueue(delegate {
				pointAt(to);
				if (dragging && pointerDrag != null) execute(pointerDrag, EventTriggerType.Drag, pointerData(to));
			});
			enqueue(delegate {
				pointAt(to);
				release(to);
				Input.ClickMouse(0);
			});
		}

		static PointerEventData pointerData(Vector2 position) {
			PointerEventData data = new PointerEventData(current);
			data.position = position;
			return data;
		}

		static GameObject hitAt(Vector2 position) {
			EventSystem es = current;
			if (es == null) return null;
			List<RaycastResult> results = new List<RaycastResult>();
			es.RaycastAll(pointerData(position), results);
			return results.Count > 0 ? results[0].gameObject : null;
		}

		static void pointAt(Vector2 position) {
			Input.MoveMouse(position);
			GameObject hit = hitAt(position);
			if (hit == pointerEnter) return;
			PointerEventData data = pointerData(position);
			Transform common = null;
			if (pointerEnter != null && hit != null) {
				for (Transform t = pointerEnter.transform; t != null && common == null; t = t.parent) {
					for (Transform u = hit.transform; u != null; u = u.parent) {
						if (u == t) {
							common = t;
							break;
						}
					}
				}
			}
			if (pointerEnter != null) {
				for (Transform t = pointerEnter.transform; t != null && t != common; t = t.parent) execute(t.gameObject, EventTriggerType.PointerExit, data);
			}
			pointerEnter = hit;
			if (hit != null) {
				for (Transform t = hit.transform; t != null && t != common; t = t.parent) execute(t.gameObject, EventTriggerType.PointerEnter, data);
			}
		}

		static void press(Vector2 position) {
			pointerPress = pointerDrag = null;
			dragging = false;
			eligibleForClick = true;
			EventSystem es = current;
			if (es == null) return;
			GameObject hit = hitAt(position);
			PointerEventData data = pointerData(position);
			// A press anywhere but on the selected object (or what holds it) clears the selection.
			if (handlerOf(hit, null) != es.m_CurrentSelected) es.SetSelectedGameObject(null, data);
			pointerPress = handlerOf(hit, EventTriggerType.PointerDown);
			if (pointerPress != null) execute(pointerPress, EventTriggerType.PointerDown, data);
			else pointerPress = handlerOf(hit, EventTriggerType.PointerClick);
			pointerDrag = handlerOf(hit, EventTriggerType.Drag);
		}

		static void beginDrag(Vector2 position) {
			if (pointerDrag == null) return;
			PointerEventData data = pointerData(position);
			execute(pointerDrag, EventTriggerType.BeginDrag, data);
			dragging = true;
			if (pointerPress != pointerDrag) {
				if (pointerPress != null) execute(pointerPress, EventTriggerType.PointerUp, data);
				eligibleForClick = false;
				pointerPress = null;
			}
			execute(pointerDrag, EventTriggerType.Drag, data);
		}

		static void release(Vector2 position) {
			GameObject hit = hitAt(position);
			PointerEventData data = pointerData(position);
			if (pointerPress != null) execute(pointerPress, EventTriggerType.PointerUp, data);
			if (pointerPress != null && pointerPress == handlerOf(hit, EventTriggerType.PointerClick) && eligibleForClick) {
				execute(pointerPress, EventTriggerType.PointerClick, data);
			}
			else if (dragging && pointerDrag != null) {
				GameObject target = handlerOf(hit, EventTriggerType.Drop);
				if (target != null) execute(target, EventTriggerType.Drop, data);
			}
			if (dragging && pointerDrag != null) execute(pointerDrag, EventTriggerType.EndDrag, data);
			pointerPress = pointerDrag = null;
			dragging = false;
		}

		/// <summary>The first object from go up its parents that takes the event (null type: the selection).</summary>
		static GameObject handlerOf(GameObject go, EventTriggerType? type) {
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) {
				foreach (Component c in t.gameObject.GetComponents<Component>()) {
					if (takes(c, type)) return t.gameObject;
				}
			}
			return null;
		}

		static bool takes(Component c, EventTriggerType? type) {
			Behaviour b = c as Behaviour;
			if (b == null || !b.isActiveAndEnabled) return false;
			if (c is EventTrigger) return true;
			Selectable s = c as Selectable;
			return s != null && (type == null || s.handles(type.Value));
		}

		/// <summary>Sends the event to each component of go that takes it; an exception is logged and the others still get it.</summary>
		static void execute(GameObject go, EventTriggerType type, PointerEventData data) {
			foreach (Component c in go.GetComponents<Component>()) {
				if (!takes(c, type)) continue;
				EventTrigger trigger = c as EventTrigger;
				Selectable s = c as Selectable;
				if (trigger != null) safely(delegate { trigger.execute(type, data); });
				else safely(delegate { s.pointerEvent(type, data); });
			}
		}

		static void safely(Action action) {
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
