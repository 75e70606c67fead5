// The host: plays the engine's part. It registers the scenes, starts the main menu, runs the
// frames and feeds the keyboard and mouse from typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input, one command per line. Main calls Start, which registers
/// every scene and shows the main menu, then hands each line to Run until the engine asks to quit
/// or input ends. Run splits a line into a command word and an argument, acts through EventSystem,
/// Input or InputField, then advances simulated time so the effect shows. Find and Locate turn a
/// name into a screen point, and Show prints a text snapshot, using HiddenByCanvas and EditedAbove
/// to leave out hidden or duplicated text.
/// </summary>
public static class Program
{
	public static int Main(string[] args) {
		// The flag is recognised in any argument position.
		Start(Array.IndexOf(args, "--mobile") >= 0);
		string line;
		// ReadLine returns null at end of input, which ends the loop just as a quit request does.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			Run(line);
		}
		return 0;
	}

	/// <summary>Registers the scenes in the build and opens the main menu.</summary>
	public static void Start(bool mobile) {
		Application.isMobilePlatform = mobile;
		Engine.RegisterScene(MenuScene.Name, MenuScene.Build);
		Engine.RegisterScene(GuiScene.Name, GuiScene.Build);
		// Every level name maps to the same builder, so all of them load the same level.
		foreach (string level in LevelScene.Names) Engine.RegisterScene(level, LevelScene.Build);
		Engine.RegisterScene("Grave", OtherScenes.Grave);
		Engine.RegisterScene("MainFatalError", OtherScenes.MainFatalError);
		Engine.RegisterScene("FullCredits", OtherScenes.FullCredits);
		SceneManager.LoadScene(MenuScene.Name);
		// One frame runs before the 1.5 seconds of play, so the loaded menu has started before
		// timed updates begin.
		Engine.Frame();
		Engine.Run(1.5f);
	}

	/// <summary>Runs one command and the frames that show its effect.</summary>
	public static void Run(string line) {
		line = line.Trim();
		// Blank lines and lines starting with # are skipped without being echoed.
		if (line.Length == 0 || line.StartsWith("#")) return;
		Console.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		// For example "drag Item_stone Item_zwille" gives the command "drag" and the argument
		// "Item_stone Item_zwille"; a line with no space is all command and an empty argument.
		string cmd = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (cmd) {
		case "click":
			Vector3 at;
			if (!Locate(arg, out at)) return;
			EventSystem.Click(at);
			Engine.Run(0.2f);
			break;
		case "drag":
			// The split is on single spaces, so a name containing a space, or two spaces between
			// names, produces more than two parts and prints the usage message.
			string[] names = arg.Split(' ');
			Vector3 from, to;
			if (names.Length != 2 || !Locate(names[0], out from) || !Locate(names[1], out to)) {
				Console.WriteLine("usage: drag NAME NAME");
				return;
			}
			EventSystem.Drag(from, to);
			Engine.Run(0.2f);
			break;
		case "key":
			KeyCode key;
			// Matching ignores case, so "escape" parses as KeyCode.Escape.
			if (!Enum.TryParse(arg, true, out key)) {
				Console.WriteLine("unknown key: " + arg);
				return;
			}
			Input.PressKey(key);
			Engine.Run(0.1f);
			break;
		case "type":
			if (InputField.focused == null) Console.WriteLine("no input field has the focus");
			InputField.Type(arg);
			Engine.Run(0.1f);
			break;
		case "wait":
			float seconds;
			// Invariant culture makes "0.5" parse the same under every locale.
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				Console.WriteLine("usage: wait SECONDS");
				return;
			}
			Engine.Run(seconds);
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("commands: click NAME, drag NAME NAME, key KEYCODE, type TEXT, wait SECONDS, show");
			break;
		}
	}

	/// <summary>An active object by its name, else a UI element by the text it shows.</summary>
	public static GameObject Find(string name) {
		// Object names are checked before displayed text, so an object whose name equals a
		// button's caption is the one chosen.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
			if (t.name == name) return t.gameObject;
		}
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) {
			// Text is trimmed and compared without regard to case, so "new game" matches a label
			// showing " New Game".
			if (t.text.Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) return t.gameObject;
		}
		foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>()) {
			if (f.text.Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) return f.gameObject;
		}
		return null;
	}

	/// <summary>The screen point of a UI element's centre, or of a world object seen by the main camera.</summary>
	static bool Locate(string name, out Vector3 at) {
		at = Vector3.zero;
		GameObject go = Find(name);
		if (go == null) {
			Console.WriteLine("nothing named " + name + " on the screen");
			return false;
		}
		RectTransform rt = go.GetComponent<RectTransform>();
		if (rt != null) {
			// UI elements resolve at this point, so the camera check below applies only to world
			// objects.
			at = rt.screenRect.center;
			return true;
		}
		if (Camera.main == null) {
			Console.WriteLine("no camera sees " + name);
			return false;
		}
		Vector3 world = go.transform.position;
		BoxCollider box = go.GetComponent<BoxCollider>();
		// A collider's centre replaces the raw position, and a CharacterController's centre
		// replaces both; the player at the origin is aimed at 0,0.9,0.
		if (box != null) world = go.transform.TransformPoint(box.center);
		CharacterController cc = go.GetComponent<CharacterController>();
		if (cc != null) world = go.transform.TransformPoint(cc.center);
		at = Camera.main.WorldToScreenPoint(world);
		return true;
	}

	/// <summary>What the screen would show: the scene, texts and buttons, inventory, player and cursor.</summary>
	public static void Show() {
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + ", mode: " + Game.mode + ", time: " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
			GameObject go = t.gameObject;
			// Anything under a disabled Canvas or a fully transparent CanvasGroup is left out
			// entirely.
			if (HiddenByCanvas(t)) continue;
			Button b = go.GetComponent<Button>();
			InputField f = go.GetComponent<InputField>();
			Text txt = go.GetComponent<Text>();
			RawImage img = go.GetComponent<RawImage>();
			if (img != null && img.enabled && img.texture != null) Console.WriteLine("  image " + go.name + " " + img.texture.width + "x" + img.texture.height);
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null) Console.WriteLine("  text " + go.name + " \"" + mesh.text.Replace("\n", " / ") + "\"");
			CheckboxSprite box = go.GetComponent<CheckboxSprite>();
			if (box != null) Console.WriteLine("  checkbox " + go.name + (box.isChecked ? " on" : " off"));
			StatusRenderer status = go.GetComponent<StatusRenderer>();
			// The bar is reported only while its root is active, as the mask's current height out
			// of its full size.
			if (status != null && status.statusBarRoot.activeSelf) Console.WriteLine("  health bar " + status.healthMask.sizeDelta.y + " of " + status.healthMaskFullSize);
			// The else-if chain gives a button priority over an input field, and an input field
			// over plain text; text inside a button is skipped because the button line already
			// prints its caption.
			if (b != null && b.enabled) {
				Text label = go.GetComponentInChildren<Text>();
				Console.WriteLine("  button " + go.name + (label != null && label.text.Length > 0 ? " \"" + label.text + "\"" : "") + (b.interactable ? "" : " (disabled)"));
			}
			else if (f != null && f.enabled) {
				Console.WriteLine("  input " + go.name + " \"" + f.text + "\"");
			}
			else if (txt != null && txt.enabled && txt.text.Length > 0 && go.GetComponentInParent<Button>() == null && !EditedAbove(t)) {
				Console.WriteLine("  text " + go.name + " \"" + txt.text.Replace("\n", " / ") + "\"");
			}
		}
		List<string> carried = new List<string>();
		foreach (InventoryItemRenderer iir in UnityEngine.Object.FindObjectsOfType<InventoryItemRenderer>()) {
			// Slots are listed by object name, such as Item_poker, and only those whose showItem
			// is set.
			if (iir.showItem) carried.Add(iir.gameObject.name);
		}
		InventoryRenderer ir = UnityEngine.Object.FindObjectOfType<InventoryRenderer>();
		if (ir != null) Console.WriteLine("  inventory" + (ir.GetComponent<Canvas>().enabled ? "" : " (hidden)") + ": " + string.Join(", ", carried));
		if (Character.player != null) {
			Character p = Character.player;
			// Walking is checked before idle, and any other state prints as busy.
			Console.WriteLine("  player at " + p.transform.position + ", health " + p.health + " of " + p.maxHealth + ", " + (p.isWalking ? "walking" : p.isIdle ? "idle" : "busy"));
		}
		foreach (Enemy e in UnityEngine.Object.FindObjectsOfType<Enemy>()) {
			Character c = e.GetComponent<Character>();
			Console.WriteLine("  enemy " + e.name + " at " + e.transform.position + ", health " + c.health);
		}
		// When no custom cursor is set, it is reported as "system".
		Console.WriteLine("  camera: " + (Camera.main != null ? Camera.main.name : "none") + ", cursor: " + (Cursor.current != null ? Cursor.current.name : "system"));
	}

	/// <summary>True when an enabled input field above shows its own text instead.</summary>
	static bool EditedAbove(Transform t) {
		// Only the direct parent is checked, which matches labelText sitting directly under the
		// savegame label's input field.
		InputField f = t.parent != null ? t.parent.GetComponent<InputField>() : null;
		return f != null && f.enabled;
	}

	/// <summary>True when a disabled Canvas above hides the element.</summary>
	static bool HiddenByCanvas(Transform t) {
		// Walks from the element up to the root, so one hidden ancestor anywhere above it is
		// enough.
		for (; t != null; t = t.parent) {
			Canvas c = t.GetComponent<Canvas>();
			if (c != null && !c.enabled) return true;
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			if (g != null && g.alpha <= 0) return true;
		}
		return false;
	}
}
