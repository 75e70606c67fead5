/*
 * Stores player settings in PlayerPrefs: the language code as a string, and whether a language was
 * picked as an int 1 or 0.
 */
using UnityEngine;

public class GameSettings
{
	protected string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
	
	protected bool SetString(string key, string value)
	{
		try {
			PlayerPrefs.SetString(key, value);
			return true;
		}
		catch (PlayerPrefsException e) {
			Debug.LogWarning("PlayerPrefs.set('" + key + "') failed!");
			Debug.LogException(e);
		}
		
		return false;
	}
	
	public void reset()
	{
		// Clears every PlayerPrefs key, not only those defined here.
		PlayerPrefs.DeleteAll();
	}
	
	public string activeLang
	{
		get { return GetString("lang.code"); }
		set { SetString("lang.code", value); }
	}
	
	public bool languagePicked
	{
		get { return PlayerPrefs.GetInt("lang.picked", 0) == 1; }
		set { PlayerPrefs.SetInt("lang.picked", value ? 1 : 0); }
	}
}
