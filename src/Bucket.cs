/*
 * Hotspot that swaps the carried glass between empty and filled with fresh water when either one
 * is dropped on it, once its constraints are satisfied.
 */
using UnityEngine;


public class Bucket : FeaturedTouchablePointOfInterest {
	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		if(!constraintsSatisfied()) return;
		
		if(invItemKey.Equals("glass")) {
			Inventory.Item.byKey("glass").drop();
			Inventory.Item.byKey("glassFreshwater").pickup();
		} else if(invItemKey.Equals("glassFreshwater")) {
			Inventory.Item.byKey("glassFreshwater").drop();
			Inventory.Item.byKey("glass").pickup();	
		}
	}
}
