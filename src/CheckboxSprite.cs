/*
 * Shows a checked or unchecked state by swapping an Image's sprite, and reads the state back by
 * comparing the current sprite with spriteOn.
 */
using UnityEngine;
using UnityEngine.UI;


public class CheckboxSprite : MonoBehaviour {

	public Sprite spriteOn;
	public Sprite spriteOff;

	public Image image;

	void Start() {
		if (image == null) {
			image = GetComponent<Image>();
		}
	}

	public bool isChecked {
		get {
			if (image==null) return false;
			if (image.sprite == spriteOn) return true;
			return false;
		}
		set {
			if (image==null) return;
			if (value) image.sprite = spriteOn; else image.sprite = spriteOff;
		}
	}




}
