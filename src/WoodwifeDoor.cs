/*
 * When constraints hold, clicking the door gives the player a line once the man is home, and
 * otherwise passes the click to WoodwifeHouse.onDoorClick.
 */
using UnityEngine;

public class WoodwifeDoor : FeaturedTouchablePointOfInterest {

	public override void onClick () {
        base.onClick();
		if(constraintsSatisfied()) {
			if(WoodmanHouse.comingHome) {
				SaveGame.current.add(new Mail("info", "", "wood.goldhouseDoor.p", -1, speaker: "Player"));
			} else {
				FindObjectOfType<WoodwifeHouse>().onDoorClick();
			}
		}
	}
}
