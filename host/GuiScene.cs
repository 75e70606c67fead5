// The GUI scene that every scene with a SceneDefinition loads additively, built as the engine's
// scene file would hold it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the shared interface scene: an event system, a globals object with pixelation and a
/// death-cloud prefab, then one canvas each for the inventory, four mail renderers, the pause menu,
/// the health bar and the savegame dialog. Build runs top to bottom, and its helpers each create
/// objects and write them into the fields of the renderer that owns them. The inventory's item
/// renderers are collected in a dictionary keyed by item key so that the composition rule can refer
/// to them. Positions and sizes are offsets and pixel sizes relative to each parent rect, and the
/// inventory wrapper spans 1280 by 720.
/// </summary>
public static class GuiScene
{
	/// <summary>
	/// The engine key Program registers this scene under, and the value MenuScene stores as
	/// guiLevelName.
	/// </summary>
	public const string Name = "GUI";

	/// <summary>Every item key the scripts use.</summary>
	public static readonly string[] ItemKeys = {
		"glass", "glassFreshwater", "glassB1", "glassB2", "glassB3", "glassB4", "glassB5",
		"poker", "pokerHot", "goldbug", "stick", "skull", "chestnut", "zwille", "stone", "zwillStone"
	};

	public static void Build() {
		Ui.EventSystem();
		GameObject globals = Ui.Obj("TheGameGlobals");
		TheGameGlobals tgg = globals.AddComponent<TheGameGlobals>();
		globals.AddComponent<Pixelation>();
		// The prefab's holder is made inactive first, so the cloud sits in the scene without
		// running until TheGameGlobals clones it.
		tgg.deathCloudPrefab = DeathCloudPrefab();

		// inventory row
		GameObject inv = Ui.Canvas("Inventory");
		InventoryRenderer ir = inv.AddComponent<InventoryRenderer>();
		ir.soundPickup = Ui.Clip("pickup");
		ir.soundDrop = Ui.Clip("drop");
		// Placement values handed to InventoryRenderer, which lays out the slots itself; each slot
		// is built at 0,0 below.
		ir.startPos = new Vector2(-560, -320);
		ir.gap = 10;
		GameObject wrapper = Ui.Rect("InventoryList", inv.transform, 0, 0, 1280, 720);
		ir.listWrapper = wrapper;
		Dictionary<string, InventoryItemRenderer> items = new Dictionary<string, InventoryItemRenderer>();
		// One 64 by 64 slot per key, named "Item_" plus the key; LevelExtras' tutorial arrows find
		// the stick slot by the name "Item_stick".
		foreach (string key in ItemKeys) {
			GameObject slot = Ui.Rect("Item_" + key, wrapper.transform, 0, 0, 64, 64);
			slot.AddComponent<Image>().sprite = Ui.BlankSprite("inventory." + key);
			InventoryItemRenderer iir = slot.AddComponent<InventoryItemRenderer>();
			iir.itemKey = key;
			// The indexer overwrites on a repeated key, so a duplicate in ItemKeys would leave
			// only its last slot reachable here.
			items[key] = iir;
		}
		ir.compositionRules = new List<InventoryRenderer.CompositionRule>();
		// Dragging the stone onto the slingshot item yields zwillStone, with respectOrder off;
		// Rule marks both inputs as lost.
		ir.compositionRules.Add(Rule(items["stone"], items["zwille"], false, items["zwillStone"]));

		// dialogue, overlays and chapter titles
		Mails("DialogRenderer", new string[] { "info" }, 0, -250, 0);
		// System messages come translated already, with a path or a time as their body; they are
		// notices that hide by themselves.
		MailRenderer sys = Mails("SystemRenderer", new string[] { "sys" }, 0, -250, 3);
		sys.translateBody = false;
		sys.translateSubject = false;
		// The overlay panel is centred and takes both "over" and "letter" mails, so the sign's
		// letter in LevelScene appears here, while "info" mails such as the chest's go to
		// DialogRenderer.
		Mails("OverlayRenderer", new string[] { "over", "letter" }, 0, 0, 0);
		// Chapter titles sit 100 above centre and hide by themselves after the 3 passed as
		// autoHide.
		Mails("ChapterRenderer", new string[] { "chapter" }, 0, 100, 3);

		// pause menu
		GameObject meta = Ui.Canvas("MetaMenu");
		MetaMenuRenderer mmr = meta.AddComponent<MetaMenuRenderer>();
		// An unlabelled 60 by 60 button near the top right; its GameObject, not the Button, is
		// what the renderer keeps.
		mmr.inGameButton = Ui.Button("PauseButton", meta.transform, 600, 320, null, mmr.OnInGameButton, 60, 60).gameObject;
		GameObject overlay = Ui.Rect("MetaMenuOverlay", meta.transform, 0, 0, 400, 300);
		overlay.AddComponent<Image>();
		Ui.Button("Continue", overlay.transform, 0, 60, "menu.continue", mmr.OnBtnContinue);
		mmr.saveButton = Ui.Button("Save", overlay.transform, 0, 0, "menu.save", mmr.OnBtnSave);
		Ui.Button("ExitToMenu", overlay.transform, 0, -60, "menu.exitToMenu", mmr.OnBtnExit);
		mmr.overlayRoot = overlay;

		// health bar
		GameObject status = Ui.Canvas("Status");
		StatusRenderer sr = status.AddComponent<StatusRenderer>();
		GameObject bar = Ui.Rect("StatusBar", status.transform, -560, 300, 40, 40);
		sr.statusBarRoot = bar;
		// A 32 by 32 mask inside the 40 by 40 bar; Program.Show reports its sizeDelta.y against
		// healthMaskFullSize.
		sr.healthMask = Ui.Rect("HealthMask", bar.transform, 0, 0, 32, 32).GetComponent<RectTransform>();
		// Turning off raycastTarget keeps the mask image from taking clicks meant for what lies
		// beneath it.
		sr.healthMask.gameObject.AddComponent<Image>().raycastTarget = false;

		SavegameDialog();
	}

