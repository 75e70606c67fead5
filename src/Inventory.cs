/*
 * Tracks named items whose state lives in the save game's "Inventory" store: each item key maps to
 * "C" while carried or "D" once dropped, and a key with no entry has never appeared. Item objects
 * are kept in a static list. init hooks the save-game event so that this list is rebuilt from the
 * store whenever a save is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory {

	public class Item {
		public static List<Item> instances = new List<Item>();

		public string key;
		private static string CURRENT_CARRY = "C";
		private static string DROPPED  		= "D";
		
		public enum Action {pickup, drop, inspect};
		public delegate void ItemCallback(Item item, Action action);
		public static event ItemCallback onChangeItem;
		public Item(string key) {
			instances.Add(this); 
			this.key = key;
		}
		
		public static Item byKey(string wantedKey) {
			for (int i=0; i<instances.Count; i++) {
				if (instances[i].key.Equals(wantedKey)) {
					return instances[i];
				}
			}
			// An unknown key creates and registers a new Item, so this never returns null.
			return (new Item(wantedKey));
		}
		
		private static DataList store {
			get {return SaveGame.current.getStore(null, "Inventory"); }
		}
		
		public static void loadInstances() {
			// The old list is replaced with one Item per stored key; Item objects held elsewhere
			// stay usable but are no longer found by byKey.
			instances = new List<Item>();
			foreach (Data d in store) {
				new Item(d.key);
			}
		}
		
				
		
		/// <summary>
		/// aktiv: gerade im Inventory!
		/// </summary>
		public bool currentlyCarrying {
			get {
				return store.getVal(key, string.Empty).Equals(CURRENT_CARRY);
			}
		}
		
		/// <summary>
		/// inaktiv: ist liegen geblieben oder versteckt.
		/// </summary>
		public bool wasDropped {
			get {
				return store.getVal(key, string.Empty).Equals(DROPPED);
			}
		}
		
		/// <summary>
		/// Item wird nur noch genutzt wenn es schon einmal irgend wo aufgetaucht ist. (reduziert die vielen Features)
		/// </summary>
		public bool hadItEver {
			get {
				return currentlyCarrying || wasDropped;
			}
		}
		
		public void pickup() {
			// The state is written before both events fire, so handlers already see the new state.
			store.setVal(key, CURRENT_CARRY);
			if (Inventory.onChange != null) Inventory.onChange();
			if (onChangeItem != null) onChangeItem(this, Item.Action.pickup);
		}
		
		public void drop() {
			store.setVal(key, DROPPED);
			if (Inventory.onChange != null) Inventory.onChange();
			if (onChangeItem != null) onChangeItem(this, Item.Action.drop);
		}
		
		public void inspect() {
			if (onChangeItem != null) onChangeItem(this, Item.Action.inspect);
		}

	}
	
	public static event Utils.Callback onChange;

	public static void init() {
		Debug.Log("Inventory.init");
		SaveGame.onSaveGameEvent += onSaveGameEvent;
		Item.loadInstances();
	}
	
	private static void onSaveGameEvent(SaveGame game, bool read) {
		Debug.Log("Inventory.savegameevent");
		if (read) {
			Item.loadInstances();
		}
	}
	
}
