using UnityEngine;

/**
 * Objects with this interface get triggered in onClick.
 */
public class Touchable : MonoBehaviour
{
	// case-insensitive lookup
	public string pointerName = string.Empty;
	
	// no touches while animation playing
	public bool ignoreWhileWalking = true;

	// some objects cannot be clicked or used to drop items onto
	public bool canClick = true;
	public bool canDrop = true;
	
	public virtual bool pointerEnabled {
		get { return true; }
	}
	
	public virtual void Awake() {
		// Subscribed in Awake and removed in OnDestroy, so subclasses that override these must
		// call base.
		SaveGame.onSaveGameEvent += onSaveGameEvent;
	}

	public virtual void OnDestroy() {
		SaveGame.onSaveGameEvent -= onSaveGameEvent;
	}
	
	protected virtual void onSaveGameEvent(SaveGame savegame, bool read) {}
	
	public virtual void onClick() {}
	
	public virtual void onDropItem(string invItemKey) {}
}
