using UnityEngine;

/// <summary>
/// The woodwife at the house in the drama, the counterpart of WoodwifeHouse: shown only while her
/// husband is coming home.
/// </summary>
public class WoodwifeHouseDrama : MonoBehaviour {
	public static WoodwifeHouseDrama instance;

	public void Start () {
		instance = this;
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
			Debug.LogWarning("WoodwifeHouseDrama.instance is null");
			return;
		}

		gameObject.SetActive(WoodmanHouse.comingHome);
	}
}
