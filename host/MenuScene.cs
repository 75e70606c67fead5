// The main menu scene, built as the engine's scene file would hold it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main menu scene: a camera, an event system, the shared game definition and a scene
/// definition that turns off the meta menu, saving, inventory, status bar and screenshots. Under
/// one MenuCanvas it creates a child canvas for each page: main, settings, picker, message box,
/// social network and promo code. Each page is stored in a MainMenu field so that MainMenu's
/// handlers can switch between them. Buttons take a text id and a MainMenu or SocialNetwork
/// handler, and the handlers are bound before the components they belong to receive their remaining
/// fields. GameDefinition is public because LevelScene and OtherScenes call it as well.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// Used as the game's mainMenuLevel, registered and loaded first by Program, and set as the
	/// scene FullCredits returns to.
	/// </summary>
	public const string Name = "MainMenu";

	/// <summary>The game's properties, held by a GameDefinition in every scene.</summary>
	public static void GameDefinition() {
		GameDefinition gd = Ui.Obj("GameDefinition").AddComponent<GameDefinition>();
		GameDefinition.GameProperties p = new GameDefinition.GameProperties();
		p.mainMenuLevel = Name;
		p.guiLevelName = GuiScene.Name;
		// One pack per language; each pack's code, display name and text file come from
		// Ui.LangFile for that code.
		p.translations.Add(new LangPack { code = "en", screenName = "English", textfile = Ui.LangFile("en") });
		p.translations.Add(new LangPack { code = "de", screenName = "Deutsch", textfile = Ui.LangFile("de") });
		// Each pointer's texture name is "pointer" plus a dot and the pointer name, so
		// "look.disabled" gives "pointer.look.disabled" and the empty name gives plain "pointer";
		// the zombie's pointerName "attack" is one of these.
		foreach (string n in new string[] { "", "loading", "drag", "cutscene", "confirm", "touch", "goto", "look", "look.disabled", "portal", "attack" }) {
			// Every cursor uses 16,16 as its hotspot.
			p.pointers.Add(new PointerData { name = n, texture = Ui.Blank("pointer" + (n.Length > 0 ? "." + n : "")), hotspot = new Vector2(16, 16) });
		}
		// These ids are the weaponID values LevelScene gives its characters, and "poker" and
		// "pokerHot" are also inventory item keys.
		p.weapons.Add(new Weapon(1) { id = "fist", hitChance = 0.8f, hitSound = Ui.Clip("fistHit") });
		p.weapons.Add(new Weapon(2) { id = "poker", hitChance = 0.9f, hitSound = Ui.Clip("pokerHit") });
		p.weapons.Add(new Weapon(3) { id = "pokerHot", hitChance = 1f, hitSound = Ui.Clip("pokerHotHit") });
		p.weapons.Add(new Weapon(1) { id = "claw", hitChance = 0.7f, hitSound = Ui.Clip("clawHit") });
		gd.properties = p;
	}

	public static void Build() {
		Ui.Obj("Main Camera").AddComponent<Camera>();
		Ui.EventSystem();
		GameDefinition();
		SceneDefinition sd = Ui.Obj("SceneDefinition").AddComponent<SceneDefinition>();
		// With every scene feature turned off, the menu shows no pause menu, inventory or health
		// bar from the GUI scene.
		sd.metaMenu = false;
		sd.canSave = false;
		sd.inventory = false;
		sd.statusBar = false;
		sd.screenshots = false;

		// A single pair of sprites is shared by every checkbox on the settings page.
		Sprite on = Ui.BlankSprite("checkboxOn"), off = Ui.BlankSprite("checkboxOff");
		GameObject root = Ui.Canvas("MenuCanvas");
		MainMenu mm = root.AddComponent<MainMenu>();
		SocialNetwork social = root.AddComponent<SocialNetwork>();
		Transform r = root.transform;

		// main page
		GameObject main = Ui.Canvas("canvasMain", r);
		Transform m = main.transform;
		// Main page buttons are spaced 50 apart, running from y 120 down to -180.
		Ui.Button("New", m, 0, 120, "menu.new", mm.OnBtnNew);
		mm.btnLoadButton = Ui.Button("Load", m, 0, 70, "menu.load", mm.OnBtnLoad);
		Ui.Button("Settings", m, 0, 20, "menu.settings", mm.OnBtnSettings);
		Ui.Button("Credits", m, 0, -30, "menu.credits", mm.OnBtnCredits);
		Ui.Button("DiscussOnline", m, 0, -80, "menu.discussOnline", mm.OnBtnDiscussOnline);
		social.socialSettingsLink1 = Ui.Button("SocialNetwork", m, 0, -130, "menu.socialNetwork", mm.OnBtnSocialNetwork);
		Ui.Button("Exit", m, 0, -180, "menu.exit", mm.OnBtnExit);
		// Four unlabelled 40 by 40 buttons sit in the screen corners at ±620, ±340, each calling
		// its own edge handler.
		Ui.Button("CornerOL", m, -620, 340, null, mm.OnEdgeClickOL, 40, 40);
		Ui.Button("CornerOR", m, 620, 340, null, mm.OnEdgeClickOR, 40, 40);
		Ui.Button("CornerUL", m, -620, -340, null, mm.OnEdgeClickUL, 40, 40);
		Ui.Button("CornerUR", m, 620, -340, null, mm.OnEdgeClickUR, 40, 40);
		GameObject version = Ui.Rect("VersionLabel", m, 500, -300, 260, 60);
		version.AddComponent<Text>();
		VersionLabelUpdateCheck vl = version.AddComponent<VersionLabelUpdateCheck>();
		// The version label is both a text and a button, so clicking it calls the update check's
		// OnClick.
		version.AddComponent<Button>().onClick.AddListener(vl.OnClick);
		GameObject teaser = Ui.Rect("NextEpisodeTeaser", m, -450, -250, 200, 120);
		mm.nextEpisodeTeaser = teaser.GetComponent<RectTransform>();
		teaser.AddComponent<Image>();
		NextEpisodeTeaserImg nt = teaser.AddComponent<NextEpisodeTeaserImg>();
		nt.slideNumber = 1;
		nt.code = "1";
		// Clicking the teaser triggers the teaser's own handler; MainMenu keeps only its
		// RectTransform.
		teaser.AddComponent<Button>().onClick.AddListener(nt.OnClick);
		GameObject teaserPart = Ui.Rect("NextEpisodeTeaserPart", teaser.transform, 0, 0, 200, 120);
		nt.slideCompos.Add(teaserPart.AddComponent<Image>());
		mm.canvasMain = main;

		// settings page
		GameObject settings = Ui.Canvas("canvasSettings", r);
		Transform s = settings.transform;
		Ui.Button("Language", s, 0, 220, "menu.language", mm.OnBtnSettings_Lang);
		Ui.Button("Feedback", s, 0, 170, "menu.allowFeedback", mm.OnBtnSettings_Feedback);
		// Each checkbox sits 130 to the right of its button, at the same height.
		mm.feedbackCheckbox = Ui.Checkbox("FeedbackCheckbox", s, 130, 170, on, off);
		mm.btnUpdate = Ui.Button("UpdateCheck", s, 0, 120, "menu.updateCheck", mm.OnBtnSettings_UpdateCheck);
		mm.updateCheckbox = Ui.Checkbox("UpdateCheckbox", s, 130, 120, on, off);
		Ui.Button("HDFX", s, 0, 70, "menu.hdfx", mm.OnBtnHDFX);
		mm.hdfxCheckbox = Ui.Checkbox("HDFXCheckbox", s, 130, 70, on, off);
		Ui.Button("HideAutoSave", s, 0, 20, "menu.hideAutoSave", mm.OnBtnAutoSave);
		mm.autosaveCheckbox = Ui.Checkbox("HideAutoSaveCheckbox", s, 130, 20, on, off);
		Ui.Button("Tutorial", s, 0, -30, "menu.tutorial", mm.OnBtnTutorial);
		mm.tutorialCheckbox = Ui.Checkbox("TutorialCheckbox", s, 130, -30, on, off);
		mm.btnScreenRes = Ui.Button("ScreenRes", s, 0, -80, "menu.screenRes", mm.OnBtnSettings_ScreenRes);
		Ui.Button("ResetSettings", s, 0, -130, "menu.resetConfig", mm.OnBtnSettings_Reset);
		mm.btnExploreSavegames = Ui.Button("ExploreSavegames", s, 0, -180, "menu.exploreSavegames", mm.OnBtnExploreSavegames);
		social.socialSettingsLink2 = Ui.Button("SocialNetworkSettings", s, 300, -180, "menu.socialNetwork", mm.OnBtnSocialNetwork);
		// Created with no text id and no handler, because the handler belongs to the
		// SelectableFeatureListItem added on the next line and is bound to it right after.
		Button puddle = Ui.Button("PuddleJump", s, 0, -230, null, null);
		SelectableFeatureListItem feature = puddle.gameObject.AddComponent<SelectableFeatureListItem>();
		feature.LID = "menu.puddleJump";
		puddle.onClick.AddListener(feature.OnClick);
		// Parented to the button, so 130,0 is taken relative to the button itself.
		Ui.Checkbox("PuddleJumpCheckbox", puddle.transform, 130, 0, on, off);
		// Each back button also carries a BackButton component; the settings and code pages return
		// to main, while the picker and social pages return to settings.
		Ui.Button("Back", s, 0, -290, "menu.back", mm.OnBtnBackToMain).gameObject.AddComponent<BackButton>();
		mm.canvasSettings = settings;

		// language and screen resolution picker
		GameObject picker = Ui.Canvas("canvasPicker", r);
		mm.txtPickerTitle = Ui.Label("PickerTitle", picker.transform, 0, 250, "");
		GameObject list = Ui.Rect("PickerList", picker.transform, 0, 100, 300, 200);
		ListMaker lm = list.AddComponent<ListMaker>();
		// The 300 by 40 row is the template ListMaker copies for each language or resolution
		// entry.
		GameObject proto = Ui.Rect("PickerItem", list.transform, 0, 0, 300, 40);
		proto.AddComponent<Text>();
		proto.AddComponent<Button>();
		lm.protoItem = proto;
		Ui.Button("PickerBack", picker.transform, 0, -290, "menu.back", mm.OnBtnBackToSettings).gameObject.AddComponent<BackButton>();
		mm.canvasPicker = picker;

		// message box
		GameObject box = Ui.Canvas("canvasMsgBox", r);
		mm.mbTitle = Ui.Label("MsgBoxTitle", box.transform, 0, 150, "");
		mm.mbText = Ui.Label("MsgBoxText", box.transform, 0, 50, "", null, 600, 120);
		mm.mbBtn1 = Ui.Button("MsgBoxButton1", box.transform, -120, -100, null, mm.OnBtnMB1);
		mm.mbBtn2 = Ui.Button("MsgBoxButton2", box.transform, 120, -100, null, mm.OnBtnMB2);
		mm.canvasMsgBox = box;

		// social network page
		GameObject socialPage = Ui.Canvas("canvasSocialNetwork", r);
		Transform sp = socialPage.transform;
		social.avatarImage = Ui.Rect("Avatar", m, 560, 300, 64, 64).AddComponent<RawImage>();
		social.defaultAvatar = Ui.Blank("defaultAvatar");
		social.offlineAvatar = Ui.Blank("offlineAvatar");
		GameObject services = Ui.Rect("PageServiceList", sp, 0, 0, 600, 400);
		// Sign-in, achievements and sign-out go straight to SocialNetwork's methods rather than
		// through MainMenu.
		Ui.Button("SignInGoogle", services.transform, 0, 50, "menu.socialNet.signIn", social.SignIn_Google);
		social.pageServiceList = services.GetComponent<RectTransform>();
		GameObject signedIn = Ui.Rect("PageSignedIn", sp, 0, 0, 600, 400);
		Transform si = signedIn.transform;
		social.bigAvatarImage = Ui.Rect("BigAvatar", si, 0, 120, 128, 128).AddComponent<RawImage>();
		social.bigUserName = Ui.Label("UserName", si, 0, 30, "");
		social.bigNetworkInfo = Ui.Label("NetworkInfo", si, 0, 0, "");
		Ui.Button("Achievements", si, 0, -50, "menu.socialNet.achievements", social.showProgress);
		Ui.Button("SignOut", si, 0, -100, "menu.socialNet.signOut", social.Signout);
		social.pageSignedIn = signedIn.GetComponent<RectTransform>();
		social.signInErrors = Ui.Label("SignInErrors", sp, 0, -200, "");
		Ui.Button("SocialBack", sp, 0, -290, "menu.back", mm.OnBtnBackToSettings).gameObject.AddComponent<BackButton>();
		mm.canvasSocialNetwork = socialPage;

		// promo code panel
		GameObject code = Ui.Canvas("canvasCode", r);
		GameObject field = Ui.Rect("CodeInput", code.transform, 0, 100, 400, 40);
		field.AddComponent<Image>();
		mm.codeInput = field.AddComponent<InputField>();
		// The code is submitted when editing ends, not through a button.
		mm.codeInput.onEndEdit.AddListener(mm.OnCodeEndEdit);
		mm.codeResult = Ui.Label("CodeResult", code.transform, 0, 40, "", null, 600, 40);
		mm.codeOk = Ui.Clip("codeOk");
		Ui.Button("CodeBack", code.transform, 0, -290, "menu.back", mm.OnBtnBackToMain).gameObject.AddComponent<BackButton>();
		mm.canvasCode = code;
	}
}
