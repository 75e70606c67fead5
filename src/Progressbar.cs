using UnityEngine;
using UnityEngine.UI;


public class Progressbar : MonoBehaviour {

	public RectTransform container;
	public RectTransform scaler;
	public Text label;
	public bool verbose;

	/// <summary>
	/// percent is a 0..1 fraction, clamped for the bar; the log shows the raw value times 100.
	/// </summary>
	public void setProgress(float percent, string currentStep = "") {
		float width = container.sizeDelta.x;
		scaler.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal,
			width * Mathf.Clamp(percent,0f,1f));
		if (label != null)
			label.text = currentStep;
		if (verbose) {
			Debug.Log( container.gameObject.name + ": " +
				(Mathf.RoundToInt(percent*100) + "% - " + currentStep)
			);
		}
	}

	public void setProgress(int current, int max, string currentStep = "") {
		// max of 0 gives an infinity, which clamps; current equal to max is a full bar, 0 of 0
		// included.
		setProgress (current == max ? 1f : (float)current / max, currentStep);
	}

	void Start () {
		if (container == null) {
			container = GetComponent<RectTransform> ();
		}
		if (scaler == null) {
			// GetComponentsInChildren lists this object's own RectTransform first, then the first
			// child's.
			RectTransform[] rects = GetComponentsInChildren<RectTransform> ();
			if (rects.Length > 1)
				scaler = rects [1];
		}
	}
}
