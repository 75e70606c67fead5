/*
 * Drives the save and load dialog. show fills a ListMaker2 with one SGItem per save-game peek,
 * adds an empty slot when saving, and marks the static status open. Each SGItem fills its row's
 * name field, timestamp, thumbnail and episode marker, and allows name editing only on the
 * selected row in save mode. OK saves, loads or deletes the first selected item, depending on mode
 * and tool, and OK or Cancel sets status to confirmed or canceled for pollers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SavegameDialogRenderer : MonoBehaviour {

	public GameObject dlgRoot;
	public ListMaker2 list;
	public Button okBtn;
	public Button toggleDelBtn;

	public Mode mode;

	public Tool tool {
		set { 
			if (value == Tool.Delete) {
				// The OK label follows the tool: it shows the delete text in delete mode and
				// otherwise the label for the current mode, so mode must be set before tool.
				okBtn.GetComponentInChildren<Text> ().text = Lang.get ("mb.delete");
			} else {
				if (mode == Mode.load)
					okBtn.GetComponentInChildren<Text> ().text = Lang.get ("mb.load");
				else if (mode == Mode.save)
					okBtn.GetComponentInChildren<Text> ().text = Lang.get ("mb.save");
			}
			_tool = value;
		}
		get { 
			return _tool;
		}
	}
	private Tool _tool;

	public Color[] episodeColors;

	public enum Tool {
		Select,
		Delete
	}

	public enum Mode {
		load,
		save
	}

	public class SGItem : ListMaker2.ListItem {
		public SavegameDialogRenderer renderer;
		public SaveGame.Peek peek;
		public InputField input;

		public SGItem(SavegameDialogRenderer r, SaveGame.Peek p) {
			renderer = r;
			peek = p;
			text = p.name;
		}

		public override void OnStartRenderer (GameObject itemRenderer)
		{
			base.OnStartRenderer (itemRenderer);
			input = itemRenderer.transform.FindChild("label").GetComponent<InputField>();
			input.text = peek.name;

			Text timestamp = itemRenderer.transform.FindChild("subLabel").GetComponent<Text>();
			timestamp.text = peek.timestamp;

			RawImage thumb = itemRenderer.transform.FindChild("thumb").GetComponent<RawImage>();
			thumb.texture = peek.thumbnail;
			RawImage flag = thumb.transform.FindChild("triImg").GetComponent<RawImage>();
			// Episode numbers are clamped into the colour array, so 0 or a negative number takes
			// the first colour and any number past the end takes the last.
			flag.color = renderer.episodeColors[Mathf.Clamp(peek.episodeNr,0,renderer.episodeColors.Length-1)];
			Text epNr = thumb.transform.GetComponentInChildren<Text>();
			// Episode numbers of zero or below are shown as 1.
			epNr.text = (peek.episodeNr > 0 ? peek.episodeNr.ToString() : "1");

			if (peek.isAutosave) {
				var txts = itemRenderer.GetComponentsInChildren<Text>();
				foreach(var t in txts) {
					t.color = new Color(1,1,0.8f,1);
				}
			}

			// The validator is removed again in OnClear.
			input.onValidateInput += OnValidateCodeKey;
		}

		public override void OnUpdate () {
			if (input == null)
				return;
			input.transform.GetComponent<RawImage> ().enabled = 
				renderer.mode == Mode.save && isSelected;
			input.enabled = renderer.mode == Mode.save && isSelected;
		}

		public override void OnClear ()
		{
			renderer=null;
			peek=null;
			input.onValidateInput -= OnValidateCodeKey;
		}

		public override void OnClick() {
			base.OnClick ();
			OnUpdate ();
			if (renderer.mode == Mode.save) {
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(input.gameObject, null);
			}
		}

		/// <summary>
		/// Accepts ASCII letters, digits, hyphen and space; any other character maps to char 0,
		/// which InputField treats as rejecting the key.
		/// </summary>
		private char OnValidateCodeKey (string input, int charIndex, char ch) {
			if (ch >= 'A' && ch <= 'Z') { // A-Z
				return ch;
			}
			if (ch >= 'a' && ch <= 'z') { // a-z
				return ch;
			}
			if (ch >= '0' && ch <= '9') { // 0-9
				return ch;
			}
			if (ch == '-') {
				return ch;
			}
			if (ch == ' ') {
				return ch;
			}
			return (char)0;
		}

		public void deleteFile() {
			peek.deleteFile();
			renderer.list.remove (this);
		}
	}

	public void show(Mode mode) {
		this.mode = mode;
		dlgRoot.SetActive (true);
		SavegameDialogRenderer.status = Status.open;

		list.clear ();
		List<SGItem> items = new List<SGItem>();
		foreach (SaveGame.Peek p in SaveGame.getPeeks()) {
			// Autosaves never appear when saving, and appear when loading only if the settings do
			// not hide them; peeks with an episode number above 1 are skipped.
			if (p.isAutosave && (mode == Mode.save || TheGameSettings.inst.hideAutoSave))
				continue;
			Debug.Log(GetType().Name + ".show.peek: " + p.basename);
			if (p.episodeNr > 1) {
				Debug.Log("--> skip, only episode 1 supported, dat is " + p.episodeNr);
				continue;
			}

			items.Add(new SGItem(this,p));
		}
		if (mode == Mode.save) {
			// An extra blank peek gives the player a new slot to save into.
			items.Add(new SGItem(this,new SaveGame.Peek()));
		}
		list.populateList (items.ToArray());
		toggleDelBtn.gameObject.SetActive (mode == Mode.load);
		tool = Tool.Select;
	}

	public void close() {
		dlgRoot.SetActive (false);
	}

	public static Status status = Status.initialized;

	public enum Status {
		initialized,
		open,
		confirmed,
		canceled
	}

	// Use this for initialization
	void Start () {
		status = Status.initialized;
		okBtn.interactable = false;
		close ();
	}

	// Update is called once per frame
	void Update () {
		var item = list.firstSelected as SGItem;

		if (item == null) {
			okBtn.interactable = false;
		} else {
			// Loading needs only a selection, while saving also needs a non-empty name.
			okBtn.interactable = (mode == Mode.load || item.input.text.Length > 0);
		}

		var cb = toggleDelBtn.colors;
		cb.normalColor = tool == Tool.Delete ? Color.red : Color.white;
		toggleDelBtn.colors = cb;
		// The OK button reuses the toggle's colour block, so it turns red along with the toggle in
		// delete mode.
		okBtn.colors = cb;
	}

	public void OnBtnOk() {
		var item = list.firstSelected as SGItem;
		if (item == null)
			return;
		// Deleting keeps the dialog open and leaves the status unchanged; only save and load close
		// it.
		if (tool == Tool.Delete) {
			item.deleteFile ();
		} else {
			if (mode == Mode.save) {
				SaveGame.current.label = item.input.text;
				SaveGame.save (item.peek.basename,true);
				SavegameDialogRenderer.status = Status.confirmed;
			} else {
				if (mode == Mode.load)
					SavegameDialogRenderer.status = SaveGame.load (item.peek.basename) ? Status.confirmed : Status.canceled;
			}
			close ();
		}
	}

	public void OnBtnCancel() {
		SavegameDialogRenderer.status = Status.canceled;
		close ();
	}

	public void OnToggleDel() {
		if (tool == Tool.Delete) {
			tool = Tool.Select;
		} else {
			tool = Tool.Delete;
		}
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (null);
	}
}
