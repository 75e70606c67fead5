using UnityEngine;
using System.Collections.Generic;
using System;

public class Lang{
	public delegate void Callback();

	public static event Callback onLanguageChange;
		
	private static Dictionary<string, string> words = new Dictionary<string, string>();
	
	public static LangPack standard {
		get{
            // Returns a placeholder pack when no translations exist, so callers need no null
            // check.
            if (Game.props.translations.Count == 0) return new LangPack() { code = "XXXX"};  //just return dummy to prevent crash
			return Game.props.translations[0];
		}
	}
	public static LangPack activePack = null;
	
	public static string code {
		get{
			return activePack != null ? activePack.code : string.Empty;
		}
		
		set{
			Debug.Log("Set Lang.code="+value);
			// Setting the current code again does nothing, but an empty code still runs the
			// lookup.
			if (value == code && value.Length>0) return; //no change necessary

			LangPack newPack = null;
			foreach(LangPack pack in Game.props.translations){
				if(pack.code.Equals(value)){
					newPack = pack;
					break;
				}
			}
			
			if(newPack==null){
				if (standard != null && value != standard.code){	//there is a standard, and we arent trying to set it!
					Debug.LogWarning("Langpack '"+value+"' not found. Trying fallback to default.");
					// Falls back to the first pack; comparing with the standard code stops endless
					// recursion.
					code = standard.code;
				} else {
					Debug.Log("Failed to load language file for code '" + value + "'.");
				}
				return;	//couldnt find given language
			}
			activePack = newPack;

			if (activePack.textfile){
                words.Clear();
                // Line format is "key value". Lines that are empty, start with ';' or hold no space
                // are skipped.
                string[] lines = System.Text.RegularExpressions.Regex.Split(activePack.textfile.text, "\r\n|\r|\n");
                foreach (string line in lines)
                {
                    if (line.Length == 0 || line.StartsWith(";") || line.IndexOf(" ") < 0) { continue; }
                    string key = line.Substring(0, line.IndexOf(" "));
                    string translation = line.Substring(line.IndexOf(" ") + 1);
					translation = translation.Replace("\\n", "\n");
					// << and >> mark highlighted text as Unity rich text size and colour tags.
					translation = translation.Replace("<<","<size=16><color=#b68b48>");
					translation = translation.Replace(">>","</color></size>");
                    // A later duplicate key replaces an earlier one.
                    words[key] = translation;
                }
				Debug.Log("Language catalogue loaded successfully. Holding "+words.Count+" entries. \n"+getMeta());
			} else {
				if (standard != null && value != standard.code){	//there is a standard, and we arent trying to set it!
					Debug.Log("Failed to load language file for code '" + value + "', fallback to default.");
					code = standard.code;
				} else {
					Debug.Log("Failed to load language file for code '" + value + "'.");
				}
			}
			
			if (onLanguageChange != null){
				onLanguageChange();
			}
			
			Game.settings.activeLang = code;
		}
	}
	
	//validates wether a translation for the given key is given
	public static bool has(string key){
		return words.ContainsKey(key);
	}
	
	public static string get(string key){
        if (key.Length == 0) return string.Empty;

		if(words.ContainsKey(key)){
			return words[key];
		}
		// Missing keys show as !key! so gaps are visible on screen.
		return "!"+key+"!";
	}
	
	public static string getMeta(){
		string result = "Language Meta:\n";
		foreach(string key in words.Keys){
			// Keys starting with '@' hold pack metadata; they are listed without the '@'.
			if (key.StartsWith("@")){
				result+= key.Substring(1) +"="+words[key] + "\n";
			}
		}
		return result;
	}
}

[Serializable]
public class LangPack {
	
	public TextAsset textfile;
	public string code = "xx_xx", screenName = "Untitled";
	
}
