/*
 * Keeps the man's house object in step with the saved comingHome flag, which is stored as "gone"
 * in the "wooma" store and defaults to false. Loading a save or setting the flag makes the object
 * active only when the flag is true. The setter also resyncs whichever creek, wife house and drama
 * singletons exist.
 */
using UnityEngine;

public class WoodmanHouse : MonoBehaviour {
	public static WoodmanHouse instance;

	// Use this for initialization
	public void Start () {
		Debug.LogWarning("starting woodman house "+GetComponent<Character>());
		instance = this;
		// The handler is removed only in OnDestroy, so a deactivated house stays subscribed and a
		// later load with the flag set reactivates it.
		SaveGame.onSaveGameEvent += OnSaveGame;
	}

	public void OnDestroy() {
		instance = null;
		SaveGame.onSaveGameEvent -= OnSaveGame;
	}

	public void OnSaveGame(SaveGame savegame, bool read) {
		if(read) {
			syncState();
		}
	}

	public void syncState() {
		if(instance == null) {
			Debug.LogWarning("WoodmanHouse.instance is null");
			return;
		}

		// The house is active only while comingHome is true.
		gameObject.SetActive(comingHome);
	}

	public static bool comingHome {
		get { return SaveGame.current.getStore("wooma").getVal("gone", false); }
		set {
			SaveGame.current.getStore("wooma").setVal("gone", value);
			if(instance != null) {
				instance.syncState();
			}
			if(WoodmanCreek.instance != null) {
				WoodmanCreek.instance.syncState();
			}
			if(WoodwifeHouse.instance != null) {
				WoodwifeHouse.instance.syncState();
			}
			if(WoodwifeHouseDrama.instance != null) {
				WoodwifeHouseDrama.instance.syncState();
			}
		}
	}
}
