/*
 * Shows the status bar only in game and only when the scene enables it. Each frame it sets the
 * health mask's height to healthMaskFullSize times the player's healthPercent, so 32 times 0.5
 * gives 16.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusRenderer : MonoBehaviour {

	public GameObject statusBarRoot;
	public RectTransform healthMask;
	public float healthMaskFullSize = 32f;

	SceneDefinition scenedef;

	// Use this for initialization
	void Start () {
		scenedef = FindObjectOfType<SceneDefinition> ();
	}
	
	// Update is called once per frame
	void Update () {
		statusBarRoot.SetActive (scenedef.statusBar && Game.mode == Game.Mode.InGame);
		if (Character.player!= null && scenedef.statusBar) {
			healthMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
				healthMaskFullSize * Character.player.healthPercent);
		}
	}
}
