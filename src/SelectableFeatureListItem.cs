using UnityEngine;
using UnityEngine.UI;

// A wrapper to put @Features stuff on the main menu.
public class SelectableFeatureListItem : MonoBehaviour {

	public string LID = string.Empty;

	/// <summary>
	/// Only "menu.puddleJump" is linked to a feature; any other id gets a fresh placeholder cache
	/// each time it is read.
	/// </summary>
	private Features.FCache fCache
	{
		get
		{
			if (LID.Equals("menu.puddleJump"))
			{
				return Features.active.playerShortcut;
			}
			return new Features.FCache("--");
		}
	}

	/// <summary>
	/// Starts as an empty array rather than null, so the FindObjectsOfType in Awake only runs after
	/// an OnDestroy has set it to null.
	/// </summary>
	private static SelectableFeatureListItem[] all = new SelectableFeatureListItem[0];

	void Awake()
	{
		if(all == null) all = FindObjectsOfType<SelectableFeatureListItem>();
	}

	void OnDestroy()
	{
		all = null;
	}

	void Start()
	{
	}

	void Update()
	{
		Refresh ();
	}

	/// <summary>
	/// Hides the item when the feature is not installed and updates the checkbox and the localized
	/// label.
	/// </summary>
	public void Refresh()
	{
		gameObject.SetActive (fCache.isInstalled);
		GetComponentInChildren<CheckboxSprite> (true).isChecked = fCache.enabled;
		GetComponentInChildren<Text> (true).text = Lang.get ("menu.enableFeature").Replace ("%1", Lang.get (LID));
	}

	public static void RefreshAll()
	{
		if (all == null) return;
		foreach (SelectableFeatureListItem s in all) {
			s.Refresh();
		}
	}

	public void OnClick()
	{
		fCache.enabled = !fCache.enabled;
	}
}
