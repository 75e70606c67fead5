// The host's helpers for building scene objects as the engine's scene files would hold them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Ui
{
	public static GameObject Obj(string name, Transform parent = null, params Type[] components) {
		GameObject go = new GameObject(name, components);
		// SetParent with worldPositionStays false keeps the object's local position, rotation and
		// scale as created instead of changing them to hold its world placement under the new
		// parent.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component {
		return go.AddComponent<T>();
	}

	/// <summary>A full-screen canvas root.</summary>
	public static GameObject Canvas(string name, Transform parent = null) {
		// The RectTransform is passed to the constructor so it replaces the plain Transform from
		// the start; the GetComponent call below depends on that.
		GameObject go = Obj(name, parent, typeof(RectTransform));
		go.AddComponent<Canvas>();
		RectTransform rt = go.GetComponent<RectTransform>();
		// Anchors at the parent's two corners with a zero sizeDelta make the canvas exactly as
		// large as its parent.
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = new Vector2(1, 1);
		rt.sizeDelta = Vector2.zero;
		return go;
	}

	/// <summary>A rectangle placed at x, y from its parent's centre.</summary>
	public static GameObject Rect(string name, Transform parent, float x, float y, float w, float h) {
		GameObject go = Obj(name, parent, typeof(RectTransform));
		RectTransform rt = go.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(x, y);
		// sizeDelta is the full size here only because the anchors meet at one point; with spread
		// anchors it would be added to the anchored span.
		rt.sizeDelta = new Vector2(w, h);
		return go;
	}

	public static Text Label(string name, Transform parent, float x, float y, string text, string lid = null, float w = 300, float h = 30) {
		GameObject go = Rect(name, parent, x, y, w, h);
		Text t = go.AddComponent<Text>();
		t.text = text;
		// With raycasting off, clicks pass through the label to whatever lies beneath it.
		t.raycastTarget = false;
		// Only when lid is given does the label get an AutoTranslate holding it as key; the passed
		// text is set either way.
		if (lid != null) go.AddComponent<AutoTranslate>().key = lid;
		return t;
	}

	/// <summary>A button with an Image and a Text child; the listener is the scene's wiring.</summary>
	public static Button Button(string name, Transform parent, float x, float y, string lid, UnityEngine.Events.UnityAction onClick, float w = 200, float h = 40) {
		GameObject go = Rect(name, parent, x, y, w, h);
		// The Image is the graphic that takes raycasts, so clicks reach the button.
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		// The label child has the button's size and sits at its centre, so it covers the whole
		// button.
		GameObject label = Rect(name + "Label", go.transform, 0, 0, w, h);
		Text t = label.AddComponent<Text>();
		// So the button's Image, not its label, receives the click.
		t.raycastTarget = false;
		// Without a key the text is empty; with one, the key itself is set as the text and also
		// given to AutoTranslate.
		t.text = lid ?? string.Empty;
		if (lid != null) label.AddComponent<AutoTranslate>().key = lid;
		return b;
	}

	/// <summary>
	/// A 32x32 square whose Image is handed to the CheckboxSprite together with both sprites; the
	/// Image takes no clicks itself.
	/// </summary>
	public static CheckboxSprite Checkbox(string name, Transform parent, float x, float y, Sprite on, Sprite off) {
		GameObject go = Rect(name, parent, x, y, 32, 32);
		Image img = go.AddComponent<Image>();
		img.raycastTarget = false;
		CheckboxSprite cb = go.AddComponent<CheckboxSprite>();
		cb.spriteOn = on;
		cb.spriteOff = off;
		cb.image = img;
		return cb;
	}

	public static Texture2D Blank(string name, int w = 32, int h = 32) {
		Texture2D t = new Texture2D(w, h);
		t.name = name;
		return t;
	}

	public static Sprite BlankSprite(string name) {
		Texture2D t = Blank(name);
		// The sprite covers the whole blank texture (32x32 by default) with its pivot at the
		// centre.
		Sprite s = Sprite.Create(t, new UnityEngine.Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	/// <summary>A silent clip with a length, standing in for the game's sound files.</summary>
	public static AudioClip Clip(string name, float seconds = 0.5f) {
		// Mono at 44100 samples per second, not streamed: 0.5 s gives (int)(0.5 * 44100) = 22050
		// samples, and the cast drops any fraction of a sample.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	public static void EventSystem(Transform parent = null) {
		Obj("EventSystem", parent).AddComponent<EventSystem>();
	}

	public static TextAsset LangFile(string code) {
		// Resolved under the program's base directory, e.g. code "en" reads Resources/lang/en.txt
		// there; File.ReadAllText throws if that file is missing.
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "lang", code + ".txt");
		return new TextAsset(File.ReadAllText(path));
	}
}
