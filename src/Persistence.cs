/*
 * Saves and restores selected state of one Unity object whenever the save game raises its event:
 * the activity, position and rotation of a GameObject, the enabled flag of a behaviour, renderer
 * or collider, and a NodeLink's deleteConnection flag. SerializationFields picks which values take
 * part, and each object's values go to its own DataList from SaveGame.getStore.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using Pathfinding;


public class Persistence : MonoBehaviour {

	// ------------------------------------------------------------------
	public UnityEngine.Object reference;
	public SerializationFields serialize = new SerializationFields();
	
	void Start() {
	}
	
	void Awake() {
		if (reference == null) {
			// Without an assigned reference, this component's own GameObject is handled;
			// subscribing here and unsubscribing in OnDestroy keeps destroyed objects out of save
			// events.
			reference = this.gameObject;
		}
		SaveGame.onSaveGameEvent += onSaveGame;
	}
	
	protected void OnDestroy() {
		SaveGame.onSaveGameEvent -= onSaveGame;
	}
	
	protected void onSaveGame(SaveGame savegame, bool read) {
		if (reference == null) {
			Debug.LogError(this.GetType().Name + ": Error: reference object missing.");
			return;
		}
		// A NodeLink is reached only inside the MonoBehaviour branch, so it gets its enabled flag
		// handled as well as its deletion flag.
		if (reference is GameObject) {
			saveLoadGameObject(savegame, read);
		} else if (reference is MonoBehaviour) {
			saveLoadMonoBehaviour(savegame, read);
			if (reference is NodeLink) {
				saveLoadNodeLink(savegame, read);
			}
		} else if (reference is Renderer) {
			saveLoadRenderer(savegame, read);
		} else if (reference is Collider) {
			saveLoadCollider(savegame, read);
		} else {
			Debug.LogError(this.GetType().Name + ": No handler implemented for reference object of type "+ reference.GetType().Name);
		}
	}

	protected void saveLoadGameObject(SaveGame savegame, bool read) {
		GameObject xGameObject = reference as GameObject;
		// The player object is neither saved nor restored while Character.nextEntryPoint is
		// non-empty.
		if (Character.player != null && xGameObject == Character.player.gameObject && Character.nextEntryPoint.Length > 0) {
			return;
		}
		
		DataList store  = savegame.getStore(xGameObject);
		if (read) {
			// On read, each value defaults to the current one, so keys missing from the store
			// leave the object unchanged; "pos" and "rot" use the per-component entries that
			// DataList.setVal writes.
			if (serialize.Enabled) xGameObject.SetActive                (store.getVal("enbl",   xGameObject.activeSelf));
			if (serialize.Position) xGameObject.transform.position      = store.getVal("pos",    xGameObject.transform.position);
			if (serialize.Rotation) xGameObject.transform.rotation      = store.getVal("rot",    xGameObject.transform.rotation);	
		} else {
			if (serialize.Enabled) store.setVal("enbl",     xGameObject.activeSelf);
			if (serialize.Position) store.setVal("pos",     xGameObject.transform.position);
			if (serialize.Rotation) store.setVal("rot",     xGameObject.transform.rotation);
		}
	}
		
	protected void saveLoadMonoBehaviour(SaveGame savegame, bool read) {
		MonoBehaviour xMonoBehaviour = reference as MonoBehaviour;
		DataList store  = savegame.getStore(xMonoBehaviour);
		if (read) {
			if (serialize.Enabled) xMonoBehaviour.enabled    = store.getVal("enbl",   xMonoBehaviour.enabled);
		} else {
			if (serialize.Enabled) store.setVal("enbl",         xMonoBehaviour.enabled);
		}
	}
	protected void saveLoadRenderer(SaveGame savegame, bool read) {
		Renderer xRenderer = reference as Renderer;
		DataList store  = savegame.getStore(xRenderer);
		if (read) {
			if (serialize.Enabled) xRenderer.enabled    = store.getVal("enbl",   xRenderer.enabled);
		} else {
			if (serialize.Enabled) store.setVal("enbl",         xRenderer.enabled);
		}
	}
	
	protected void saveLoadNodeLink(SaveGame savegame, bool read) {
		NodeLink nodeLink = reference as NodeLink;
		DataList store  = savegame.getStore(nodeLink);
		if (read) {
			if (serialize.NodeLinkDeletions) nodeLink.deleteConnection = store.getVal("delCon", nodeLink.deleteConnection);
			// The pathfinding graph is rescanned and the player's travel stopped on every read,
			// even when NodeLinkDeletions is off.
			FindObjectOfType<AstarPath>().Scan();

			if (Character.player != null) {
				Character.player.stopTraveling();
			}
		} else {
			if (serialize.NodeLinkDeletions) store.setVal("delCon", nodeLink.deleteConnection);
		}
	}
	
	protected void saveLoadCollider(SaveGame savegame, bool read) {
		Collider collider = reference as Collider;
		DataList store  = savegame.getStore(collider);
		if (read) {
			if (serialize.Enabled) collider.enabled    = store.getVal("enbl",   collider.enabled);
		} else {
			if (serialize.Enabled) store.setVal("enbl",         collider.enabled);
		}
	}

}

// -----------------------------------------------------------------------------------

[Serializable]
public class SerializationFields {
	/// <summary>
	/// A new instance has all flags false, and while all are false the handlers above neither store
	/// nor restore anything.
	/// </summary>
	public bool Enabled;
	public bool Position;
	public bool Rotation;
	public bool NodeLinkDeletions;
}
