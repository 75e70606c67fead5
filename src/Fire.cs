/*
 * Fire hotspot. Dropping the poker heats it into pokerHot, dropping pokerHot removes it, and
 * clicking picks pokerHot back up if the player ever had it.
 */
using UnityEngine;

public class Fire : FeaturedTouchablePointOfInterest {
	public override void onClick() {
		base.onClick();
		if(!constraintsSatisfied()) return;
		
		// Pick up the poker weapon again, too
		if(Inventory.Item.byKey("pokerHot").hadItEver) {
			Inventory.Item.byKey("pokerHot").pickup();
		}
	}
	
	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		if(!constraintsSatisfied()) return;
		
		if(invItemKey.Equals("poker")) {
			Inventory.Item.byKey("poker").drop();
			Inventory.Item.byKey("pokerHot").pickup();
		} else if(invItemKey.Equals("pokerHot")) {
			Inventory.Item.byKey("pokerHot").drop();
		}
	}
}
