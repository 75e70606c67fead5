/*
 * Routes the escape input to the attached button's click, but only while the object is active and
 * the button is interactable; during main-menu boot mode the button is kept non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButton : MonoBehaviour {

	public bool disableDuringBoot = true;

	private Button b;
	
	void Start() {
		b = GetComponent<Button>();
		InputManager.onEscape += OnBtnEscape;

	}

	void OnDestroy() {
		InputManager.onEscape -= OnBtnEscape;
	}

	void Update() {
		if (b!=null && disableDuringBoot) {
			b.interactable = !MainMenu.isBootMode;
		}
	}

	public void OnBtnEscape() {

		if (Time.time-lastEvent<1) return;

		if (gameObject.activeInHierarchy && b!=null && b.interactable) {
			b.onClick.Invoke();
			lastEvent = Time.time;
			Debug.Log("Escape key invokes "+gameObject.name+".onclick");
		}
	}

	/// <summary>
	/// Static, so the one-second throttle is shared by every back button and one escape press
	/// clicks at most one of them.
	/// </summary>
	static float lastEvent = 0;
}
