// Stand-in for the Unity engine's immediate-mode GUI and Gizmos: GUI, GUISkin, GUIStyle,
// GUIStyleState, TextAnchor, Gizmos. No renderer runs here, so drawing calls show nothing.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperRight = 2
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		GUIStyleState _normal = new GUIStyleState();

		internal GUIStyle() { }

		public GUIStyle(GUIStyle other) {
			_normal.textColor = other._normal.textColor;
			alignment = other.alignment;
		}

		public GUIStyleState normal { get { return _normal; } }
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin : Object
	{
		GUIStyle _label = new GUIStyle();

		internal GUISkin() {
			_label.normal.textColor = Color.black;
		}

		public GUIStyle label { get { return _label; } }
	}

	public static class GUI
	{
		static GUISkin _skin;
		static Color _color = Color.white;

		/// <summary>The tint of what is drawn; kept so scripts can read back what they set.</summary>
		public static Color color { get { return _color; } set { _color = value; } }

		public static GUISkin skin {
			get {
				if (!_skin) _skin = new GUISkin();
				return _skin;
			}
		}

		public static void Label(Rect position, string text, GUIStyle style) { }

		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
