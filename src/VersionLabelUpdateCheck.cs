/*
 * Extends the version label with a one-time online check. On the first Update, and only if update
 * checks are allowed and the feature is on, it posts the running version after one second and
 * reads the liveVersion attribute from the XML answer. When that version is newer, it adds a note
 * line, turns the text white, adds a GuiPlus component and lets a click open the update page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;

// A dynamic VersionLabel
public class VersionLabelUpdateCheck : VersionLabel
{

	private bool updateAvailable = false;
	private bool startUpdate = true;

	void Update()
	{
		if (startUpdate) {
			startUpdate = false;
			if (TheGameSettings.inst.allowUpdateCheck && Features.active.webupdate) {
				StartCoroutine (checkForUpdate (GetComponent<Text> ()));
			}
		}
	}

	/// <summary>
	/// A failed request, or an answer that cannot be parsed, leaves the label unchanged and
	/// updateAvailable false.
	/// </summary>
	public IEnumerator checkForUpdate(Text txt)
	{
		yield return new WaitForSeconds (1);
		if (txt != null)
		{
			WWWForm wwwf = new WWWForm();
			wwwf.AddField("v", Game.VERSION);
			WWW w = new WWW("http://play.studio.example/version/?", wwwf);
			Debug.LogWarning("Versioncheck: yield ...");
			yield return w;
			Debug.LogWarning("Versioncheck done, error: " + (string.IsNullOrEmpty (w.error) ? "(no error)" : w.error) + "\n\nServer-Answer:\n" + w.text);
			if (string.IsNullOrEmpty (w.error)) {
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.LoadXml(w.text);
					string v = doc.DocumentElement.GetAttribute("liveVersion");
					if(Game.isNewerVersion(v,string.Empty))
					{
						txt.text = getVersionString()+"\n"+Lang.get("version.foundNew")+"\n";
						txt.color = Color.white;
						gameObject.AddComponent<GuiPlus>();
						updateAvailable = true;
					}
				}
				catch
				{
					Debug.Log ("Feedback: Note: Server-Answer is no parsable xml, result handling skipped.\n"+w.text);
				}
			}
		} else
		{
			Debug.LogWarning("Text is null");
		}
	}

	public void OnClick()
	{
		if (updateAvailable) {
			Application.OpenURL ("http://play.studio.example/go/update/?from="+Game.VERSION);
		}
	}
}
