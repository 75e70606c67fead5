// The level's tutorial hints and bindings, built as the engine's scene file would hold them.
using UnityEngine;

public static class LevelExtras
{
	public static void Build() {
		Camera cam1 = GameObject.Find("Camera1").GetComponent<Camera>();
		Camera cam2 = GameObject.Find("Camera2").GetComponent<Camera>();

		// tutorial: the stick from the woodpile shows the item hint, inspecting it the drop hint
		LevelScene.Hotspot("Woodpile", new Vector3(-1, 0.5f, 1.5f), "guid-woodpile").getItemKey = "stick";
		GameObject hints = Ui.Canvas("Tutorials");
		CaveTutorialTrigger ctt = Ui.Obj("TutorialTrigger").AddComponent<CaveTutorialTrigger>();
		TutArrow arrow = Hint<TutArrow>("TutItem", hints.transform, "level.tutItem");
		arrow.byName = "Item_stick";
		arrow.offset2D = new Vector2(0, 70);
		ctt.tutorialItem = arrow;
		TutPanel drop = Hint<TutPanel>("TutDrop", hints.transform, "level.tutDrop");
		TutArrow dropArrow = Hint<TutArrow>("TutDropArrow", hints.transform, null);
		Ui.Label("TutDropArrowText", dropArrow.transform, 0, 0, "\u25BC");
		dropArrow.byName = "Item_stick";
		dropArrow.offset2D = new Vector2(0, 50);
		drop.bind.Add(dropArrow);
		ctt.tutorialDrop = drop;
		// the cave's walk and continue hints; no story event of this level shows them
		ctt.tutorialWalk = Hint<TutorialDisplayObject>("TutWalk", hints.transform, null);
		ctt.tutorialWalkCamera = cam1;
		ctt.tutorialContinue = Hint<TutorialDisplayObject>("TutContinue", hints.transform, null);
		ctt.tutorialContinueCamera = cam2;

		// bindings: the torch by the HD setting, sounds by the camera views, the poker's glow by
		// the inventory, the quiet clearing by the enemies, the sign's lamp by the sign
		GameObject torch = Ui.Obj("Torch");
		torch.transform.position = new Vector3(-4, 1.5f, 1);
		BindHDEffects hd = torch.AddComponent<BindHDEffects>();
		hd.targets.Add(torch.AddComponent<Light>());
		hd.targets.Add(Ui.Obj("TorchFlame", torch.transform).AddComponent<ParticleSystem>());

		AudioSource brook = Sound("Brook", new Vector3(5, 0, 9));
		BindToCameras btc = brook.gameObject.AddComponent<BindToCameras>();
		btc.cameras.Add(cam2);
		btc.components.Add(brook);
#pragma warning disable CS0618 // the level keeps its one BindToCamera, as the scene file does
		BindToCamera birds = cam1.gameObject.AddComponent<BindToCamera>();
#pragma warning restore CS0618
		birds.components.Add(Sound("Birds", new Vector3(0, 3, -6)));

		Transform pokerInHand = GameObject.Find("PokerInHand").transform;
		BindToInventory bti = Ui.Obj("PokerGlowBinding").AddComponent<BindToInventory>();
		bti.items.Add("poker");
		bti.targets.Add(Ui.Obj("PokerGlow", pokerInHand).AddComponent<Light>());

		GameObject quiet = Ui.Obj("QuietClearing");
		BindToEnemies bte = quiet.AddComponent<BindToEnemies>();
		bte.than = 0;
		bte.targets.Add(Sound("Crickets", new Vector3(-3, 0, -3)));

		BindToBehaviour btb = Ui.Obj("SignLampBinding").AddComponent<BindToBehaviour>();
		btb.sources.Add(GameObject.Find("Sign").GetComponent<TouchablePointOfInterest>());
		GameObject lamp = Ui.Obj("SignLamp");
		lamp.transform.position = new Vector3(-1.5f, 2, -4);
		btb.targets.Add(lamp.AddComponent<Light>());

		// a spyglass whose cutscene zooms on the portal until confirm or Escape
		GameObject zoom = Ui.Obj("PortalZoom");
		zoom.transform.position = new Vector3(6, 3, -10);
		zoom.transform.rotation = Quaternion.Euler(20, 0, 0);
		zoom.AddComponent<Camera>().enabled = false;
		FeaturedTouchablePointOfInterest spyglass = LevelScene.Hotspot("Spyglass", new Vector3(1.5f, 0.5f, 1), "guid-spyglass");
		spyglass.playScene = spyglass.gameObject.AddComponent<Cutscene>();
		spyglass.gameObject.AddComponent<CA_ZoomCam>().zoomCam = zoom.AddComponent<ZoomCam>();
	}

	static T Hint<T>(string name, Transform canvas, string lid) where T : TutorialDisplayObject {
		GameObject go = Ui.Rect(name, canvas, 0, 0, 400, 60);
		if (lid != null) Ui.Label(name + "Text", go.transform, 0, 0, "", lid, 400, 60);
		return go.AddComponent<T>();
	}

	static AudioSource Sound(string name, Vector3 pos) {
		GameObject go = Ui.Obj(name);
		go.transform.position = pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Ui.Clip(name.ToLowerInvariant(), 4);
		source.loop = true;
		return source;
	}
}