	/// <summary>
	/// Every rule built here consumes both inputs and yields exactly one win item; only the order
	/// flag varies.
	/// </summary>
	static InventoryRenderer.CompositionRule Rule(InventoryItemRenderer drag, InventoryItemRenderer drop, bool respectOrder, InventoryItemRenderer win) {
		InventoryRenderer.CompositionRule rule = new InventoryRenderer.CompositionRule();
		rule.dragItem = drag;
		rule.dropItem = drop;
		rule.respectOrder = respectOrder;
		rule.looseDragItem = true;
		rule.looseDropItem = true;
		// Relies on CompositionRule creating winItems itself, since the list is never assigned
		// here.
		rule.winItems.Add(win);
		return rule;
	}

	/// <summary>
	/// Each renderer gets an 800 by 160 panel at x,y, with a 30-high title 50 above its centre and
	/// a 90-high body 10 below it; autoHide is 0 for dialog and overlay and 3 for system and
	/// chapter.
	/// </summary>
	static MailRenderer Mails(string name, string[] types, float x, float y, float autoHide) {
		GameObject go = Ui.Canvas(name);
		MailRenderer mr = go.AddComponent<MailRenderer>();
		mr.typeFilter = types;
		mr.autoHide = autoHide;
		GameObject panel = Ui.Rect(name + "Panel", go.transform, x, y, 800, 160);
		// The panel's CanvasGroup is what Program.HiddenByCanvas checks, treating an alpha of 0 or
		// less as hidden.
		panel.AddComponent<CanvasGroup>();
		panel.AddComponent<Image>();
		mr.rootLayer = panel;
		mr.titleTextfield = Ui.Label(name + "Title", panel.transform, 0, 50, "", null, 760, 30);
		mr.textfield = Ui.Label(name + "Text", panel.transform, 0, -10, "", null, 760, 90);
		mr.openSound = Ui.Clip("mailOpen");
		mr.closeSound = Ui.Clip("mailClose");
		mr.speechBubble = Ui.Blank("speechBubble");
		return mr;
	}

