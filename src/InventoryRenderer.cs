/*
 * Lays out the carried inventory icons in one row and enables the inventory canvas only when
 * something is carried. The layout reruns on game mode changes, inventory changes and savegame
 * events, and item pickup and drop play optional sounds. Dropping one icon on another runs
 * tryCombine over every configured CompositionRule, which can drop the two source items and pick
 * up result items.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryRenderer : MonoBehaviour {
	
	//children have to respect their given anchoredPosition, layout groups dont work!
	public GameObject listWrapper; 
	public float gap = 10; //in pixel, only working for same-size flow direction left-to-right (assuming item.width = 32; -> gap = 32 + chosen space)
	public Vector2 startPos = new Vector2();
	
	private SceneDefinition sceneDef;

	public AudioClip soundPickup, soundDrop;

	// Use this for initialization
	void Start () {
		// onInventoryChange reads sceneDef.inventory without a check, so the scene needs a
		// SceneDefinition.
		sceneDef = FindObjectOfType<SceneDefinition>();
	
		Game.onModeChange += onGameModeChange;
		Inventory.onChange += onInventoryChange;
		Inventory.Item.onChangeItem+=onInventoryItemChange;
		SaveGame.onSaveGameEvent += onSaveGame;
	}
	
	void OnDestroy(){
		Game.onModeChange -= onGameModeChange;
		Inventory.onChange -= onInventoryChange;
		Inventory.Item.onChangeItem -= onInventoryItemChange;
		SaveGame.onSaveGameEvent -= onSaveGame;
	}
	
	void onSaveGame(SaveGame savegame, bool read){
		// Reads and writes both trigger a relayout.
		onInventoryChange();
	}
	
	void onGameModeChange() {
		onInventoryChange();
	}
	
	void onInventoryChange() {
		
		if(listWrapper==null){ Debug.LogWarning(GetType().Name + ": listWrapper missing, assign in Inspector."); return; }
		
		float xpos = startPos.x;
		float ypos = startPos.y;
		int count = 0;
		
		foreach(InventoryItemRenderer irender in listWrapper.GetComponentsInChildren<InventoryItemRenderer>()){
			// Update first refreshes showItem from the item's carried state, so icons of items no
			// longer carried are skipped before positioning.
			irender.Update();
			if (!irender.showItem) continue;
			
			irender.setAnchoredPosition(xpos, ypos);
			// Example: startPos.x 0, icon width 32, gap 10 places icons at x 0, 42, 84; y stays
			// startPos.y for all.
			xpos += irender.iconSize.x + gap;
			count++;
		}
		
		
		// The inventory shows only if the scene allows it, the game is in InGame mode and at least
		// one item is carried.
		GetComponent<Canvas>().enabled = ( sceneDef.inventory && Game.mode == Game.Mode.InGame && count>0);
	}

	private void onInventoryItemChange(Inventory.Item item, Inventory.Item.Action action)
    {
        if (action == Inventory.Item.Action.pickup && soundPickup != null)
        {
            Utils.PlaySound(soundPickup, transform);
        }
		else if (action == Inventory.Item.Action.drop && soundDrop != null)
        {
            Utils.PlaySound(soundDrop, transform);
		}
    }
	
	public void tryCombine(string draggedItemKey, string targetItemKey){
        // Every rule is tried, so several matching rules all apply.
        if (compositionRules == null) return;
        foreach (CompositionRule cr in compositionRules) {
			cr.tryCombine(draggedItemKey, targetItemKey);
		}
    }

    [System.Serializable]
    public class CompositionRule {
		public InventoryItemRenderer dragItem;
		public InventoryItemRenderer dropItem;
		/// <summary>
		/// When false, the rule also matches with the dragged and target keys swapped.
		/// </summary>
		public bool respectOrder; 
		public bool looseDragItem = true;
		public bool looseDropItem = true; 
		public List<InventoryItemRenderer> winItems = new List<InventoryItemRenderer>();
	
		public void tryCombine(string draggedItemKey, string targetItemKey){
		
			if (dragItem == null || dropItem == null) return;
			
			Debug.Log("item.trycombine " + dragItem.itemKey + " + " + dropItem.itemKey);
		
			if ((dragItem.itemKey.Equals(draggedItemKey)
			&& dropItem.itemKey.Equals(targetItemKey))
			|| (!respectOrder
			&& dragItem.itemKey.Equals(targetItemKey)
			&& dropItem.itemKey.Equals(draggedItemKey))){           

				if(looseDragItem)
					dragItem.item.drop();
				if(looseDropItem)
					dropItem.item.drop();
				// Each win item's renderer is used only to reach its Inventory.Item.
				foreach(InventoryItemRenderer iir in winItems){
					iir.item.pickup();
				}
			}
		}
    }

	public List<CompositionRule> compositionRules;
}
