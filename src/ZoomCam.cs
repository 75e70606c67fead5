/*
 * Temporarily switches to this object's camera in InGameZoom mode, remembering the previous main
 * camera and mode so Stop can restore them. A non-null saved camera marks the zoom as active, and
 * confirm or escape input ends it.
 */
using UnityEngine;

public class ZoomCam : MonoBehaviour {
	Camera oldCam;
	Game.Mode oldMode;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Play() {
		if ( ! hasStopped ) return;
		
		oldCam = Camera.main;
		oldMode = Game.mode;
		
		Game.mode = Game.Mode.InGameZoom;
		Utils.switchCam(gameObject, true);
		
		// allow leaving...
		InputManager.onConfirm += DoStop;
		InputManager.onEscape += DoStop;
	}
	
	private void DoStop() {
		Stop();
	}
	
	public bool hasStopped {
		get { return oldCam == null; }
	}
	
	public void Stop() {
		if ( hasStopped ) return;
		
		Utils.switchCam(oldCam.gameObject, true);
		Game.mode = oldMode;
		oldCam = null;
		
		InputManager.onConfirm -= DoStop;
		InputManager.onEscape -= DoStop;
	}

	public void OnDestroy() {
		InputManager.onConfirm -= DoStop;
		InputManager.onEscape -= DoStop;
	}
}
