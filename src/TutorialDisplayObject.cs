using System.Collections.Generic;
using UnityEngine;

public class TutorialDisplayObject : MonoBehaviour {

	public enum State {
		Created,	// new
		Visible,	// can be displayed
		Hidden		// hide, user doesnt want to see it
	}

	/// <summary>
	/// Only state is saved; isRendering is recomputed from the game mode.
	/// </summary>
	private State _state = State.Created;									// current state of the tutorial display
	public bool hideOnStart = true;											// runtime hide on Start()
	public List<Game.Mode> showInModes = new List<Game.Mode>(new Game.Mode[] {Game.Mode.InGame});  // is only visible in these modes

	protected bool _isRendering = true;										// actual relevance

	protected virtual void Start() {
		Game.onModeChange += OnGameModeChange;
		SaveGame.onSaveGameEvent += onSaveGame;

		// Hides once at startup, and clearing the flag keeps a later Start from hiding it again.
		if (hideOnStart) {
			gameObject.SetActive(false);
			hideOnStart = false;
		}
	}

	protected virtual void OnDestroy() {
		Game.onModeChange -= OnGameModeChange;
		SaveGame.onSaveGameEvent -= onSaveGame;
	}

	protected virtual void OnGameModeChange() {
		bool rs = false;
		// Any matching mode makes it render; an empty list means it never renders after a mode
		// change.
		foreach (Game.Mode m in showInModes) {
			if (Game.mode == m) {
				rs = true;
			}
		}
		isRendering = rs;
	}

	public State state {
		get { return _state; }
		set {
			 // Setting the same value skips SetActive, so repeated calls are cheap.
			 if (_state==value) return;
			_state = value;
			updateActivityState();
		}
	}

	public bool isRendering {
		get { return _isRendering; }
		set {
			if (value==_isRendering) return;
			_isRendering = value;
			updateActivityState();
		}
	}

	private void updateActivityState() {
		// Active only when both the player-facing state and the mode allow it.
		if (_state == State.Visible && _isRendering) {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}

	protected virtual void onSaveGame(SaveGame savegame, bool read) {
		DataList store = savegame.getStore(this, string.Empty);
		if (read) {
			try {
				// Unknown or corrupt stored values are ignored and the current state is kept. The
				// display follows the read state even when it equals the current one.
				state = (State)System.Enum.Parse(typeof(State), store.getValAsString("state", State.Created.ToString()));
				updateActivityState();
			} catch {}
		} else {
			store.setVal("state", _state.ToString());
		}
	}

	public void show() {
		if (TheGameSettings.inst.showTutorial) {
			isRendering = true;
			state = State.Visible;
		} else {
			hide();
		}
	}

	public void hide() {
		state = State.Hidden;
	}
	

}
