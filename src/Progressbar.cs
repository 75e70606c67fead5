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
		// max of 0 gives infinity or NaN; infinity clamps to a full bar.
		setProgress (((float)current) / ((float)max), currentStep);
	}

	void Start () {
		if (container == null) {
			container = GetComponent<RectTransform> ();
		}
		if (scaler == null) {
			// GetComponentInChildren also finds this object's own RectTransform first.
			scaler = GetComponentInChildren<RectTransform> ();
		}
	}
}
