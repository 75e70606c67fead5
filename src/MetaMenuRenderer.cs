/*
 * Runs the pause menu. The escape hotkey and the menu buttons toggle Game.mode between InGame and
 * MetaMenu. The mode-change handler then freezes time and audio and shows the overlay, or restores
 * them when leaving the menu. Start subscribes only when the scene's SceneDefinition enables the
 * menu, and OnDestroy unsubscribes. Saving opens the savegame dialog, and a coroutine polls its
 * static status.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MetaMenuRenderer : MonoBehaviour {

	public GameObject inGameButton;
	public GameObject overlayRoot;
	public Button saveButton;
	private SceneDefinition sd;

	// Use this for initialization
	void Start () {
		Debug.Log ("MetaMenu.Start");
		if (inGameButton == null || overlayRoot == null) {
			Debug.LogError ("Assign MetaMenu properties in inspector!");
			return;
		}

		overlayRoot.SetActive (false);
		sd = FindObjectOfType<SceneDefinition> ();
		if (sd == null || !sd.metaMenu) {
			Debug.Log("MetaMenu disabled in this scene. SceneDef=" + sd); 
			inGameButton.SetActive(false);
			return;
		}

		Game.onModeChange += GameModeChange;
		InputManager.onEscape += onHotKey;
		saveButton.interactable = sd.canSave;
	}

	void GameModeChange() {
		if (inGameButton == null || overlayRoot == null) {
			Debug.LogError ("Assign MetaMenu properties in inspector!");
			return;
		}
		bool playerIsLive = 
			(Character.player==null) ? true : (Character.player.health > 0f);
		saveButton.interactable = sd.canSave && playerIsLive;
		inGameButton.SetActive (Game.mode == Game.Mode.InGame);
		if (Game.mode == Game.Mode.MetaMenu) {
			Time.timeScale = 0;
			AudioListener.pause = true;
			overlayRoot.SetActive (true);
		} else {
			// The pause is undone only if the overlay was showing, so switches between other modes
			// leave time scale and audio untouched.
			if (isVisible) {
				overlayRoot.SetActive (false);
				AudioListener.pause = false;
				Time.timeScale = 1;
				InputManager.pause();
			}
		}
	}

	void onHotKey() {
		if (Game.mode == Game.Mode.InGame) {
			Game.mode = Game.Mode.MetaMenu;
		} else {
			if (Game.mode == Game.Mode.MetaMenu) {
				Game.mode = Game.Mode.InGame;
			}
		}
	}


	public bool isVisible {
		get {
			return overlayRoot != null && overlayRoot.activeSelf;
		}
	}

	void OnDestroy() {
		Debug.Log ("MetaMenu.Destroy");
		Game.onModeChange -= GameModeChange;
		InputManager.onEscape -= onHotKey;
	}

	public void OnInGameButton() {
		onHotKey ();
	}

	public void OnBtnContinue() {
		onHotKey ();
	}

	public void OnBtnSave() {
		SavegameDialogRenderer sgdr = FindObjectOfType<SavegameDialogRenderer> ();
		sgdr.show (SavegameDialogRenderer.Mode.save);

		StartCoroutine (waitForSaveGameDialog ());
	}

	IEnumerator waitForSaveGameDialog() {
		while (SavegameDialogRenderer.status == SavegameDialogRenderer.Status.open)
			yield return new WaitForEndOfFrame();
		// The menu closes only after a confirmed save; a cancel leaves it open.
		if (SavegameDialogRenderer.status == SavegameDialogRenderer.Status.confirmed) {
			onHotKey();
		}
	}

	public void OnBtnExit() {
		// Toggles out of the menu first, so time scale and audio are restored before quitting.
		onHotKey ();
		Game.quit ();
	}
}
