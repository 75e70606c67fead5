/*
 * Lets a glass of fresh water be dropped on this character when constraints allow: it is swapped
 * for an empty glass and heals by 0.3. The sound plays only if healing took effect.
 */
using UnityEngine;

public class PlayerTouchable : FeaturedTouchablePointOfInterest {

	public AudioClip healingSound;

	public override void Start() {
		base.Start();
		pointerName = string.Empty;
	}

	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);

		if (!constraintsSatisfied()) return;

		if (invItemKey.Equals("glassFreshwater")) {
			Inventory.Item.byKey("glassFreshwater").drop();
			Inventory.Item.byKey("glass").pickup();
			if (GetComponent<Character>().healBy(0.3f) && healingSound!=null) {
				Utils.PlaySound(healingSound,transform,false);
			}
		}
	}

	
}
