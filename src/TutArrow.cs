/*
 * Keeps a tutorial arrow placed over a target object, looked up by name on enable when byName is
 * set. A UI target's anchored position is copied and offset2D is added. Any other object is
 * projected by the main camera into viewport space and then scaled to the canvas size around its
 * centre.
 */
using UnityEngine;

public class TutArrow : TutorialDisplayObject {

	public GameObject followObject;				// which object should our arrow follow
	public string byName = string.Empty;
	public Vector2 offset2D = new Vector2();

	private RectTransform rt;					// rect of this arrow object
	private Canvas canvas;						// canvas of our arrow button
	private RectTransform followRT;				// rect of the object if it's a UI element

	protected override void Start() {
		base.Start();
	}

	private void OnEnable() {
		
		rt = GetComponent<RectTransform>();
		canvas = GetComponentInParent<Canvas>();

		if (byName.Length > 0) {
			followObject = GameObject.Find(byName);
		}

		if (followObject != null) {
			followRT = followObject.GetComponent<RectTransform>();
		}

	}

	protected void Update () {

		// Skips the frame while any reference is missing, such as a name lookup that found
		// nothing.
		if (followObject==null || Camera.main==null || rt==null || canvas==null) return;

		if (followRT != null) {
			rt.anchoredPosition = new Vector2(followRT.anchoredPosition.x + offset2D.x,followRT.anchoredPosition.y + offset2D.y);
		} else {

			RectTransform canvasRect = canvas.GetComponent<RectTransform>();

			Vector2 viewportPosition = Camera.main.WorldToViewportPoint(followObject.transform.position);
			// Viewport 0 to 1 becomes canvas units around the centre, for example x 0.75 on an
			// 800-wide canvas gives 600 − 400 = 200 before the offset.
			Vector2 p = new Vector2(
				((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f))+offset2D.x,
				((viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f))+offset2D.y);

			rt.anchoredPosition = p;
		}
	}


}
