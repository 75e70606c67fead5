// Stand-in for the Unity engine's event data: BaseEventData, PointerEventData (the pointer's
// screen position) and RaycastResult (an object under the pointer).
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		/// <summary>Pixels from the bottom left of the screen.</summary>
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}
