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
	/// Filled by the first Awake of a scene; OnDestroy sets it back to null for the next scene.
	/// </summary>
	private static SelectableFeatureListItem[] all = null;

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
