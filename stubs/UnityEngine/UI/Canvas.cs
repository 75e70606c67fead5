// Stand-in for the Unity engine's Canvas and CanvasGroup. A disabled Canvas hides its tree from
// the pointer; a CanvasGroup can keep the pointer off its tree (blocksRaycasts) or make its
// Selectables non-interactable. Layout is computed when asked, so there is nothing to force.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		float m_ScaleFactor = 1;

		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1;
		bool m_Interactable = true;
		bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}
