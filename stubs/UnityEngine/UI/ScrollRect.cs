// Stand-in for the Unity engine's ScrollRect: the scripts only look it up and use its transform.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour { }
}
