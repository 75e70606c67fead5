using UnityEngine;

/// <summary>
/// Black cover over the screen while the GUI scene loads; Game.importGUI adds it and destroys it
/// once the load is done, so the half-loaded GUI never shows.
/// </summary>
public class HideGUILoading : MonoBehaviour {
	private Texture2D black;

	void Awake() {
		black = new Texture2D(1, 1);
		black.SetPixels(new Color[] { Color.black });
		black.Apply();
	}

	void OnGUI() {
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
	}
}
