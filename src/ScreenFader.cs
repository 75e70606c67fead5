using UnityEngine;

/// <summary>
/// Black full-screen cover for scene changes. One object, made on first use, survives scene loads.
/// </summary>
public class ScreenFader : MonoBehaviour {
	private static ScreenFader instance;

	private Fader fader = new Fader();
	private Texture2D black;

	private static ScreenFader get() {
		if (instance == null) {
			GameObject go = new GameObject("ScreenFader");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<ScreenFader>();
		}
		return instance;
	}

	public static void fadeToTransparent(Fader.Function callback, float duration) {
		Debug.Log("ScreenFader: fade to transparent (" + duration + "s)");
		get().fader.fadeOut(callback, duration);
	}

	public static void fadeToBlackThenCall(Fader.Function callback, float duration) {
		Debug.Log("ScreenFader: fade to black (" + duration + "s)");
		get().fader.fadeIn(callback, duration);
	}

	public static bool isFading {
		get { return instance != null && instance.fader.isFading; }
	}

	void Awake() {
		black = new Texture2D(1, 1);
		black.SetPixels(new Color[] { Color.black });
		black.Apply();
	}

	void Update() {
		// The callback runs in the update after the fade ends.
		fader.update();
	}

	void OnGUI() {
		if (fader.alpha <= 0) return;
		fader.GUIbeginFaded();
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
		fader.GUIendFaded();
	}
}
