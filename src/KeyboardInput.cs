using UnityEngine;
using UnityEngine.EventSystems;

public class KeyboardInput : InputManager {
	
	public KeyboardInput() {
		Debug.Log("KeyboardInput created");
	}
	
	// Update is called once per frame
	void Update () {
		if (paused) return;
		
		// Space confirms only outside InGame mode; in InGame mode MouseInput handles Space.
		if (Game.mode != Game.Mode.InGame && Input.GetKeyUp(KeyCode.Space)){
			callOnConfirm();
		}
		if (Input.GetKeyUp(KeyCode.Escape)){
			callOnEscape();
		}
		if (Input.GetKeyUp(KeyCode.F12)){
			callOnScreenshot();
		}
		if (Input.GetKeyUp(KeyCode.RightArrow)){
			callOnNext();
		}
		if (Input.GetKeyUp(KeyCode.LeftArrow)){
			callOnPrevious();
		}
	}
}
