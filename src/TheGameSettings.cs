/*
 * Settings are backed by PlayerPrefs and reached through inst, which on first access replaces
 * Game.settings with this type if it holds another. The confirmation flags store the game version
 * when set and an empty string when cleared, so any stored text reads as confirmed. allowFeedback
 * stores "YES" or "NO", which lets allowFeedbackAsked tell an unanswered question from a refusal.
 * Integer flags use 1 for true, and the default applies when a key is absent.
 */
using UnityEngine;

public class TheGameSettings : GameSettings {

	public TheGameSettings() {
	}

	public static TheGameSettings inst {
		get {
			if (!(Game.settings is TheGameSettings)) {
				Game.settings = new TheGameSettings();
				Debug.Log("Installed TheGameSettings class.");
			}
			return Game.settings as TheGameSettings;
		}
	}

	public bool eulaConfirmed {
		get { return PlayerPrefs.GetString("eula.version",string.Empty).Length > 0; }
		set { PlayerPrefs.SetString("eula.version",(value)?Game.VERSION:string.Empty); }
	}

	public bool webServicesConfirmed {
		get { return PlayerPrefs.GetString("webkit.version",string.Empty).Length > 0; }
		set { PlayerPrefs.SetString("webkit.version",(value)?Game.VERSION:string.Empty); }
	}

	public bool allowFeedback {
		get { return PlayerPrefs.GetString("webkit.feedbackOk",string.Empty).Equals("YES"); }
		set { PlayerPrefs.SetString("webkit.feedbackOk",(value?"YES":"NO")); }
	}

	/**
	 * True if player has made a decision about feedback allowance.
	 */ 
	public bool allowFeedbackAsked {
		get { return PlayerPrefs.GetString("webkit.feedbackOk",string.Empty).Length > 0; }
	}

	public bool allowUpdateCheck {
		// An absent key counts as allowed, because the default is 1.
		get { return PlayerPrefs.GetInt("webkit.updateCheck",1)==1; }
		set { PlayerPrefs.SetInt("webkit.updateCheck",(value?1:0)); }
	}

	public string activeSocialService {
		get { return PlayerPrefs.GetString("social.activeService",string.Empty); }
		set { PlayerPrefs.SetString("social.activeService",value); }
	}

	public bool showHDEffects {
		get { return PlayerPrefs.GetInt("showHDFX",1)==1; }
		set { PlayerPrefs.SetInt("showHDFX",(value?1:0)); }
	}

	public bool hideAutoSave {
		get { return PlayerPrefs.GetInt("hideAutoSave",0)==1; }
		set { PlayerPrefs.SetInt("hideAutoSave",(value?1:0)); }
	}

	public bool showTutorial {
		get { return PlayerPrefs.GetInt("showTutorial",1)==1; }
		set { PlayerPrefs.SetInt("showTutorial",(value?1:0)); }
	}
}
