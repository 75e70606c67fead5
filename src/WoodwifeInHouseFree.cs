/*
 * Runs dialogue for the awake wife. It starts disabled, and WoodwifeInHouse.isAwoken switches it
 * on. Each click chooses lines based on whether enemies are still alive, readyToLeave, and whether
 * the cocoon was inspected.
 */
using UnityEngine;

public class WoodwifeInHouseFree : FeaturedTouchablePointOfInterest {
	public override void Start() {
		base.Start();
		enabled = false;
	}

	private Mail say(string bodyLID) {
		return SaveGame.current.add(new Mail("info",string.Empty,bodyLID,speaker:(bodyLID.EndsWith("p") ? "Player" : GetComponent<Character>().name)));
	}
	
	public override void onClick() {
		base.onClick();
		if(!constraintsSatisfied()) return;
		
		Cocoon cocoon = FindObjectOfType<Cocoon>();
		
		if(cocoon.numEnemiesAlive > 0.0f) {
			// Odd click counts give the first line and even counts the second, so repeated clicks
			// alternate between them.
			if(clicked % 2 != 0) { // First click,...
				say("woodhouse.wife.dlg.2.1Ac");
			} else {
				say("woodhouse.wife.dlg.2.1Bc");
			}
		} else {
			if(readyToLeave) {
				say("woodhouse.wife.dlg.4.1p");
				say("woodhouse.wife.dlg.4.2c");
			} else {
				say("woodhouse.wife.dlg.3.1c");
				if(!cocoon.wasInspected) {
					say("woodhouse.wife.dlg.3.2A.1p");
				} else {
					say("woodhouse.wife.dlg.3.2B.1p");
					say("woodhouse.wife.dlg.3.2B.2c");
					say("woodhouse.wife.dlg.3.2B.3p");
					say("woodhouse.wife.dlg.3.2B.4c");
					say("woodhouse.wife.dlg.3.2B.5c");
				}
			}
		}
	}
	
	/// <summary>
	/// True once the last line of the inspected-cocoon branch has been queued; WoodhouseDoor reads
	/// this to allow leaving.
	/// </summary>
	public static bool readyToLeave {
		get {
			return SaveGame.current.findMailByBID("woodhouse.wife.dlg.3.2B.5c") != null;
		}
	}
}
