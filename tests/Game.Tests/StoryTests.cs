// The story's hotspots and sequences (J27-J31), played in this process on the objects their
// scenes would hold, with the player's clicks, drops and reading of the lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StoryTests
{
	// Settings and prefs of in-process runs go to a home of the test's own.
	sealed class Home : IDisposable
	{
		readonly Play play = new Play();
		readonly string old = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		public Home() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", play.Home); }
		public void Dispose() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", old); play.Dispose(); }
	}

	static void Scene(Action build, LangPack pack = null) {
		Game.mode = Game.Mode.InGame;
		SaveGame.current = new SaveGame();
		SaveGame.isLoading = false;
		Play.Scene(() => {
			MenuScene.GameDefinition();
			Game.props = Object.FindObjectOfType<GameDefinition>().properties;
			Game.props.guiLevelName = string.Empty; // no GUI scene: the test reads the lines itself
			if (pack != null) Game.props.translations.Add(pack);
			Lang.code = pack != null ? pack.code : "en";
			new GameObject("Main Camera").AddComponent<Camera>();
			new GameObject("AstarPath").AddComponent<AstarPath>();
			build();
		});
		Engine.Run(0.1f);
	}

	static GameObject Obj(string name, float x = 0, float z = 0, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.position = new Vector3(x, 0, z);
		return go;
	}

	static T Spot<T>(string name, float x = 0, float z = 0) where T : Component {
		GameObject go = Obj(name, x, z);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	static Character Walker(string name, float x, float z, bool player = false, params string[] states) {
		GameObject go = Obj(name, x, z);
		go.AddComponent<CharacterController>();
		Animator a = go.AddComponent<Animator>();
		foreach (string s in new[] { "idle", "walk", "talk" }) a.AddState(s, 1, true);
		foreach (string s in states) a.AddState(s, 1);
		a.AddParameter("returnToIdle", AnimatorControllerParameterType.Bool);
		Character c = go.AddComponent<Character>();
		c.isPlayer = player;
		c.anim = a;
		return c;
	}

	static AudioSource Sfx(string name, GameObject on = null) {
		AudioSource a = (on ?? Obj(name)).AddComponent<AudioSource>();
		a.playOnAwake = false;
		a.clip = Ui.Clip(name);
		return a;
	}

	static TutorialDisplayObject Hint(string name) { return Obj(name).AddComponent<TutorialDisplayObject>(); }

	// As MouseInput hands them on: only in game, only to enabled touchables.
	static void Click(Component on) { Drop(null, on); }

	static void Drop(string item, Component on) {
		Assert.Equal(Game.Mode.InGame, Game.mode);
		foreach (Touchable t in on.GetComponents<Touchable>()) {
			if (!t.enabled || !t.canClick) continue;
			if (item == null) t.onClick();
			else if (t.canDrop) t.onDropItem(item);
		}
		Engine.Run(0.2f);
	}

	// The player reads every line on screen; returns their keys.
	static string[] Read(float then = 0.2f) {
		List<string> read = new List<string>();
		foreach (Mail m in SaveGame.current.mailbox) {
			if (m.read) continue;
			m.read = true;
			read.Add(m.bodyLID);
			Debug.Log("(reads) " + m.speakerName + ": " + Lang.get(m.bodyLID));
		}
		SaveGame.current.clearCache();
		Engine.Run(then);
		return read.ToArray();
	}

	static Inventory.Item Item(string key) { return Inventory.Item.byKey(key); }

	[Fact]
	public void J27_PrologueChalkDaggerAndPrayerGoOnToThePilot() {
		using (new Home()) {
			Engine.RegisterScene("00-Pilot-Start", () => Obj("PilotLevel"));
			Kreide chalk = null; Dolch dagger = null; Indianer figure = null;
			TutorialDisplayObject hint = null, hintMore = null;
			AudioSource music = null, breath = null;
			Scene(() => {
				Obj("kreidekreis"); Obj("Dolch-Hand"); Sfx("sfxKreide"); Sfx("sfxZombie");
				breath = Sfx("sfxAtem");
				music = Sfx("sfxMusic");
				music.playOnAwake = true;
				hint = Hint("HintClick"); hintMore = Hint("HintClickMore");
				chalk = Obj("Kreide", 1).AddComponent<Kreide>();
				chalk.gameObject.AddComponent<SphereCollider>();
				chalk.gameObject.AddComponent<MeshRenderer>();
				chalk.tutorialClick = hint;
				chalk.tutorialClickMore = hintMore;
				dagger = Spot<Dolch>("Dolch", 1, 1);
				dagger.tutorialClickMore = hintMore;
				figure = Walker("Character", 0, 0, true, "holdKnife").gameObject.AddComponent<Indianer>();
			});
			Assert.False(GameObject.Find("kreidekreis") || GameObject.Find("Dolch-Hand"));
			Click(dagger);
			Assert.Equal(new[] { "prayerEast" }, Read());
			Assert.True(hint.gameObject.activeSelf);
			Click(chalk);
			Engine.Run(0.5f);
			Assert.False(hint.gameObject.activeSelf);
			Assert.True(GameObject.Find("kreidekreis") && dagger.enabled);
			Assert.False(chalk.GetComponent<MeshRenderer>().enabled || chalk.GetComponent<SphereCollider>().enabled);
			Assert.Equal(new[] { "prayerSouth" }, Read());
			Assert.True(hintMore.gameObject.activeSelf);
			Click(dagger);
			Engine.Run(0.8f);
			Assert.True(GameObject.Find("Dolch-Hand") && figure.enabled && breath.isPlaying && !dagger.gameObject.activeSelf);
			Assert.True(figure.GetComponent<Character>().isState("holdKnife"));
			Assert.Equal(new[] { "prayerWest" }, Read());
			Click(figure);
			Engine.Run(1.2f);
			Assert.True(music.volume == 0 && !music.isPlaying);
			Assert.Equal(new[] { "prayerNorth" }, Read(0.1f));
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Engine.Run(2);
			Assert.Equal("00-Pilot-Start", SceneManager.GetActiveScene().name);
			Assert.Equal("chapterTitlePilot", SaveGame.current.mailbox.Last().bodyLID);
		}
	}

	[Fact]
	public void J28_CaveStickOnTheCandleOpensTheCage() {
		using (new Home()) {
			Hoehlenkerze candle = null; CaveTutorialTrigger tut = null;
			GameObject cage = null, cageOpen = null;
			NodeLink link = null;
			Scene(() => {
				Walker("Player", 0, 0, true);
				Obj("BeweglicheKerze").AddComponent<MeshRenderer>();
				Obj("BewegteKerze").AddComponent<MeshRenderer>().enabled = false;
				Obj("Feuer").AddComponent<ParticleSystem>().duration = 10;
				cage = Obj("cage"); cageOpen = Obj("cageOpen");
				link = Obj("CageLinks").AddComponent<NodeLink>();
				link.deleteConnection = true;
				tut = Obj("CaveTutorial").AddComponent<CaveTutorialTrigger>();
				tut.tutorialItem = Hint("HintItem"); tut.tutorialDrop = Hint("HintDrop");
				tut.tutorialWalk = Hint("HintWalk"); tut.tutorialContinue = Hint("HintContinue");
				tut.tutorialWalkCamera = Obj("WalkCam").AddComponent<Camera>();
				candle = Spot<Hoehlenkerze>("Hotspot_Kerzen", 1);
				Sfx("fire", candle.gameObject);
				candle.cage2 = cageOpen; candle.undeleteLinks = link.gameObject; candle.tutorial = tut;
			});
			SaveGame.fireSaveGameLoadNotification();
			SaveGame.fireSaveGameLoadNotification();
			Assert.Equal(new[] { "cave.intro" }, Read());
			Assert.False(cageOpen.activeSelf);
			Item("stick").pickup();
			Engine.Run(1);
			Assert.True(tut.tutorialItem.gameObject.activeSelf);
			Item("stick").inspect();
			Engine.Run(1);
			Assert.True(tut.tutorialDrop.gameObject.activeSelf && !tut.tutorialItem.gameObject.activeSelf);
			Drop("stick", candle);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.False(GameObject.Find("BeweglicheKerze").GetComponent<Renderer>().enabled || tut.tutorialDrop.gameObject.activeSelf);
			Assert.True(GameObject.Find("BewegteKerze").GetComponent<Renderer>().enabled && Item("stick").wasDropped);
			Assert.Equal(new[] { "cave.stick.used" }, Read());
			Assert.True(GameObject.Find("Feuer").GetComponent<ParticleSystem>().isPlaying && candle.GetComponent<AudioSource>().isPlaying);
			Engine.Run(7);
			Assert.False(GameObject.Find("Feuer").GetComponent<ParticleSystem>().isPlaying);
			Assert.Equal(new[] { "cave.cageopen" }, Read());
			Assert.True(cageOpen.activeSelf && !cage.activeSelf && !candle.gameObject.activeSelf && !link.deleteConnection);
			Assert.Equal(Game.Mode.InGame, Game.mode);
			Assert.True(tut.tutorialWalk.gameObject.activeSelf);
			tut.tutorialWalkCamera.enabled = false;
			Engine.Run(0.1f);
			Assert.True(tut.tutorialContinue.gameObject.activeSelf && !tut.tutorialWalk.gameObject.activeSelf);
		}
	}

	static Crow Crow(Crow.Role role) {
		GameObject go = Obj("Crow" + role);
		Obj("Bird", 0, 0, go);
		go.AddComponent<BoxCollider>();
		Crow c = go.AddComponent<Crow>();
		c.role = role;
		return c;
	}

	static bool Shown(Crow c) { return c.transform.GetChild(0).gameObject.activeSelf; }

	[Fact]
	public void J29_WoodsTalksGoldbugAndTheDramaEndInTheCredits() {
		using (new Home()) {
			Engine.RegisterScene("FullCredits", OtherScenes.FullCredits);
			WoodwifeHouse wife = null; WoodmanCreek man = null; Character manHome = null, wifeHome = null;
			FeaturedTouchablePointOfInterest door = null, creek = null, bug = null;
			GoldhouseSkull skull = null; CliffClouds cliff = null; Crow[] crows = null;
			Scene(() => {
				Walker("Player", 0, 0, true, "throw");
				wife = Walker("Woodwife", 1.5f, 0, false, "broom").gameObject.AddComponent<WoodwifeHouse>();
				wife.broomDust = Obj("BroomDust", 0, 0, wife.gameObject).AddComponent<ParticleSystem>();
				wife.broom = Obj("Broom", 0, 0, wife.gameObject);
				door = Spot<WoodwifeDoor>("WoodwifeDoor", 1.5f, 1.5f);
				door.followUps.Add(wife);
				man = Walker("Woodman", -1.5f, 0, false, "washing").gameObject.AddComponent<WoodmanCreek>();
				man.turnToRiver = Obj("River", -3);
				man.exitNode = Obj("CreekExit", -1.5f, -6).transform;
				man.playerSidePosition = Obj("CreekSide", -0.5f, 0.5f).transform;
				man.creekcave = Obj("CreekCave").AddComponent<AchievementTrigger>();
				creek = Spot<FeaturedTouchablePointOfInterest>("Creek", -1, -1);
				creek.followUps.Add(man);
				Obj("bag");
				skull = Spot<GoldhouseSkull>("GoldhouseSkull", 0, 2);
				skull.playerPos = Obj("SkullShotPos", 0, 1).transform;
				skull.shootSound = Sfx("shoot"); skull.dropSound = Sfx("skullDrop");
				cliff = Spot<CliffClouds>("CliffClouds", 0, -1);
				cliff.gotoPos = Obj("CliffEdge", 0.5f, -1).transform;
				cliff.lookAtPos = Obj("CliffView", 0, -3).transform;
				cliff.throwSound = Sfx("throw");
				cliff.bugHotSpot = bug = Spot<FeaturedTouchablePointOfInterest>("Goldbug", 1, -1.5f);
				bug.getItemKey = "goldbug";
				bug.enabled = false;
				crows = new[] { Crow(global::Crow.Role.TalkedToWife), Crow(global::Crow.Role.GotBug), Crow(global::Crow.Role.Drama) };
				manHome = Walker("WoodmanHouse", 4, 8);
				manHome.gameObject.AddComponent<WoodmanHouse>();
				wifeHome = Walker("WoodwifeHouse", 5, 6);
				wifeHome.gameObject.AddComponent<WoodwifeHouseDrama>();
				GameObject drama = Obj("Wooddrama");
				CA_Wooddrama act = drama.AddComponent<CA_Wooddrama>();
				act.man = manHome; act.woman = wifeHome;
				act.infrontHouse = Obj("InfrontHouse", 5, 5).transform;
				act.atHouseDoor = Obj("HouseDoor", 6, 6).transform;
				act.atHouseDoor.gameObject.AddComponent<NodeLink>().deleteConnection = true;
				act.playerPos = Obj("DramaPos", 3, 2).transform;
				act.doorSound = Sfx("door"); act.scream = Sfx("scream"); act.crowsound = Sfx("crows");
				GoldhausDramaTrigger trigger = Spot<GoldhausDramaTrigger>("DramaTrigger", 3, 3);
				trigger.GetComponent<BoxCollider>().isTrigger = true;
				trigger.cutscene = drama.AddComponent<Cutscene>();
				Obj("SceneDefinition").AddComponent<SceneDefinition>();
			});
			Engine.Run(1.2f);
			Assert.False(manHome.gameObject.activeSelf || wifeHome.gameObject.activeSelf || crows.Any(Shown));
			Click(wife);
			Assert.Empty(Read());
			Click(door);
			Assert.Equal(new[] { "wood.goldhouseDoor.c" }, Read());
			Click(wife);
			Assert.Equal("woodwife.dlg.1.16c", Read().Last());
			Assert.True(Shown(crows[0]) && wife.GetComponent<Character>().isState("broom"));
			Click(creek);
			Click(man);
			Assert.Equal("woodman.dlg.3.11p", Read().Last());
			foreach (string item in new[] { "chestnut", "zwille", "zwillStone" }) Item(item).pickup();
			Drop("zwille", skull);
			Assert.Equal(new[] { "wood.tryZwille" }, Read());
			Drop("chestnut", skull);
			Engine.Run(3);
			Assert.Equal(new[] { "wood.tryChestnut" }, Read());
			Assert.True(Item("chestnut").wasDropped && Item("zwillStone").currentlyCarrying);
			Drop("zwillStone", skull);
			Engine.Run(4);
			Assert.Equal(new[] { "wood.getSkull" }, Read());
			Assert.True(Item("skull").currentlyCarrying && !skull.enabled && skull.transform.position.y < -1.9f);
			Drop("skull", cliff);
			Engine.Run(4);
			Assert.Equal(new[] { "wood.throwSkull" }, Read());
			Assert.True(bug.enabled && Item("skull").wasDropped);
			Click(bug);
			Assert.True(Item("goldbug").currentlyCarrying && Shown(crows[1]) && !Shown(crows[2]));
			Drop("goldbug", man);
			Assert.Equal(new[] { "woodman.dlg.4.1c", "woodman.dlg.4.2c", "woodman.dlg.4.3c" }, Read());
			Assert.False(GameObject.Find("bag"));
			Engine.Run(5);
			Assert.True(WoodmanHouse.comingHome && manHome.gameObject.activeSelf && wifeHome.gameObject.activeSelf && Shown(crows[2]));
			Assert.False(man.gameObject.activeSelf || wife.gameObject.activeSelf);
			Assert.Equal(Game.Mode.InGame, Game.mode);
			Character.player.goToPosition(new Vector3(3, 0, 3));
			Engine.Run(4);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.Equal(8, Read(2.5f).Length);
			Assert.Equal(new[] { "wooddrama.dlg.8m", "wooddrama.dlg.9w" }, Read(4));
			Assert.False(manHome.gameObject.activeSelf);
			Assert.Equal("wooddrama.dlg.15p", Read(3).Last());
			Assert.Equal("FullCredits", SceneManager.GetActiveScene().name);
			Assert.True(GameObject.Find("Slide3") && CreditsClosingSequence.reachedEpisodeOnce("1"));
		}
	}

	[Fact]
	public void J30_WoodhouseWaterWakesTheWifeWhoLetsThePlayerLeave() {
		using (new Home()) {
			Engine.RegisterScene("02-Village", () => Obj("VillageLevel"));
			Bucket bucket = null; ButterflyWin butterfly = null; Fire fire = null; WoodwifeInHouse bed = null;
			WoodwifeInHouseFree wife = null; WoodhouseDoor door = null; FeaturedTouchablePointOfInterest cocoonSpot = null;
			GameObject zombie = null;
			Scene(() => {
				Walker("Player", 0, 0, true);
				bucket = Spot<Bucket>("Bucket", 1, 0);
				butterfly = Spot<ButterflyWin>("ButterflyWin", -1, 0);
				fire = Spot<Fire>("Fire", 0, 1);
				bed = Spot<WoodwifeInHouse>("WifeBed", 1, 1);
				bed.wife = Walker("Woodwife", 1.5f, 1.5f, false, "sleep");
				wife = bed.wife.gameObject.AddComponent<WoodwifeInHouseFree>();
				bed.playerPositionOnAwake = Obj("BedSide", 0.5f, 1).transform;
				GameObject cocoon = Obj("Cocoon", -1, 1, Obj("CocoonPivot", -1, 1));
				cocoon.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
				cocoon.AddComponent<UVAnimation>();
				cocoonSpot = Spot<FeaturedTouchablePointOfInterest>("CocoonHotspot", -1, 1);
				cocoon.AddComponent<Cocoon>().inspectionHotspot = cocoonSpot;
				zombie = Walker("Zombie", -6, -6).gameObject;
				zombie.AddComponent<Enemy>();
				door = Spot<WoodhouseDoor>("WoodhouseDoor", 0, -1);
				door.wife = bed.wife;
			});
			Item("glass").pickup(); Item("poker").pickup();
			Click(bed);
			Drop("glass", bucket);
			Assert.True(Item("glassFreshwater").currentlyCarrying && Item("glass").wasDropped);
			Drop("glassFreshwater", butterfly);
			Assert.Equal(new[] { "woodhouse.wife.sleeping", "woodhouse.butterwin.water" }, Read());
			Assert.True(bed.wife.isState("sleep") && !wife.enabled);
			Drop("glassFreshwater", bed);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.True(Item("glass").currentlyCarrying && !bed.GetComponent<BoxCollider>().enabled);
			Engine.Run(2.5f);
			Assert.Equal("woodhouse.wife.dlg.1.3A.2c", Read().Last());
			Assert.True(WoodwifeInHouse.isAwoken && wife.enabled && bed.wife.isIdle);
			Click(wife);
			Assert.Equal(new[] { "woodhouse.wife.dlg.2.1Ac" }, Read());
			Click(wife);
			Click(door);
			Assert.Equal(new[] { "woodhouse.wife.dlg.2.1Bc", "woodhouse.door" }, Read());
			zombie.SetActive(false);
			Engine.Run(0.1f);
			Click(wife);
			Assert.Equal(new[] { "woodhouse.wife.dlg.3.1c", "woodhouse.wife.dlg.3.2A.1p" }, Read());
			Click(cocoonSpot);
			Click(wife);
			Assert.Equal("woodhouse.wife.dlg.3.2B.5c", Read().Last());
			Click(wife);
			Assert.Equal(new[] { "woodhouse.wife.dlg.4.1p", "woodhouse.wife.dlg.4.2c" }, Read());
			Drop("glass", butterfly);
			Assert.True(Item("glassB1").currentlyCarrying && !butterfly.gameObject.activeSelf);
			for (int i = 0; i < 5; i++) ButterflyWin.addButterflyToJar();
			Assert.True(Item("glassB5").currentlyCarrying && Item("glassB4").wasDropped);
			Drop("poker", fire);
			Drop("pokerHot", fire);
			Assert.True(Item("pokerHot").wasDropped && Item("poker").wasDropped);
			Click(fire);
			Assert.True(Item("pokerHot").currentlyCarrying);
			Assert.Equal(new[] { "woodhouse.butterwin.jar" }, Read());
			Click(door);
			Engine.Run(4);
			Assert.Equal("02-Village", SceneManager.GetActiveScene().name);
			Assert.Equal("chapterTitle2", SaveGame.current.mailbox.Last().bodyLID);
		}
	}

	[Fact]
	public void J31_CreditsPagesByButtonsAndKeysAndTheTeaserOnceItsEpisodeWasReached() {
		using (Play play = new Play()) {
			string s = play.Run("click English", "click No", "click Credits", "wait 2", "show", "key RightArrow", "show",
				"click Next", "show", "key LeftArrow", "click Prev", "show", "click Next", "click Next", "click Next", "wait 3", "show",
				"click NextEpisodeTeaser", "wait 2", "show");
			string[] shows = s.Split("> show\n").Skip(1).Select(x => x.Split("\n> ")[0]).ToArray();
			Assert.Contains("scene: FullCredits", shows[0]);
			Assert.Contains("Slide1Text", shows[0]);
			Assert.DoesNotContain("button Prev", shows[0]);
			Assert.Contains("Slide2Text", shows[1]);
			Assert.Contains("button Prev", shows[1]);
			Assert.Contains("Slide3Text", shows[2]);
			Assert.Contains("Slide1Text", shows[3]);
			Assert.Contains("scene: MainMenu", shows[4]);
			Assert.Contains("scene: FullCredits", shows[5]);
			Assert.Contains("Slide2Text", shows[5]);
		}
		using (new Home()) {
			Engine.RegisterScene("FullCredits", OtherScenes.FullCredits);
			Image part = null;
			Action teaser = () => {
				NextEpisodeTeaserImg t = Obj("NextEpisodeTeaser").AddComponent<NextEpisodeTeaserImg>();
				t.code = "1";
				t.slideNumber = 1;
				t.slideCompos.Add(part = Obj("TeaserPart", 0, 0, t.gameObject).AddComponent<Image>());
				t.gameObject.AddComponent<Button>().onClick.AddListener(t.OnClick);
			};
			Scene(teaser);
			Assert.False(part.enabled);
			GameObject.Find("NextEpisodeTeaser").GetComponent<Button>().onClick.Invoke();
			Engine.Run(1.5f);
			Assert.True(GameObject.Find("Slide2") && !CreditsClosingSequence.reachedEpisodeOnce("1"));
			Func<bool> sound = () => Object.FindObjectsOfType<AudioSource>().Any(a => a.clip.name == "pageTurn" && a.isPlaying);
			Assert.False(sound());
			Object.FindObjectOfType<SlideshowCtrl>().onPrevious();
			Assert.True(GameObject.Find("Slide1") && sound());
			CreditsClosingSequence.play(2, false);
			Scene(teaser);
			Assert.True(part.enabled);
		}
	}

	[Fact]
	public void WoodsDropRepliesAlternatingLinesOnceOnlyTalksAndThe18SaveFix() {
		using (new Home()) {
			WoodwifeHouse wife = null; WoodmanCreek man = null;
			Scene(() => {
				Walker("Player", 0, 0, true);
				wife = Walker("Woodwife", 1.5f, 0, false, "broom").gameObject.AddComponent<WoodwifeHouse>();
				wife.broomDust = Obj("BroomDust", 0, 0, wife.gameObject).AddComponent<ParticleSystem>();
				wife.broom = Obj("Broom", 0, 0, wife.gameObject);
				man = Walker("Woodman", -1.5f, 0, false, "washing").gameObject.AddComponent<WoodmanCreek>();
				man.creekcave = Obj("CreekCave").AddComponent<AchievementTrigger>();
			}, new LangPack { code = "story", textfile = new TextAsset("woodwife.drop.skull Away with it!\nwoodman.drop.skull A skull?") });
			wife.enabled = man.enabled = true; // as the scene's follow-ups enable them
			Drop("skull", wife); Drop("stick", wife); Drop("skull", man); Drop("goldbug", man);
			Assert.Equal(new[] { "woodwife.drop.skull", "woodwife.drop.*", "woodman.drop.skull", "woodman.drop.*" }, Read());
			Click(man);
			Assert.Equal("woodman.dlg.1.11p", Read().Last());
			Click(man);
			Assert.Equal(new[] { "woodman.dlg.2.0c" }, Read());
			Click(wife);
			Assert.Equal(17, Read().Length);
			Click(wife); Click(wife);
			Assert.Equal(new[] { "woodwife.dlg.2.0p", "woodwife.dlg.2.1c", "woodwife.dlg.3.0p", "woodwife.dlg.3.1c" }, Read());
			Click(man);
			Assert.Equal(11, Read().Length);
			Click(man); Click(wife);
			Assert.Equal(new[] { "woodman.dlg.2.0c", "woodwife.dlg.4.0p", "woodwife.dlg.4.1c" }, Read());
			foreach (string version in new[] { "1.8.0.0", "1.8.0.1" }) {
				Scene(() => {
					SaveGame.current.__clientversion = version;
					foreach (string id in new[] { "wooddrama.dlg.3m", "woodman.dlg.2.0c", "wooddrama.dlg.3m" }) SaveGame.current.add(new Mail(id));
					Obj("Wooddrama").AddComponent<CA_Wooddrama_Bugfix_1_8>();
				});
				Assert.Equal(version == "1.8.0.0" ? 1 : 3, SaveGame.current.mailbox.Count);
			}
		}
	}
}
