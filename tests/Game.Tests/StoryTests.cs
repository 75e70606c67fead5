// The story's hotspots and sequences (J27-J31), played in this process on the objects their
// scenes would hold: clicks and drops go in as MouseInput hands them on, and the test reads the
// lines the player would read.
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StoryTests
{
	// Settings written in this process go to a home of the test's own.
	sealed class Home : IDisposable
	{
		readonly Play play = new Play();
		/// <summary>
		/// The old value is kept so Dispose can restore it. Setting it back to null removes the
		/// variable again.
		/// </summary>
		readonly string old = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		public Home() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", play.Home); }
		public void Dispose() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", old); play.Dispose(); }
	}

	/// <summary>
	/// Resets the static game state every story test depends on: the in-game mode, a fresh save and
	/// not loading. It builds the game definition and the language before build() runs, so the
	/// scripts find Game.props ready. A main camera and an AstarPath are added as a scene would
	/// hold them, and 0.1 s then runs so that start-up code finishes before the test acts.
	/// </summary>
	static void Scene(Action build, LangPack pack = null) {
		Game.mode = Game.Mode.InGame;
		SaveGame.current = new SaveGame();
		SaveGame.isLoading = false;
		Play.Scene(() => {
			MenuScene.GameDefinition();
			Game.props = Object.FindObjectOfType<GameDefinition>().properties;
			Game.props.guiLevelName = string.Empty; // no GUI: the test reads the lines
			if (pack != null) Game.props.translations.Add(pack);
			// With a pack, its code becomes the language, so the pack's lines are used instead of
			// the English ones.
			Lang.code = pack != null ? pack.code : "en";
			Obj("Main Camera").AddComponent<Camera>();
			Obj("AstarPath").AddComponent<AstarPath>();
			build();
		});
		Engine.Run(0.1f);
	}

	/// <summary>
	/// With a parent, the object is attached without keeping its world position, and its position
	/// is then set. x and z are world coordinates either way, with y at 0.
	/// </summary>
	static GameObject Obj(string name, float x = 0, float z = 0, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.position = new Vector3(x, 0, z);
		return go;
	}

	static Transform At(string name, float x, float z) { return Obj(name, x, z).transform; }

	/// <summary>
	/// A hotspot: a BoxCollider plus T on a new object at (x, 0, z).
	/// </summary>
	static T Spot<T>(string name, float x = 0, float z = 0) where T : Component {
		GameObject go = Obj(name, x, z);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	static T Add<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }

	/// <summary>
	/// Idle, walk and talk are added with the extra true argument and any named states without it,
	/// together with a returnToIdle bool parameter. isPlayer marks which walker is the player.
	/// </summary>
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

	/// <summary>
	/// The clip is named after the source. playOnAwake is off, so a sound plays only when a script
	/// starts it.
	/// </summary>
	static AudioSource Sfx(string name, GameObject on = null) {
		AudioSource a = (on ?? Obj(name)).AddComponent<AudioSource>();
		a.playOnAwake = false;
		a.clip = Ui.Clip(name);
		return a;
	}

	static TutorialDisplayObject Hint(string name) { return Obj(name).AddComponent<TutorialDisplayObject>(); }

	/// <summary>
	/// activeSelf ignores the parents, so only the object's own active flag is checked.
	/// </summary>
	static bool On(Component c) { return c.gameObject.activeSelf; }

	/// <summary>
	/// Items are looked up by key, so the same key always gives the same item across calls in one
	/// test.
	/// </summary>
	static Inventory.Item Item(string key) { return Inventory.Item.byKey(key); }

	static void Click(Component on) { Drop(null, on); }

	// As MouseInput: only in game, only to the enabled touchables of the object.
	static void Drop(string item, Component on) {
		// Input only counts while the game is in game; a click during a cinematic here is a test
		// mistake.
		Assert.Equal(Game.Mode.InGame, Game.mode);
		foreach (Touchable t in on.GetComponents<Touchable>()) {
			// canClick gates drops as well as clicks. Each touchable on the object gets the event,
			// in GetComponents order.
			if (!t.enabled || !t.canClick) continue;
			// A null item means a click. Otherwise only touchables that accept drops receive the
			// item. Afterwards 0.2 s runs so the reactions can start.
			if (item == null) t.onClick();
			else if (t.canDrop) t.onDropItem(item);
		}
		Engine.Run(0.2f);
	}

	// The player reads every line on screen, then time goes on; returns the lines' keys.
	static string[] Read(float then = 0.2f) {
		// Marks unread mails read in mailbox order and collects their bodyLID keys, logging each
		// translated line.
		List<string> read = new List<string>();
		foreach (Mail m in SaveGame.current.mailbox.Where(m => !m.read)) {
			m.read = true;
			read.Add(m.bodyLID);
			Debug.Log("(reads) " + m.speakerName + ": " + Lang.get(m.bodyLID));
		}
		SaveGame.current.clearCache();
		// Time runs only after the lines are marked read, so lines that follow in a sequence show
		// up in a later Read.
		Engine.Run(then);
		return read.ToArray();
	}

	/// <summary>
	/// Checks the exact lines in order. Ends checks only the last one, for dialogs whose earlier
	/// lines the test does not pin.
	/// </summary>
	static void Says(params string[] lines) { Assert.Equal(lines, Read()); }

	static void Ends(string line, float then = 0.2f) { Assert.Equal(line, Read(then).Last()); }

	[Fact]
	public void J27_PrologueChalkDaggerAndPrayerGoOnToThePilot() {
		using (new Home()) {
			// Registers the pilot scene, so the final scene change has a scene to load; its
			// builder makes a marker object.
			Engine.RegisterScene("00-Pilot-Start", () => Obj("PilotLevel"));
			Kreide chalk = null; Dolch dagger = null; Indianer figure = null; AudioSource music = null, breath = null;
			Scene(() => {
				Obj("kreidekreis"); Obj("Dolch-Hand"); Sfx("sfxKreide"); Sfx("sfxZombie");
				breath = Sfx("sfxAtem");
				music = Sfx("sfxMusic");
				music.playOnAwake = true;
				chalk = Spot<Kreide>("Kreide", 1);
				Add<MeshRenderer>(chalk); Add<SphereCollider>(chalk);
				dagger = Spot<Dolch>("Dolch", 1, 1);
				chalk.tutorialClick = Hint("HintClick");
				chalk.tutorialClickMore = dagger.tutorialClickMore = Hint("HintClickMore");
				figure = Add<Indianer>(Walker("Character", 0, 0, true, "holdKnife"));
			});
			// Find sees only active objects, so this checks that the scripts hid the chalk circle
			// and the hand at start.
			Assert.False(GameObject.Find("kreidekreis") || GameObject.Find("Dolch-Hand"));
			// Clicking the dagger first gives only the east prayer and shows the chalk hint.
			Click(dagger);
			Says("prayerEast");
			Assert.True(On(chalk.tutorialClick));
			// The chalk must hide its hint, show the circle, make the dagger clickable and hide
			// and disable its own renderer and collider, then give the south prayer.
			Click(chalk);
			Engine.Run(0.5f);
			Assert.True(!On(chalk.tutorialClick) && GameObject.Find("kreidekreis") && dagger.enabled);
			Assert.False(chalk.GetComponent<MeshRenderer>().enabled || chalk.GetComponent<SphereCollider>().enabled);
			Says("prayerSouth");
			Assert.True(On(dagger.tutorialClickMore));
			// The second dagger click shows the hand, enables the figure in holdKnife, starts the
			// breathing, hides the dagger and its hint, and gives the west prayer.
			Click(dagger);
			Engine.Run(0.8f);
			Assert.True(GameObject.Find("Dolch-Hand") && figure.enabled && breath.isPlaying && !On(dagger));
			Assert.True(figure.GetComponent<Character>().isState("holdKnife") && !On(dagger.tutorialClickMore));
			Says("prayerWest");
			// Clicking the figure fades the music to silence, gives the north prayer and switches
			// to cinematic mode.
			Click(figure);
			Engine.Run(1.2f);
			Assert.True(music.volume == 0 && !music.isPlaying);
			Assert.Equal("prayerNorth", Read(0.1f)[0]);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			// Two more seconds load the pilot scene, and the chapter title is the last mail.
			Engine.Run(2);
			Assert.Equal("00-Pilot-Start", SceneManager.GetActiveScene().name);
			Assert.Equal("chapterTitlePilot", SaveGame.current.mailbox.Last().bodyLID);
		}
	}

	[Fact]
	public void J28_CaveStickOnTheCandleOpensTheCage() {
		using (new Home()) {
			Hoehlenkerze candle = null; CaveTutorialTrigger tut = null; NodeLink link = null;
			Scene(() => {
				Walker("Player", 0, 0, true);
				Obj("BeweglicheKerze").AddComponent<MeshRenderer>();
				Obj("BewegteKerze").AddComponent<MeshRenderer>().enabled = false;
				Obj("Feuer").AddComponent<ParticleSystem>().duration = 10;
				Obj("cage");
				link = Obj("CageLinks").AddComponent<NodeLink>();
				link.deleteConnection = true;
				tut = Obj("CaveTutorial").AddComponent<CaveTutorialTrigger>();
				tut.tutorialItem = Hint("HintItem"); tut.tutorialDrop = Hint("HintDrop");
				tut.tutorialWalk = Hint("HintWalk"); tut.tutorialContinue = Hint("HintContinue");
				tut.tutorialWalkCamera = Obj("WalkCam").AddComponent<Camera>();
				candle = Spot<Hoehlenkerze>("Hotspot_Kerzen", 1);
				Sfx("fire", candle.gameObject);
				candle.cage2 = Obj("cageOpen"); candle.undeleteLinks = link.gameObject; candle.tutorial = tut;
			});
			// The load notification fires twice, yet the intro line must come only once.
			SaveGame.fireSaveGameLoadNotification();
			SaveGame.fireSaveGameLoadNotification();
			Says("cave.intro");
			// Picking up the stick shows the item hint. Inspecting it hides that hint and shows
			// the drop hint.
			Item("stick").pickup();
			Engine.Run(1);
			Assert.True(On(tut.tutorialItem));
			Item("stick").inspect();
			Engine.Run(1);
			Assert.True(On(tut.tutorialDrop) && !On(tut.tutorialItem));
			// Dropping the stick on the candle starts a cinematic, swaps the movable candle for
			// the moved one and marks the stick dropped.
			Drop("stick", candle);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.False(GameObject.Find("BeweglicheKerze").GetComponent<Renderer>().enabled || On(tut.tutorialDrop));
			Assert.True(GameObject.Find("BewegteKerze").GetComponent<Renderer>().enabled && Item("stick").wasDropped);
			Says("cave.stick.used");
			ParticleSystem fire = GameObject.Find("Feuer").GetComponent<ParticleSystem>();
			Assert.True(fire.isPlaying && candle.GetComponent<AudioSource>().isPlaying && !candle.cage2.activeSelf);
			// The fire's duration is 10 s, but only about 7.4 s have run since the drop, so the
			// candle stops it before it runs out.
			Engine.Run(7);
			Assert.False(fire.isPlaying);
			Says("cave.cageopen");
			// The cage is replaced by its open form, the candle hotspot turns off and the link's
			// deleteConnection is cleared. Play then returns to in game with the walk hint shown.
			Assert.True(candle.cage2.activeSelf && !GameObject.Find("cage") && !On(candle) && !link.deleteConnection);
			Assert.True(Game.mode == Game.Mode.InGame && On(tut.tutorialWalk));
		}
	}

	/// <summary>
	/// The crow's first child, Bird, is what Shown checks, so the crow object itself stays active
	/// whether or not the bird is shown.
	/// </summary>
	static Crow Crow(Crow.Role role) {
		GameObject go = Obj("Crow" + role);
		Obj("Bird", 0, 0, go);
		go.AddComponent<BoxCollider>();
		Crow c = go.AddComponent<Crow>();
		c.role = role;
		return c;
	}

	static bool Shown(Crow c) { return c.transform.GetChild(0).gameObject.activeSelf; }

	static WoodwifeHouse Woodwife() {
		// The wife stands at x 1.5 with a broom state, and the woodman below stands at x -1.5 with
		// a washing state.
		WoodwifeHouse wife = Add<WoodwifeHouse>(Walker("Woodwife", 1.5f, 0, false, "broom"));
		wife.broomDust = Obj("BroomDust", 0, 0, wife.gameObject).AddComponent<ParticleSystem>();
		wife.broom = Obj("Broom", 0, 0, wife.gameObject);
		return wife;
	}

	static WoodmanCreek Woodman() {
		WoodmanCreek man = Add<WoodmanCreek>(Walker("Woodman", -1.5f, 0, false, "washing"));
		man.creekcave = Obj("CreekCave").AddComponent<AchievementTrigger>();
		return man;
	}

	[Fact]
	public void J29_WoodsGoldbugSendsTheWoodmanHomeAndTheDramaEndsInTheCredits() {
		using (new Home()) {
			Engine.RegisterScene("FullCredits", OtherScenes.FullCredits);
			WoodwifeHouse wife = null; WoodmanCreek man = null; Character manHome = null, wifeHome = null;
			FeaturedTouchablePointOfInterest door = null, creek = null, bug = null;
			GoldhouseSkull skull = null; CliffClouds cliff = null; Crow[] crows = null;
			Scene(() => {
				Walker("Player", 0, 0, true, "throw");
				wife = Woodwife();
				man = Woodman();
				man.turnToRiver = Obj("River", -3);
				man.exitNode = At("CreekExit", -1.5f, -6);
				man.playerSidePosition = At("CreekSide", -0.5f, 0.5f);
				(door = Spot<WoodwifeDoor>("WoodwifeDoor", 1.5f, 1.5f)).followUps.Add(wife);
				(creek = Spot<FeaturedTouchablePointOfInterest>("Creek", -1, -1)).followUps.Add(man);
				Obj("bag");
				skull = Spot<GoldhouseSkull>("GoldhouseSkull", 0, 2);
				skull.playerPos = At("SkullShotPos", 0, 1);
				skull.shootSound = Sfx("shoot"); skull.dropSound = Sfx("skullDrop");
				cliff = Spot<CliffClouds>("CliffClouds", 0, -1);
				cliff.gotoPos = At("CliffEdge", 0.5f, -1); cliff.lookAtPos = At("CliffView", 0, -3);
				cliff.throwSound = Sfx("throw");
				cliff.bugHotSpot = bug = Spot<FeaturedTouchablePointOfInterest>("Goldbug", 1, -1.5f);
				bug.getItemKey = "goldbug";
				bug.enabled = false;
				// global:: names the type Crow, because inside this class the method Crow would
				// hide it.
				crows = new[] { Crow(global::Crow.Role.TalkedToWife), Crow(global::Crow.Role.GotBug), Crow(global::Crow.Role.Drama) };
				Add<WoodmanHouse>(manHome = Walker("WoodmanHouse", 4, 8));
				Add<WoodwifeHouseDrama>(wifeHome = Walker("WoodwifeHouse", 5, 6));
				CA_Wooddrama act = Obj("Wooddrama").AddComponent<CA_Wooddrama>();
				act.man = manHome; act.woman = wifeHome;
				act.infrontHouse = At("InfrontHouse", 5, 5); act.atHouseDoor = At("HouseDoor", 6, 6); act.playerPos = At("DramaPos", 3, 2);
				Add<NodeLink>(act.atHouseDoor).deleteConnection = true;
				act.doorSound = Sfx("door"); act.scream = Sfx("scream"); act.crowsound = Sfx("crows");
				GoldhausDramaTrigger trigger = Spot<GoldhausDramaTrigger>("DramaTrigger", 3, 3);
				// A trigger collider, so walking into it starts the drama cutscene.
				trigger.GetComponent<BoxCollider>().isTrigger = true;
				trigger.cutscene = Add<Cutscene>(act);
				Obj("SceneDefinition").AddComponent<SceneDefinition>();
			});
			// After 1.2 s, both walkers at the houses and every crow's bird must be hidden.
			Engine.Run(1.2f);
			Assert.False(On(manHome) || On(wifeHome) || crows.Any(Shown));
			// The door first, then the wife. Her dialog ends at 1.16c, shows the first crow and
			// leaves her in broom.
			Click(door);
			Says("wood.goldhouseDoor.c");
			Click(wife);
			Ends("woodwife.dlg.1.16c");
			Assert.True(Shown(crows[0]) && wife.GetComponent<Character>().isState("broom"));
			// The slingshot and the chestnut each only give a try line. The stone brings the skull
			// down, so it ends carried, with the hotspot disabled and lowered below -1.9.
			foreach (string item in new[] { "chestnut", "zwille", "zwillStone" }) Item(item).pickup();
			Drop("zwille", skull);
			Drop("chestnut", skull);
			Engine.Run(3);
			Says("wood.tryZwille", "wood.tryChestnut");
			Drop("zwillStone", skull);
			Engine.Run(4);
			Says("wood.getSkull");
			Assert.True(Item("skull").currentlyCarrying && !skull.enabled && skull.transform.position.y < -1.9f);
			// Throwing the skull from the cliff enables the bug hotspot.
			Drop("skull", cliff);
			Engine.Run(4);
			Says("wood.throwSkull");
			Assert.True(bug.enabled && Item("skull").wasDropped);
			// Taking the bug shows the second crow but not the third.
			Click(bug);
			Assert.True(Item("goldbug").currentlyCarrying && Shown(crows[1]) && !Shown(crows[2]));
			// The creek's follow-up enables the woodman, who takes the bug with three lines and
			// removes the bag.
			Click(creek);
			Drop("goldbug", man);
			Says("woodman.dlg.4.1c", "woodman.dlg.4.2c", "woodman.dlg.4.3c");
			Assert.False(GameObject.Find("bag"));
			// After 5 s the woodman has gone home. Both house walkers and the third crow are
			// shown, and the creek pair is off.
			Engine.Run(5);
			Assert.True(WoodmanHouse.comingHome && On(manHome) && On(wifeHome) && Shown(crows[2]) && !On(man) && !On(wife));
			Click(door);
			Says("wood.goldhouseDoor.p");
			// Walking into the trigger at (3, 0, 3) starts the drama. The eight lines posted
			// during the 4 s walk are read first, then the two posted in the next 2.5 s, after
			// which the man's house walker is hidden.
			Character.player.goToPosition(new Vector3(3, 0, 3));
			Engine.Run(4);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.Equal(8, Read(2.5f).Length);
			Assert.Equal(new[] { "wooddrama.dlg.8m", "wooddrama.dlg.9w" }, Read(4));
			Assert.False(On(manHome));
			// The last line ends the drama. Three seconds later the credits show slide 3, and
			// episode 1 counts as reached.
			Ends("wooddrama.dlg.15p", 3);
			Assert.Equal("FullCredits", SceneManager.GetActiveScene().name);
			Assert.True(GameObject.Find("Slide3") && CreditsClosingSequence.reachedEpisodeOnce("1"));
		}
	}

	[Fact]
	public void WoodsDropRepliesAlternatingLinesOnceOnlyTalksAndThe18SaveFix() {
		using (new Home()) {
			WoodwifeHouse wife = null; WoodmanCreek man = null;
			// A click while her sway waits to turn: she turns to the player and stays so.
			Scene(() => { Walker("Player", 0, 0, true); wife = Woodwife(); });
			wife.enabled = true;
			Click(wife);
			Engine.Run(1);
			// The player is at the origin and the wife at x 1.5, so facing the player is a yaw of
			// 270°, give or take rounding.
			Assert.InRange(wife.transform.eulerAngles.y, 269f, 271f);
			// The pack translates only the skull drops. Other items fall back to the generic key
			// ending in *.
			Scene(() => { Walker("Player", 0, 0, true); wife = Woodwife(); man = Woodman(); },
				new LangPack { code = "story", textfile = new TextAsset("woodwife.drop.skull Away with it!\nwoodman.drop.skull A skull?") });
			wife.enabled = man.enabled = true; // as the scene's follow-ups enable them
			Drop("skull", wife); Drop("stick", wife); Drop("skull", man); Drop("goldbug", man);
			Says("woodwife.drop.skull", "woodwife.drop.*", "woodman.drop.skull", "woodman.drop.*");
			// The first talk with each walker plays once. The man ends at 1.11p and then repeats
			// 2.0c. The wife ends at 1.16c, then goes on through talks 2 and 3, each on its own
			// click.
			Click(man);
			Ends("woodman.dlg.1.11p");
			Click(man);
			Says("woodman.dlg.2.0c");
			Click(wife);
			Ends("woodwife.dlg.1.16c");
			Click(wife); Click(wife);
			Says("woodwife.dlg.2.0p", "woodwife.dlg.2.1c", "woodwife.dlg.3.0p", "woodwife.dlg.3.1c");
			Click(man);
			Ends("woodman.dlg.3.11p");
			// After the man's talk 3, the man again repeats 2.0c, while the wife moves on to talk
			// 4.
			Click(man); Click(wife);
			Says("woodman.dlg.2.0c", "woodwife.dlg.4.0p", "woodwife.dlg.4.1c");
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

	[Fact]
	public void J30_WoodhouseWaterWakesTheWifeWhoLetsThePlayerLeave() {
		using (new Home()) {
			Engine.RegisterScene("02-Village", () => Obj("VillageLevel"));
			Bucket bucket = null; ButterflyWin butterfly = null; Fire fire = null; WoodwifeInHouse bed = null;
			WoodwifeInHouseFree wife = null; WoodhouseDoor door = null; Component cocoonSpot = null, zombie = null;
			Scene(() => {
				Walker("Player", 0, 0, true);
				bucket = Spot<Bucket>("Bucket", 1, 0);
				butterfly = Spot<ButterflyWin>("ButterflyWin", -1, 0);
				fire = Spot<Fire>("Fire", 0, 1);
				bed = Spot<WoodwifeInHouse>("WifeBed", 1, 1);
				wife = Add<WoodwifeInHouseFree>(bed.wife = Walker("Woodwife", 1.5f, 1.5f, false, "sleep"));
				bed.playerPositionOnAwake = At("BedSide", 0.5f, 1);
				GameObject cocoon = Obj("Cocoon", -1, 1, Obj("CocoonPivot", -1, 1));
				cocoon.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
				cocoon.AddComponent<UVAnimation>();
				cocoonSpot = cocoon.AddComponent<Cocoon>().inspectionHotspot = Spot<FeaturedTouchablePointOfInterest>("CocoonHotspot", -1, 1);
				zombie = Add<Enemy>(Walker("Zombie", -6, -6));
				(door = Spot<WoodhouseDoor>("WoodhouseDoor", 0, -1)).wife = bed.wife;
			});
			// Clicking the bed first gives only the sleeping line. The glass filled at the bucket
			// becomes glassFreshwater, and water on the butterfly window gives only its line.
			Item("glass").pickup(); Item("poker").pickup();
			Click(bed);
			Drop("glass", bucket);
			Assert.True(Item("glassFreshwater").currentlyCarrying && Item("glass").wasDropped);
			Drop("glassFreshwater", butterfly);
			Says("woodhouse.wife.sleeping", "woodhouse.butterwin.water");
			Assert.True(bed.wife.isState("sleep") && !wife.enabled);
			// Water on the bed starts a cinematic, returns the empty glass and turns off the bed's
			// collider. After 2.5 s the wife is awake, idle and clickable.
			Drop("glassFreshwater", bed);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.True(Item("glass").currentlyCarrying && !bed.GetComponent<BoxCollider>().enabled);
			Engine.Run(2.5f);
			Ends("woodhouse.wife.dlg.1.3A.2c");
			Assert.True(WoodwifeInHouse.isAwoken && wife.enabled && bed.wife.isIdle);
			// Her first talk gives 2.1Ac. The second talk and the door give 2.1Bc and the door
			// line, so the player cannot leave yet.
			Click(wife);
			Says("woodhouse.wife.dlg.2.1Ac");
			Click(wife);
			Click(door);
			Says("woodhouse.wife.dlg.2.1Bc", "woodhouse.door");
			// Hiding the zombie moves her next talk on to part 3.
			zombie.gameObject.SetActive(false);
			Engine.Run(0.1f);
			Click(wife);
			Says("woodhouse.wife.dlg.3.1c", "woodhouse.wife.dlg.3.2A.1p");
			// Inspecting the cocoon before talking leads her into the 3.2B branch.
			Click(cocoonSpot);
			Click(wife);
			Ends("woodhouse.wife.dlg.3.2B.5c");
			Click(wife);
			Says("woodhouse.wife.dlg.4.1p", "woodhouse.wife.dlg.4.2c");
			// The glass on the butterfly window becomes glassB1 and hides the window. Five further
			// additions end at glassB5 carried, with glassB4 dropped.
			Drop("glass", butterfly);
			Says("woodhouse.butterwin.jar");
			Assert.True(Item("glassB1").currentlyCarrying && !On(butterfly));
			for (int i = 0; i < 5; i++) ButterflyWin.addButterflyToJar();
			Assert.True(Item("glassB5").currentlyCarrying && Item("glassB4").wasDropped);
			// The poker in the fire becomes pokerHot. Dropping pokerHot again or clicking the fire
			// leaves it carried.
			Drop("poker", fire);
			Assert.True(Item("pokerHot").currentlyCarrying && Item("poker").wasDropped);
			Drop("pokerHot", fire);
			Click(fire);
			Assert.True(Item("pokerHot").currentlyCarrying);
			// The door now lets the player leave. After 4 s the village scene is loaded with its
			// chapter title as the last mail.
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
			// Cuts the output at each show's echo and keeps each dump up to the next command's
			// echo.
			string[] shows = s.Split("> show\n").Skip(1).Select(x => x.Split("\n> ")[0]).ToArray();
			// Right arrow goes to 2, Next to 3, Left and Prev back to 1. Three Nexts run past the
			// end to the menu, and the teaser opens the credits on slide 2.
			string[] want = { "Slide1Text", "Slide2Text", "Slide3Text", "Slide1Text", "scene: MainMenu", "scene: FullCredits" };
			for (int i = 0; i < want.Length; i++) Assert.Contains(want[i], shows[i]);
			// The first slide has no Prev button.
			Assert.DoesNotContain("button Prev", shows[0] + shows[3]);
			Assert.Contains("button Prev", shows[1]);
			Assert.Contains("Slide2Text", shows[5]);
		}
		using (new Home()) {
			Engine.RegisterScene("FullCredits", OtherScenes.FullCredits);
			Image part = null;
			// The menu holds the teaser for episode 1, with one image part.
			Action menu = () => {
				NextEpisodeTeaserImg t = Obj("NextEpisodeTeaser").AddComponent<NextEpisodeTeaserImg>();
				t.code = "1";
				t.slideNumber = 1;
				t.slideCompos.Add(part = Obj("TeaserPart", 0, 0, t.gameObject).AddComponent<Image>());
			};
			Scene(menu);
			// Episode 1 has not been reached in this fresh home, so the teaser part is hidden.
			Assert.False(part.enabled);
			// Clicking the teaser anyway opens the credits at Slide2, since slideNumber 1 counts
			// from 0, and does not mark the episode reached.
			Object.FindObjectOfType<NextEpisodeTeaserImg>().OnClick();
			Engine.Run(2.5f);
			Assert.True(GameObject.Find("Slide2") && !CreditsClosingSequence.reachedEpisodeOnce("1"));
			// The page-turn sound plays only when a page is turned, not when the credits open.
			Func<bool> sound = () => Object.FindObjectsOfType<AudioSource>().Any(a => a.clip.name == "pageTurn" && a.isPlaying);
			Assert.False(sound());
			Object.FindObjectOfType<SlideshowCtrl>().onPrevious();
			Assert.True(GameObject.Find("Slide1") && sound());
			// After CreditsClosingSequence.play(2, false), the rebuilt menu must show the teaser
			// part.
			CreditsClosingSequence.play(2, false);
			Scene(menu);
			Assert.True(part.enabled);
		}
	}
}
