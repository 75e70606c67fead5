/*
 * Shows the poker model and sets the player's weapon to match the carried inventory item. It syncs
 * again on every Inventory.onChange, and OnDestroy removes the handler.
 */
using UnityEngine;

public class PokerWeapon : MonoBehaviour {
	void Start() {
		Inventory.onChange += sync;
		
		sync();
	}
	
	void OnDestroy() {
		Inventory.onChange -= sync;
	}
	
	private void sync() {
		// The cold poker is checked first, so it wins if both are carried. With neither carried,
		// the model hides and the weapon falls back to fist.
		if(Inventory.Item.byKey("poker").currentlyCarrying) {
			gameObject.SetActive(true);
			
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			renderer.material.SetColor("_EmissionColor",new Color(0.0397f,0.0397f,0.0397f));
			renderer.material.color = Color.gray;
			
			Character.player.weapon = Game.props.getWeaponByID("poker");
		} else if(Inventory.Item.byKey("pokerHot").currentlyCarrying) {
			gameObject.SetActive(true);
			
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			renderer.material.SetColor("_EmissionColor",new Color(1.0f,0.2f,0.0f));
			renderer.material.color = Color.white;
			
			Character.player.weapon = Game.props.getWeaponByID("pokerHot");
		} else {
			gameObject.SetActive(false);
			Character.player.weapon = Game.props.getWeaponByID("fist");
		}
	}
	
	void Update () {
	}
}
