using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchablePointOfInterest : Touchable
{
	// if set, start cutscene after clicking.
	public Cutscene playScene;
	
	// if greater or equal one this object cannot be clicked anymore
	public int clicked = 0;
	
	// if greater zero, character has to be within this range. 0 means invalid, i.e. no check.
	public float playerDistance = 2.5f;
	
	// global unique id used for persistency. if empty, auto generated on construction. probably should not be edited in inspector.
	public string guid = string.Empty;
	
	// inventory item with this key is picked up on click.
	public string getItemKey = string.Empty;
	
	// Gameobject components, e.g. other touchable pois, to enable on click.
	public List<MonoBehaviour> followUps = new List<MonoBehaviour>();

	public List<Mail> addMails;

	[Serializable]
	public class DropMailDefinition {
		public List<string> itemIDs = new List<string>();
		public List<Mail> addMails = new List<Mail>();
		
		/// <summary>
		/// Returns true after the first matching ID, so each matching definition adds its mails
		/// only once per drop.
		/// </summary>
		public bool onDropItem(string key) {
			if ( addMails == null || addMails.Count == 0 || itemIDs == null || itemIDs.Count == 0) return false;
			
			foreach ( string s in itemIDs ) {
				if (s.Equals(key)) {
					foreach ( Mail m in addMails ) {
						// Mails are cloned before adding, so the saved copy never shares state
						// with the inspector template.
						SaveGame.current.add( ObjectCopier.Clone( m ) );
					}

					return true;
				}
			}
			
			return false;
		}
	}
	
	public List<DropMailDefinition> dropMails = new List<DropMailDefinition>();
	
	public AudioClip audioFX;
	
	// disable object after click?
	public bool autoDisable = false;

	public TouchablePointOfInterest()
	{
		pointerName = "look";
		
		// Runs at construction before serialization, so a serialized guid overwrites the generated
		// one.
		if (guid.Length == 0) assignNewGUID();
	}
	
	public void assignNewGUID() {
		guid = Pathfinding.Util.Guid.NewGuid().ToString();
	}

	public virtual void Start() {}

	/// <summary>
	/// POI is only available if it was not clicked before
	/// </summary>
	public override bool pointerEnabled {
		get {
			if ( clicked >= 1 ) return false;
			
			return true;
		}
	}
	
	protected override void onSaveGameEvent (SaveGame savegame, bool read)
	{
		base.onSaveGameEvent(savegame, read);
		
		// Uses the guid as the save key; two objects sharing a guid would overwrite each other's
		// state.
		DataList s = SaveGame.current.getStore(guid);

		if (read) {
			clicked = s.getVal("clck", clicked);
			enabled = s.getVal("enbl", enabled);
		} else {
			s.setVal("clck", clicked);
			s.setVal("enbl", enabled);
		}
	}

	public virtual bool constraintsSatisfied()
	{
		// A playerDistance of zero or less turns the range check off completely.
		if ( playerDistance > 0 ) {
			if ( Character.player == null ) {
				Debug.LogWarning("TPOI: Constraints unsatisfied: Player not found.");
				return false;
			}

			if ( Vector3.Distance(Character.player.transform.position, transform.position) > playerDistance ) {
				Debug.LogWarning("TPOI[" + guid + "]: Constraints unsatisfied: Character too far from TPOI: " + Vector3.Distance(Character.player.transform.position, transform.position));
				return false;
			}

			return true;
		}
		
		return true;
	}

	/**
	 * why 'not click anymore' as it is clicked in this premises? because the fade out is delayed after click
	 * and the scene components believes they are not clicked yet, so we can still click them while they fade out...
	 */
	public override void onClick ()
	{
		base.onClick();
		
		if ( !constraintsSatisfied() ) return;
		
		if ( Character.player != null ) {
			Character.player.lookAt(gameObject.transform, 1);
		}

		if ( playScene != null ) {
			playScene.play();
		}
		
		if ( addMails != null ) {
			foreach (Mail m in addMails) {
				SaveGame.current.add( ObjectCopier.Clone(m) );
			}
		}
		
		if ( getItemKey.Length > 0 ) {
			Inventory.Item.byKey(getItemKey).pickup();
		}
		
		if ( audioFX != null ) {
			Utils.PlaySound(audioFX, transform);
		}

		// Raising clicked to 1 disables the pointer through pointerEnabled, even while a fade-out
		// is still running after the click.
		clicked++;
		
		if ( autoDisable ) {
			enabled = false;
		}

		if ( followUps.Count > 0 ) {
			foreach ( MonoBehaviour mb in followUps ) {
				// Only enables the follow-ups; nothing here ever disables them again.
				mb.enabled = true;
			}
		}
	}
	
	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		
		if ( constraintsSatisfied() && dropMails != null ) {
			foreach ( DropMailDefinition dmd in dropMails ) dmd.onDropItem(invItemKey);
		}
	}

}
