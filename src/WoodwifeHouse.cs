/*
 * A Unity point of interest for a sweeping character: on start it puts the Character into the
 * "broom" state, turns off Update and movement, and begins a small repeating yaw sway. Clicks,
 * item drops and door clicks each start a dialog coroutine that stops the sway and broom effects,
 * queues dialog messages, waits until the last one is read, then restores the broom state and
 * restarts the sway. After a save game is read, the object's visibility follows
 * WoodmanHouse.comingHome.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A point of interest
/// </summary>
public class WoodwifeHouse : FeaturedTouchablePointOfInterest {
	public static WoodwifeHouse instance;
	public ParticleSystem broomDust;
	public GameObject broom;

	public override void Start() {
		instance = this;
		base.Start();
		Debug.LogWarning("starting woodwife " + GetComponent<Character>());
		GetComponent<Character>().state = "broom";
		if( broomDust == null ) {
			Debug.LogError("Woodwife BroomDust not assigned");
		}
		if( broom == null ) {
			Debug.LogError("Woodwife Broom not assigned");
		}
		enabled = false; // disable Update()
		GetComponent<Character>().canMove = false;
		StartCoroutine(newRandomRotation());
	}

	public override void OnDestroy() {
		base.OnDestroy();
		instance = null;
	}

	protected override void onSaveGameEvent(SaveGame savegame, bool read) {
		base.onSaveGameEvent(savegame, read);
		if( read ) {
			syncState();
		}
	}

	public void syncState() {
		if( instance == null ) {
			Debug.LogWarning("Woodwife.instance is null");
			return;
		}
		// The object is hidden while WoodmanHouse.comingHome is true and shown otherwise.
		gameObject.SetActive(!WoodmanHouse.comingHome);
	}

	/// <summary>
	/// In the broom state it waits 0.4s, then turns by a random yaw in [-0.2, 0.2] over 1s and
	/// names this method as the iTween oncomplete callback. Outside that state it checks again
	/// every 0.4s until broom resumes.
	/// </summary>
	private System.Collections.IEnumerator newRandomRotation() {
		if( GetComponent<Character>().isState("broom") ) {
			yield return new WaitForSeconds(0.4f);
			// A dialog begun during the wait stops the sway and starts it again when it ends.
			if( !GetComponent<Character>().isState("broom") ) yield break;
			iTween.RotateBy(gameObject, iTween.Hash(
				"amount", new Vector3(0, UnityEngine.Random.Range(-0.2f, 0.2f), 0),
				"time", 1.0f,
				"oncomplete", "newRandomRotation",
				"oncompletetarget", gameObject
			));
		} else {
			yield return new WaitForSeconds(0.4f);
			StartCoroutine(newRandomRotation());
		}
	}

	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		if( !constraintsSatisfied() ) return;
		StartCoroutine( runDialog(99, invItemKey) );
	}

	public override void onClick() {
		base.onClick();
		if( !constraintsSatisfied() ) return;
		StartCoroutine( runDialog(0) );
	}

	public void onDoorClick() {
		StartCoroutine( runDialog(1) );
	}

	public static bool talkedAboutMan {
		get { return SaveGame.current.getStore("woowi").getVal("aboutMan", false); }
		set { SaveGame.current.getStore("woowi").setVal("aboutMan", value); }
	}
	/// <summary>
	/// The speaker comes from the key's last letter: "woodwife.dlg.1.2p" gives Player, and
	/// "woodwife.dlg.1.3c" gives Woodwife. The added Mail is returned so the caller can wait for it
	/// to be read.
	/// </summary>
	private Mail say(string bodyLID) {
		return SaveGame.current.add(new Mail("info", "", bodyLID, -1, null, "",
			bodyLID.EndsWith("p") ? "Player" : "Woodwife"
		));
	}

	private System.Collections.IEnumerator runDialog(int specialCase=0, string dropitem="") {
		iTween.Stop(gameObject); // stop rotating so head can go straight
		Character woodwife = GetComponent<Character>();
		woodwife.state = woodwife.idleState;
		woodwife.lookAt(Character.player.transform, 1f);
		broomDust.Stop();
		broom.SetActive(false);
		Mail waitfor;
		// specialCase 1 is the door and 99 is a dropped item. Any other value picks a click
		// dialog.
		if( specialCase == 1 ) {
			waitfor = say("wood.goldhouseDoor.c");
		} else if( specialCase == 99 ) { // onDropItem
			string key = "woodwife.drop." + dropitem;
			// Uses the item-specific line if the language table has that key, otherwise the
			// generic drop line.
			if( Lang.has(key) )
				waitfor = say(key);
			else
				waitfor = say("woodwife.drop.*");
		} else if( !talkedAboutMan ) { // long dialog, very first inspection
			say("woodwife.dlg.1.0c");
			say("woodwife.dlg.1.2p");
			say("woodwife.dlg.1.3c");
			say("woodwife.dlg.1.4p");
			say("woodwife.dlg.1.5c");
			say("woodwife.dlg.1.6p");
			say("woodwife.dlg.1.7c");
			say("woodwife.dlg.1.8c");
			say("woodwife.dlg.1.9c");
			say("woodwife.dlg.1.10p");
			say("woodwife.dlg.1.11c");
			say("woodwife.dlg.1.12c");
			say("woodwife.dlg.1.13p");
			say("woodwife.dlg.1.14c");
			say("woodwife.dlg.1.15c");
			say("woodwife.dlg.1.15p");
			waitfor = say("woodwife.dlg.1.16c");
			// Set after the whole sequence is queued, so the long dialog plays only on the first
			// inspection.
			talkedAboutMan = true;
			new Feedback(1104, "", null).submit();
		} else if( WoodmanCreek.talkedAboutWife ) { // post woodman talk
			say("woodwife.dlg.4.0p");
			waitfor = say("woodwife.dlg.4.1c");
		} else if( clicked % 2 == 0 ) {
			say("woodwife.dlg.2.0p");
			waitfor = say("woodwife.dlg.2.1c");
		} else {
			say("woodwife.dlg.3.0p");
			waitfor = say("woodwife.dlg.3.1c");
		}
		// Only the final queued message is awaited. It is polled once per frame.
		while( !waitfor.read ) { yield return new WaitForEndOfFrame(); }
		woodwife.state = "broom";
		broom.SetActive(true);
		broomDust.Play();
		StartCoroutine(newRandomRotation());
	}
}
