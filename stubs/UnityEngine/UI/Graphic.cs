// Stand-in for the Unity engine's UI graphics: Graphic, Text (with Font), Image, RawImage. Nothing
// is drawn; they keep what they show, and an enabled Graphic with raycastTarget is what the
// EventSystem's raycast hits.
namespace UnityEngine
{
	public class Font : Object { }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		Color m_Color = Color.white;
		bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
	}

	public class Text : Graphic
	{
		string m_Text = string.Empty;
		Font m_Font;
		int m_FontSize = 14;
		TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

		public Font font { get { return m_Font; } set { m_Font = value; } }

		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}

	public class Image : Graphic
	{
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class RawImage : Graphic
	{
		Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}
}
