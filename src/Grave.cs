/*
 * Quits the game on click or on the escape input; it listens to escape only while enabled.
 */
using UnityEngine;

public class Grave : MonoBehaviour {

	void OnEnable() {
		InputManager.onEscape += OnClick;
	}

	void OnDisable() {
		InputManager.onEscape -= OnClick;
	}

	public void OnClick() {
		Game.quit();
	}

}
