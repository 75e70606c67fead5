using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the wife asleep until fresh water is dropped on her, then plays the wake-up and first
/// dialogue.
/// </summary>
public class WoodwifeInHouse : FeaturedTouchablePointOfInterest {
	public Character wife;
	public Transform playerPositionOnAwake;
	
	private bool waitForPath = true;
	
	public override void Start() {
		wife.setState("sleep");
		StartCoroutine(lateStart());
	}
	
	/// <summary>
	/// Waits two frames so other objects are set up before the saved awake state is applied to the
	/// wife's controls.
	/// </summary>
	private IEnumerator lateStart() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		setCharacterControlEnabled(isAwoken);
	}
	
	public static bool isAwoken {
		get {
			DataList s = SaveGame.current.getStore("woowi");
			return s.getVal("awoke",false);
		}
		// Writing this also switches the free-roaming wife controller on or off. It finds that
		// controller each time, so one must be in the scene.
		set {
			DataList s = SaveGame.current.getStore("woowi");
			s.setVal("awoke",value);
			
			// enable/disable second woodwife controller
			WoodwifeInHouseFree freewife = FindObjectOfType<WoodwifeInHouseFree>();
			freewife.enabled = value;
		}
	}
	
	private void setCharacterControlEnabled(bool b) {
		wife.canMove = b;
		wife.GetComponent<CharacterController>().enabled = b;
		// The awake flag is saved here, so calling this at load restores the saved state and
		// waking her persists it.
		isAwoken = b;
		
		if(!isAwoken) wife.setState("sleep");
	}
	
	public override void onClick() {
		base.onClick();
		if(!constraintsSatisfied()) return;
		
		SaveGame.current.add(new Mail("woodhouse.wife.sleeping","Player"));
	}
	
	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		if(!constraintsSatisfied()) return;
		
		if(invItemKey.Equals("glassFreshwater")) {
			Inventory.Item.byKey("glassFreshwater").drop();
			Inventory.Item.byKey("glass").pickup();
			
			// The collider is turned off so the sequence cannot be started twice.
			GetComponent<BoxCollider>().enabled = false;
			StartCoroutine(wifeAwakeSequence());
		}
	}
	
	/// <summary>
	/// A line ID ending in "p" is spoken by the player and any other by the wife.
	/// </summary>
	private Mail say(string bodyLID) {
		return SaveGame.current.add(new Mail("info",string.Empty,bodyLID,speaker:(bodyLID.EndsWith("p") ? "Player" : wife.name)));
	}
	
	// Callback: Player path end
	private void pathDone() {
		waitForPath = false;
	}
	
	/// <summary>
	/// While cinematic, the player walks to the bed, faces the wife and waits until she is idle.
	/// Then control returns and the dialogue branches on whether enemies remain.
	/// </summary>
	private IEnumerator wifeAwakeSequence() {
		Game.mode = Game.Mode.Cinematic;
		
		// Player is supposed to go to wife's bed
		Character.player.goToPosition(playerPositionOnAwake.position,pathDone);
		
		// Wait until player is back
		while(waitForPath) {
			yield return new WaitForEndOfFrame();
		}
		
		// Player looks at wife to give player <-> wife impression
		Character.player.lookAt(wife.transform,1f);
		
		// Wife gets control
		setCharacterControlEnabled(true);
		wife.autoReturnToIdle = true;

		// Wait until wife in starting position/idle
		while(!wife.isIdle) {
			yield return new WaitForEndOfFrame();
		}

		// Yeah! Wife and player in starting position. Play free camera control.
		Game.mode = Game.Mode.InGame;
		
		// Sure, we need to wait for the opportunity the player understands.
		Mail waitfor = null;

		say("woodhouse.wife.dlg.1.0c");
		say("woodhouse.wife.dlg.1.1c");
		say("woodhouse.wife.dlg.1.2c");
		
		if(FindObjectOfType<Cocoon>().numEnemiesAlive > 0.0f) {
			say("woodhouse.wife.dlg.1.3A.1p");
			waitfor = say("woodhouse.wife.dlg.1.3A.2c");
		} else {
			say("woodhouse.wife.dlg.1.3B.1p");
			say("woodhouse.wife.dlg.1.3B.2c");
			waitfor = say("woodhouse.wife.dlg.1.3B.3p");
		}
			
		// The coroutine ends only when the player has read the last line of the chosen branch.
		while(!waitfor.read) {
			yield return new WaitForEndOfFrame();
		}
	}
}
