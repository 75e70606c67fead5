using UnityEngine;
using System.Collections;
using System;

// like controller
public class SceneDefinition : MonoBehaviour
{
	public bool statusBar;
	public int belongsToEpisode;
	public bool metaMenu = true;
	public bool canSave = true;
	public bool inventory = true;
	public bool fadeIn = true;
	public bool fadeOut = true;
	public bool screenshots = true;

	IEnumerator Start() {
		
		// create some input support
		gameObject.AddComponent<MouseInput>();
		gameObject.AddComponent<KeyboardInput>();
		// The GUI must finish loading before save-load notifications fire, so GUI listeners
		// receive them.
		StartCoroutine( Game.importGUI(this) );
		while ( Game.waitForGUI ) {
			yield return new WaitForFixedUpdate();
		}

		SaveGame.fireSaveGameLoadNotification();
		if (fadeIn) {
			ScreenFader.fadeToTransparent(null, 1);
		}
		else {
			ScreenFader.fadeToTransparent(null, 0);
		}
		
		while ( ScreenFader.isFading ) {
			yield return new WaitForFixedUpdate();
		}
		
		// Cleared only after the fade-in ends; CameraTrigger and others treat the scene as loading
		// until then.
		SaveGame.isLoading = false;
		
		// Wait until all game elements were initialized / have individual init css (coroutines)
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// Scan Path (if not done in wait for resources phase, e.g. maybe lazy loading)
		// done after wait for end of frame as SaveGame load modifies the NavObstacles, e.g. remove the doors.
		if (AstarPath.active != null) {
			AstarPath.active.Scan();
		}
		
		// this is the first peek of a max peek; later loaded peeks will be validated when loading, but new games do not validate
		// thus set to maximum here if no peek had been loaded before
		SaveGame.current.__peek_e = Math.Max( SaveGame.current.__peek_e, belongsToEpisode );
	}

	void Update() {
		// force landscape mode when ingame
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
	
	void OnDestroy() {
		Debug.Log("SceneDefinition.Destroy(ed)");
	}
	void OnApplicationQuit() {
		Debug.Log("SceneDefinition.ApplicationQuit");
	}
}
