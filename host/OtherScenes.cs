// The small scenes: Grave, MainFatalError and FullCredits, built as the engine's scene files
// would hold them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds three small scenes, each starting with Common for the camera, event system, game
/// definition and a scene definition with the meta menu, saving, inventory and screenshots turned
/// off, then adding a single canvas with its controller.
/// </summary>
public static class OtherScenes
{
	static void Common() {
		Ui.Obj("Main Camera").AddComponent<Camera>();
		Ui.EventSystem();
		MenuScene.GameDefinition();
		SceneDefinition sd = Ui.Obj("SceneDefinition").AddComponent<SceneDefinition>();
		sd.metaMenu = false;
		sd.canSave = false;
		sd.inventory = false;
		sd.screenshots = false;
	}

	public static void Grave() {
		Common();
		GameObject root = Ui.Canvas("GraveCanvas");
		Grave grave = root.AddComponent<Grave>();
		Ui.Button("Tombstone", root.transform, 0, 0, null, grave.OnClick, 400, 400);
		// A world object with a TextMesh rather than a canvas element; Program.Show prints
		// TextMesh text too.
		GameObject label = Ui.Obj("TombstoneText");
		TombstoneLabel tl = label.AddComponent<TombstoneLabel>();
		tl.textmesh = label.AddComponent<TextMesh>();
	}

	public static void MainFatalError() {
		Common();
		GameObject root = Ui.Canvas("FatalErrorCanvas");
		MainFatalError mfe = root.AddComponent<MainFatalError>();
		Ui.Label("FatalErrorText", root.transform, 0, 100, "", "menu.fatalError", 800, 60);
		Ui.Button("BackToMenu", root.transform, 0, -100, "mb.ok", mfe.OnClick);
	}

	public static void FullCredits() {
		Common();
		GameObject root = Ui.Canvas("CreditsCanvas");
		SlideshowCtrl ctrl = root.AddComponent<SlideshowCtrl>();
		GameObject stack = Ui.Rect("Slides", root.transform, 0, 0, 1280, 720);
		ViewStack views = stack.AddComponent<ViewStack>();
		string[] pages = { "credits.page1", "credits.page2", "credits.page3" };
		// Pages become Slide1 to Slide3 under the ViewStack, each holding a label for its text id.
		for (int i = 0; i < pages.Length; i++) {
			GameObject page = Ui.Rect("Slide" + (i + 1), stack.transform, 0, 0, 1280, 720);
			Ui.Label("Slide" + (i + 1) + "Text", page.transform, 0, 0, "", pages[i], 800, 300);
		}
		ctrl.slides = views;
		ctrl.btnPrev = Ui.Button("Prev", root.transform, -560, -320, "menu.prev", ctrl.onPrevious, 120, 40);
		ctrl.btnNext = Ui.Button("Next", root.transform, 560, -320, "menu.next", ctrl.onNext, 120, 40);
		ctrl.pageTurnSound = Ui.Clip("pageTurn");
		// Leaving the slideshow goes back to the main menu.
		ctrl.goToScene = MenuScene.Name;
	}
}
