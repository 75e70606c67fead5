// Stand-in for the Unity engine's RectTransform: a UI element's rectangle, laid out on the screen
// by a plain rule from its parent's rectangle, its anchors, pivot, anchoredPosition and sizeDelta.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchoredPosition = Vector2.zero;
		Vector2 m_SizeDelta = new Vector2(100, 100);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		// A canvas at the top of a UI tree covers the screen, and the engine drives its values to say so.
		bool drivenByCanvas { get { return !(parent is RectTransform) && GetComponent<Canvas>() != null; } }

		public Vector2 anchorMin {
			get { return drivenByCanvas ? Vector2.zero : m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		public Vector2 anchorMax {
			get { return drivenByCanvas ? Vector2.zero : m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		public Vector2 anchoredPosition {
			get { return drivenByCanvas ? new Vector2(Screen.width / 2f, Screen.height / 2f) : m_AnchoredPosition; }
			set { m_AnchoredPosition = value; }
		}

		public Vector2 sizeDelta {
			get { return drivenByCanvas ? new Vector2(Screen.width, Screen.height) : m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot {
			get { return drivenByCanvas ? new Vector2(0.5f, 0.5f) : m_Pivot; }
			set { m_Pivot = value; }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			RectTransform p = parent as RectTransform;
			Rect pr = p != null ? p.screenRect : new Rect(0, 0, 0, 0);
			if (axis == Axis.Horizontal) m_SizeDelta.x = size - pr.width * (m_AnchorMax.x - m_AnchorMin.x);
			else m_SizeDelta.y = size - pr.height * (m_AnchorMax.y - m_AnchorMin.y);
		}

		/// <summary>
		/// Host and stand-ins: the rectangle on the screen in pixels from the bottom left. One whose
		/// parent is not a RectTransform fills the screen; otherwise the anchors cut an anchor
		/// rectangle out of the parent's, sizeDelta grows it, and the pivot point sits at the anchor
		/// point (the anchor rectangle's point at the pivot) moved by anchoredPosition.
		/// </summary>
		public Rect screenRect {
			get {
				RectTransform p = parent as RectTransform;
				if (p == null) return new Rect(0, 0, Screen.width, Screen.height);
				Rect pr = p.screenRect;
				float x0 = pr.x + pr.width * m_AnchorMin.x, x1 = pr.x + pr.width * m_AnchorMax.x;
				float y0 = pr.y + pr.height * m_AnchorMin.y, y1 = pr.y + pr.height * m_AnchorMax.y;
				float w = x1 - x0 + m_SizeDelta.x, h = y1 - y0 + m_SizeDelta.y;
				float px = x0 + (x1 - x0) * m_Pivot.x + m_AnchoredPosition.x;
				float py = y0 + (y1 - y0) * m_Pivot.y + m_AnchoredPosition.y;
				return new Rect(px - w * m_Pivot.x, py - h * m_Pivot.y, w, h);
			}
		}
	}
}
