/*
 * Holds the game-wide event handlers, subscribing on Start and unsubscribing on destroy. It
 * handles the screenshot input, save-file writes, inventory changes and character deaths. Outcomes
 * are posted as system mail in the current save game. Inventory changes are also submitted as
 * feedback records. A dead player leads to the Grave scene, while other dead characters are
 * replaced by a death cloud. Start also installs the settings class and sets the save-file comment
 * template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TheGameGlobals : MonoBehaviour {

	public GameObject deathCloudPrefab;

	void Start() {

		// Reading inst installs TheGameSettings into Game.settings if another type is there;
		// ToString only forces that getter.
		TheGameSettings.inst.ToString();

		InputManager.onScreenshot += onScreenshot;
		SaveGame.onSaveGameFileEvent += onSaveGameFileEvent;
		Inventory.Item.onChangeItem += onChangeInventoryItem;
		Character.onDeath += onCharacterDeath;

		SaveGame.COMMENT_TEMPLATE = "\n\nThis file is written and read by the game A Room Beyond (www.game-website.example).\nDo not change, edit or alter this file.\nYou have been warned.\n\n";

		// dummy statement to run the dumpRecordingID() on startup.
		new Feedback(0,string.Empty,null).dumpRecordingID();
	}

	void OnDestroy() {
		InputManager.onScreenshot -= onScreenshot;
		SaveGame.onSaveGameFileEvent -= onSaveGameFileEvent;
		Inventory.Item.onChangeItem -= onChangeInventoryItem;
		Character.onDeath -= onCharacterDeath;
	}

	/**
	 * Appends a log line to the System log. (/mail/sys)
	 * 
	 * @param titleLID Title of message. Can be a localisation id.
	 * @param bodyLID Message. Can be localisation id.
	 */ 
	public static Mail addSysInfo(string titleLID,string bodyLID = "") {
		// Writes into SaveGame.current, so a current save game must exist when this is called.
		return SaveGame.current.add(new Mail("sys",titleLID,bodyLID));
	}

	public static IEnumerator addSysInfoDelayed(string titleLID,string bodyLID = "",float seconds = 0) {
		// With zero seconds it still waits until the end of the frame; the method only takes
		// effect when run as a coroutine.
		if (seconds==0) {
			yield return new WaitForEndOfFrame();
		}else {
			yield return new WaitForSeconds(seconds);	
		}
		addSysInfo(titleLID,bodyLID);
	}
	
	/// <summary>
	/// Local time, day first, with a 24-hour clock.
	/// </summary>
	public static string now { get { return System.DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");} }

	public static string placeScreenshot(string filename = "") {
		return DataUtils.placeDocumentOnDesktop(filename,"screenshots");
	}

	/**
	 * Take a screenshot and save it to the screenshots directory
	 * Notify the player by a system message.
	 */
	void onScreenshot() {

		// A scene needs a SceneDefinition with screenshots enabled; otherwise it only logs, with
		// no system message.
		SceneDefinition sd = UnityEngine.Object.FindObjectOfType<SceneDefinition>();
		if (sd == null || !sd.screenshots) {
			Debug.Log("Screenshot feature not available in scene "+SceneManager.GetActiveScene().name+".");
			return;
		}

		if (Features.active.screenshots){ 
			// The invariant-culture timestamp down to milliseconds keeps file names distinct and
			// sortable.
			string target = placeScreenshot("Screenshot-"+DateTime.Now.ToString( "yyyy_MM_dd_HHmmssfff", System.Globalization.CultureInfo.InvariantCulture)+".png");

			try {
				DataUtils.createFolderTree(target);
				// The folder tree is created first; an exception from either step becomes a
				// failure message carrying the exception text.
				Application.CaptureScreenshot(target);

				Debug.Log("Screenshot saved at "+target);
				addSysInfo(Lang.get("sys.sssaved"),target);
			} catch(Exception ex) {
				addSysInfo(Lang.get("sys.ssfail"),ex.ToString());
			}
		} else { 
			Debug.Log("Screenshot feature not available.");
			addSysInfo(Lang.get("sys.ssfail"),Lang.get("sys.missingFeature"));
		}
	}


	void onSaveGameFileEvent(SaveGame savegame, bool read) {
		if (!read) {
			// Only writes, not reads, log a saved entry with the current time.
			addSysInfo(Lang.get("sys.saved"),now);
		}
	}

	private void onChangeInventoryItem(Inventory.Item item, Inventory.Item.Action action) {
		// Every inventory change submits a feedback record with code 1100 and text in the form
		// "key - action".
		new Feedback(1100,item.key+" - "+action.ToString(),null).submit();
	}


	void Update() {

		if (Debug.isDebugBuild && Input.GetKeyUp (KeyCode.Alpha1)) {
		}
	}

	void OnGUI() {
		if (Debug.isDebugBuild) {
			string debugKeyTxt = "TheGameGlobals: Debug Key active";
			GUIStyle style = new GUIStyle(GUI.skin.label);
			style.normal.textColor = Color.red;
			style.alignment = TextAnchor.UpperRight;

			debugKeyTxt += " ARB_DEMO";

			GUI.Label(new Rect(0, 0, Screen.width, 20), debugKeyTxt, style);
		}
	}

	/**
	 * Callback to character death.
	 */
	private void onCharacterDeath(Character character) {
		Debug.Log("Character death:"+character.gameObject.name);

		if (character == Character.player) {
			// Player death reloads into the Grave scene; other characters are handled locally.
			SaveGame.LoadLevel("Grave", true);
		} else {
			Transform trans = character.transform;
			// The cloud spawns at the character's position rotated 270 degrees about x, and the
			// character is deactivated rather than destroyed.
			GameObject dc = (GameObject) Instantiate(deathCloudPrefab,trans.position,Quaternion.Euler(270,0,0));
			dc.GetComponent<DeathCloud>().play(true);
			character.gameObject.SetActive(false);
		}
	}

}