	/// <summary>A prefab: kept under an inactive holder, so only its clones run.</summary>
	static GameObject DeathCloudPrefab() {
		GameObject prefabs = Ui.Obj("Prefabs");
		prefabs.SetActive(false);
		GameObject dc = Ui.Obj("DeathCloud", prefabs.transform);
		dc.AddComponent<ParticleSystem>();
		dc.AddComponent<AudioSource>().clip = Ui.Clip("deathCloud", 1);
		DeathCloud cloud = dc.AddComponent<DeathCloud>();
		cloud.colors = new Color[] { Color.red, Color.green, Color.blue };
		cloud.currentGradient = new Gradient();
		// The light fades linearly, from 1 at time 0 to 0 at time 1.
		cloud.lightCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		Ui.Obj("DeathCloudLight", dc.transform).AddComponent<Light>();
		return dc;
	}

	/// <summary>Anchored and pivoted at its parent's top centre, for lists that grow downwards.</summary>
	static RectTransform Top(GameObject go) {
		RectTransform rt = go.GetComponent<RectTransform>();
		// The chained assignment gives anchorMin, anchorMax and pivot the same value, (0.5, 1).
		rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 1);
		return rt;
	}

	static void SavegameDialog() {
		GameObject go = Ui.Canvas("SavegameDialog");
		SavegameDialogRenderer sdr = go.AddComponent<SavegameDialogRenderer>();
		GameObject dlg = Ui.Rect("SavegameDialogRoot", go.transform, 0, 0, 900, 600);
		dlg.AddComponent<Image>();
		sdr.dlgRoot = dlg;
		GameObject scroll = Ui.Rect("SavegameList", dlg.transform, 0, 40, 860, 440);
		scroll.AddComponent<ScrollRect>();
		ListMaker2 list = scroll.AddComponent<ListMaker2>();
		GameObject container = Ui.Rect("SavegameListContainer", scroll.transform, 0, 0, 860, 440);
		// The container is top-anchored so that rows added by ListLayout, 4 apart, stack downwards
		// from its upper edge.
		list.container = Top(container);
		container.AddComponent<ListLayout>().space = 4;
		// The 840 by 80 row built inside the container is handed to ListMaker2 as its template.
		GameObject proto = Ui.Rect("SavegameItem", container.transform, 0, 0, 840, 80);
		Top(proto);
		proto.AddComponent<Image>();
		GameObject label = Ui.Rect("label", proto.transform, -100, 15, 400, 30);
		label.AddComponent<RawImage>();
		// The label's input field covers its child labelText; Program.EditedAbove therefore skips
		// that Text, and Show reports the field as an input instead.
		label.AddComponent<InputField>();
		Ui.Label("labelText", label.transform, 0, 0, "", null, 400, 30);
		Ui.Label("subLabel", proto.transform, -100, -20, "", null, 400, 30);
		GameObject thumb = Ui.Rect("thumb", proto.transform, -350, 0, 120, 68);
		thumb.AddComponent<RawImage>();
		Ui.Rect("triImg", thumb.transform, 40, 20, 30, 30).AddComponent<RawImage>();
		Ui.Label("episodeNr", thumb.transform, 40, 20, "", null, 30, 30);
		list.itemPrototype = proto;
		sdr.list = list;
		sdr.okBtn = Ui.Button("SavegameOk", dlg.transform, 300, -260, null, sdr.OnBtnOk);
		sdr.toggleDelBtn = Ui.Button("SavegameDelete", dlg.transform, 0, -260, "menu.sgdlg.delete", sdr.OnToggleDel);
		Ui.Button("SavegameCancel", dlg.transform, -300, -260, "mb.cancel", sdr.OnBtnCancel);
		// Three colours handed to the dialog for its episode markers.
		sdr.episodeColors = new Color[] { Color.gray, Color.green, Color.yellow };
	}
}
