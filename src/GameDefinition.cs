/*
 * A scene component that installs its serialized GameProperties as the global Game.props, together
 * with language and inventory setup, when Game.props is still null at its start; later ones reuse
 * the existing props. Each start resets Game.mode to InGame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDefinition : MonoBehaviour
{
	[System.Serializable]
	public class GameProperties
	{
		// e.g. Main Menu Scene
		public string mainMenuLevel = string.Empty;
		
		// e.g. GUI Scene
		public string guiLevelName = string.Empty;
		
		public List<PointerData> pointers = new List<PointerData>();
		public List<LangPack> translations = new List<LangPack>();
		public List<Weapon> weapons = new List<Weapon>();
		
		public PointerData getPointerByName( string pointerName, string fallback = "" ) {
			PointerData found = null;
			foreach ( PointerData pd in pointers ) {
				// Exact, case-sensitive name match with no break, so the last matching entry wins;
				// the fallback is tried once, with no further fallback.
				if ( pd.name == pointerName ) found = pd;
			}
			if (found == null && fallback.Length > 0) return getPointerByName(fallback, string.Empty);
			return found;
		}
		
		public Weapon getWeaponByID(string weaponID) {
			foreach ( Weapon w in weapons ) {
				if (w.id.Equals(weaponID)) return w;
			}
			return null;
		}
	}
	
	// test it from outside, if defined do not reinit
	public GameProperties properties;
	
	void Start() {
		if (Game.props == null) {
			Debug.Log("Using new GameProps, performing static inits.");
			Game.props = properties;
			Lang.code = Game.settings.activeLang;
			Inventory.init();
		}
		else {
			Debug.Log("Reusing given GameProps.");
		}
		
		Game.mode = Game.Mode.InGame;
	}
}
