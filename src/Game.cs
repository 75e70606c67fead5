/*
 * Holds global static game state: the loaded GameProperties, settings, the current Mode with a
 * change event, and version helpers. importGUI loads the GUI scene additively and clears
 * waitForGUI when done, which callers poll before continuing. quit either returns to the main menu
 * scene with a fresh SaveGame or ends the application.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;

public class Game
{
	public enum Mode {
		InGame,
		MetaMenu,
		Cinematic,
		InGameZoom,
		Dialog
	}
	
	public static GameDefinition.GameProperties props = null;
	
	public static GameSettings settings = new GameSettings();
	public static bool waitForGUI = false;
	
	private static Mode _mode = Mode.InGame;
	public static event Utils.Callback onModeChange;

	public static IEnumerator importGUI(MonoBehaviour sender) {
		// Set first so pollers wait; each branch below clears it, at once when there is nothing to
		// load.
		waitForGUI = true;
		
		if ( props == null ) {
			Debug.Log("GUI not loaded, no GameProps defined.");
			waitForGUI = false;	// do not wait then
		}
		else if ( props.guiLevelName.Length == 0 ) {
			Debug.Log("GUI not loaded, no GUI Scene defined." + props.guiLevelName);
			waitForGUI = false;	// do not wait then
		}
		else {
			// Find and destroy the black screen, coming with the Additive Async GUI...
			HideGUILoading hgl = sender.gameObject.AddComponent<HideGUILoading>();
			
			Debug.Log("GUI loading, additive async. Scene: " + props.guiLevelName);
			AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( props.guiLevelName , UnityEngine.SceneManagement.LoadSceneMode.Additive);
			
			// Resumes after the scene finishes loading; the HideGUILoading component added above
			// is then removed.
			yield return ao;
			GameObject.DestroyImmediate(hgl);
	
			waitForGUI = false;
		}
	}

	public static string VERSION {
		get {
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}	
	public static string VERSION_SHORT {
		get {
			int[] a = splitVersion( VERSION );
			
			return "" + a[0] + "." + a[1];
		}
	}

	public static int[] splitVersion(string versionString ) {
		try {
			string[] parts = versionString.Split('.');
			
			int[] result = new int[ parts.Length ];
			
			for (int i = 0; i < parts.Length; i++ ) {
				// Any non-numeric part throws and turns the whole result into an empty array, so
				// 1.x gives an empty array.
				result[i] = int.Parse(parts[i]);
			}
			
			return result;
		}
		catch {}
		
		return new int[0];
	}
		
	public static bool isNewerVersion( string versionString, string oldVersion = "") {
		try {
			if (oldVersion.Length == 0) {
				oldVersion = Game.VERSION;
			}
			
			int[] vn = splitVersion(versionString);
			int[] vo = splitVersion(oldVersion);
			
			if (vn.Length != 4 || vo.Length != vn.Length) return false;

			if ( vn[0] > vo[0] ) return true;
			if ( vn[0] < vo[0] ) return false;

			if ( vn[1] > vo[1] ) return true;
			if ( vn[1] < vo[1] ) return false;

			if ( vn[2] > vo[2] ) return true;
			if ( vn[2] < vo[2] ) return false;

			if ( vn[3] > vo[3] ) return true;
			if ( vn[3] < vo[3] ) return false;
			
			// they are equal then (i.e. vo is equal to given version)
			return false;
		}
		catch {
			return false;	// should not happen
		}
	}
	
	public static void testIsNewer()
	{
		string[] candidates = new string[] {
			"1.0.0.0", "200.0.0.0"
		};
		
		Debug.Log("Testing isNewerVersion:");
		for ( int i = 0; i < candidates.Length; i++ ) {
			Debug.Log("Is " + candidates[i] + " newer than " + VERSION + "? " + isNewerVersion(candidates[i], string.Empty));
		}
	}
	
	public static void quit() {
		if (props == null || props.mainMenuLevel.Length == 0) {
			terminate();
		}
		else {
			// The main menu is loaded before the current save is replaced with an empty SaveGame.
			SaveGame.LoadLevel( props.mainMenuLevel, true );
			SaveGame.current = new SaveGame();
		}
	}
	
	public static void terminate() {
		Application.Quit();
	}

	public static Mode mode { 
		get { return _mode; } 
		set { 
			// onModeChange fires only for an actual change.
			if ( _mode == value ) return;
			_mode = value;
			if ( onModeChange != null ) onModeChange();
		} 
	}
}
