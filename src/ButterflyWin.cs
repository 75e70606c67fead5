/*
 * Butterfly hotspot. Dropping the fresh-water glass queues a player remark. Dropping the empty
 * glass queues another remark, moves the jar one butterfly further along and hides the butterfly.
 */
using UnityEngine;


public class ButterflyWin : FeaturedTouchablePointOfInterest {
	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		if(!constraintsSatisfied()) return;
		
		if(invItemKey.Equals("glassFreshwater")) {
			SaveGame.current.add(new Mail("woodhouse.butterwin.water","Player"));
		}
		
		if(invItemKey.Equals("glass")) {
			SaveGame.current.add(new Mail("woodhouse.butterwin.jar","Player"));
			ButterflyWin.addButterflyToJar();
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Steps through glass, glassB1 up to glassB5, swapping the first carried stage for the next
	/// one. If glassB5 or nothing is carried, nothing changes, and the else-if chain allows only
	/// one step per call.
	/// </summary>
	public static void addButterflyToJar() {
		if(Inventory.Item.byKey("glass").currentlyCarrying) {
			Inventory.Item.byKey("glass").drop();
			Inventory.Item.byKey("glassB1").pickup();
		} else if(Inventory.Item.byKey("glassB1").currentlyCarrying) {
			Inventory.Item.byKey("glassB1").drop();
			Inventory.Item.byKey("glassB2").pickup();
		} else if(Inventory.Item.byKey("glassB2").currentlyCarrying) {
			Inventory.Item.byKey("glassB2").drop();
			Inventory.Item.byKey("glassB3").pickup();
		} else if(Inventory.Item.byKey("glassB3").currentlyCarrying) {
			Inventory.Item.byKey("glassB3").drop();
			Inventory.Item.byKey("glassB4").pickup();
		} else if(Inventory.Item.byKey("glassB4").currentlyCarrying) {
			Inventory.Item.byKey("glassB4").drop();
			Inventory.Item.byKey("glassB5").pickup();
		}
	}
}
