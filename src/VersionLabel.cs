/*
 * Writes the game version into the Text on the same object at Start, shortened according to the
 * two flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionLabel : MonoBehaviour {

	public bool incRev = true;
	public bool incBuild = true;

	public virtual void Start()
	{
		if (GetComponent<Text> () == null) {
			Debug.LogWarning("Text not found.");
			return;
		}
		GetComponent<Text>().text = getVersionString();
	}

	protected string getVersionString()
	{
		int[] versionInfo = Game.splitVersion (Game.VERSION);
		string result = string.Empty;
		if (versionInfo.Length != 4) {
			Debug.LogWarning("Error parsing version number.");
			result = Game.VERSION;
		} else {
			result += "Version "+versionInfo[0]+"."+versionInfo[1];
			if (incRev) {
				result += "."+versionInfo[2];
				if(incBuild) {				
					result += "."+versionInfo[3];
				}
			}
		}
		return result;
	}
}
