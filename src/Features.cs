/*
 * Describes which optional features are active and builds the text that lists them, using Unity's
 * Application flags for platform checks. FCache stores an unlock in PlayerPrefs under keys and
 * values derived from chained MD5 hex strings of its constructor string. Its matches method turns
 * a correct code into an installed and enabled unlock. active is the shared instance, built by
 * proFeatures.
 */
using UnityEngine;
using System.Collections.Generic;

public class Features {
	public bool cursorHistory = false;
	
	public FCache playerShortcut = new FCache("PLAYER_SHORTCUT_CODE");
    
    public class FCache {
        private string hash = string.Empty;
        
        public FCache(string hs1) {
            hash = hs1;
        }
        
        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex characters without separators.
        /// </summary>
        private string md5s(string input) {
            using(System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create()) {
                //convert the input text to an array of bytes
                byte[] hashBytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
     
                return System.BitConverter.ToString(hashBytes).Replace("-", string.Empty);
            }
        }
        
        private int md5n(string input) {
            using(System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create()) {
                string hashBytes = md5s(input);
                int res = 0;

				char[] letters = hashBytes.ToCharArray();
				foreach(char c in letters){
					if(char.IsDigit(c)) {
						res += int.Parse(c.ToString()) * res;
					}
				}
				
                return res;
            }
        }
        
        private string hashKey {
        	get { return hash; }
        }
        
        /// <summary>
        /// Each derived property hashes again on every read, so the chain key, value, enabled key
        /// and enabled value is recomputed each time rather than stored.
        /// </summary>
        private string hashValue {
        	get {
        		return md5s(hashKey);
        	}
        }
        
        private string hashEnabledKey {
        	get {
        		return md5s(hashValue + "0");
        	}
        }
        
        private string hashEnabledValue {
        	get {
        		return md5s(hashEnabledKey);
        	}
        }
        
        /// <summary>
        /// Writing this under the enabled key turns the unlock off, because enabled only accepts
        /// hashEnabledValue there.
        /// </summary>
        private string hashDisabledValue {
        	get {
        		return hashValue;
        	}
        }
        
        /// <summary>
        /// Only an exact match of the constructor string installs the unlock. It writes the install
        /// marker first, which the enabled setter requires, and then enables.
        /// </summary>
        public bool matches(string h) {
        	if(h.Equals(hashKey)) {
				PlayerPrefs.SetString(hashKey,hashValue);
        		enabled = true;
        		return true;
        	}
        	return false;
        }
        
        /// <summary>
        /// Installed means PlayerPrefs holds the expected hash under the raw key; a missing key
        /// reads as an empty string and fails the comparison.
        /// </summary>
        public bool isInstalled {
        	get {
        		return PlayerPrefs.GetString(hashKey) == hashValue;
        	}
        }
        
        public bool enabled {
        	get {
        		return isInstalled && PlayerPrefs.GetString(hashEnabledKey) == hashEnabledValue;
        	}
        	set {
        		// Ignored until the unlock is installed, so enabling cannot happen before
        		// installation.
        		if(isInstalled) {
        			if(value) {
		        		PlayerPrefs.SetString(hashEnabledKey,hashEnabledValue);
        			} else {
		        		PlayerPrefs.SetString(hashEnabledKey,hashDisabledValue);
        			}
        		}
        	}
        }
        
        public string check() {
        	return string.Empty;
        }
    }
    
    public static Features active = Features.proFeatures();

	public static Features proFeatures() {
		Features f = new Features();
		f.cursorHistory = true;
		return f;
	}
    
    public static bool isDesktop {
    	get {
    		// Desktop means a platform that is not mobile, console or web player.
    		return !(Application.isMobilePlatform || Application.isConsolePlatform || Application.isWebPlayer);
    	}
    }
    
    public bool screenshots {
    	get {
    		return isDesktop;
    	}
    }
    
    public bool webupdate {
    	get {
    		return isDesktop;
    	}
    }
    
    public bool socialNetwork {
    	get {
    		return Application.isMobilePlatform;
    	}
    }
    
    public void test() {
    	Debug.Log(playerShortcut.check());
    }
    
    /// <summary>
    /// Returns the language ID of the unlocked menu entry on a match, or an empty string otherwise.
    /// </summary>
    public string matches(string h) {
    	if(playerShortcut.matches(h)) {
    		return "menu.puddleJump";
    	}
    	return string.Empty;
    }
    
    public string displayText {
    	get {
    		// Entries are joined with a comma and a space. A desktop build with cursorHistory,
    		// outside the editor and not installed, gives "Basics, Cursor History, Screenshots,
    		// Web Update, Demo Version".
    		List<string> features = new List<string>();
    		
    		features.Add("Basics");
    		if(cursorHistory)
    			features.Add("Cursor History");
    		if(screenshots)
    			features.Add("Screenshots");
    		if(Application.isMobilePlatform)
    			features.Add("Mobile Device");
    		if(Application.isEditor)
    			features.Add("RunInEditor");
    		if(webupdate)
    			features.Add("Web Update");
    		if(socialNetwork)
    			features.Add("Social Network");
    		if(playerShortcut.isInstalled)
    			features.Add(Lang.get("menu.puddleJump"));
				
			features.Add("Demo Version");
				
    		return string.Join(", ",features.ToArray());
    	}
    }
}
