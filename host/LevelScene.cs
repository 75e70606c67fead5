// The one level that stands for every level name the game loads, built as the engine's scene
// file would hold it.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Builds the level content, identical for each name in Names, because Program registers this Build
/// under all of them. It adds a game and scene definition, a pathfinding root and an inactive
/// prefab holder, then two cameras switched by trigger boxes, a ground collider, named entry
/// points, a player and a zombie made by Walker, item hotspots with a shared achievement, a portal
/// and a shortcut. LevelExtras.Build runs last because it looks up Camera1, Camera2, PokerInHand
/// and Sign by name, all of which must exist by then. Trigger is overloaded: one form adds
/// achievement triggers and the other adds camera triggers.
/// </summary>
public static class LevelScene
{
	/// <summary>
	/// Also the portal's target list: the portal below loads "00-Pilot-Start", which is rebuilt by
	/// this same method.
	/// </summary>
	public static readonly string[] Names = { "00-Pilot-Intro", "00-Pilot-Start", "02-Village" };

	public static void Build() {
		// Each scene holds its own GameDefinition with the same properties, built by MenuScene.
		MenuScene.GameDefinition();
		SceneDefinition sd = Ui.Obj("SceneDefinition").AddComponent<SceneDefinition>();
		sd.statusBar = true;
		sd.belongsToEpisode = 1;
		Ui.Obj("AstarPath").AddComponent<AstarPath>();
		GameObject prefabs = Ui.Obj("Prefabs");
		// Inactive so that DeathStain, which is parented here, never runs except through copies.
		prefabs.SetActive(false);

		Camera cam1 = Cam("Camera1", new Vector3(0, 10, -12), 40, 0);
		Camera cam2 = Cam("Camera2", new Vector3(0, 10, 12), 40, 180);
		// Camera1 starts as the live view; stepping into CameraTrigger2 or CameraTrigger1 switches
		// to the camera each one names.
		cam2.enabled = false;
		Trigger("CameraTrigger2", new Vector3(6, 0.5f, 6), cam2);
		Trigger("CameraTrigger1", new Vector3(-6, 0.5f, 6), cam1);

		GameObject ground = Ui.Obj("Ground");
		BoxCollider gc = ground.AddComponent<BoxCollider>();
		gc.size = new Vector3(20, 0.1f, 20);
		// With a centre of -0.05 and a height of 0.1, the box spans y from -0.1 to 0, so its top
		// lies flush with the entry points at y 0.
		gc.center = new Vector3(0, -0.05f, 0);
		ground.AddComponent<TouchableGround>();

		// Named spawn points; the portal's entryPoint "PortalExit" refers to the one at 4,0,-4.
		Entry("Start", new Vector3(0, 0, 0));
		Entry("Clearing", new Vector3(2, 0, 0.5f));
		Entry("Camp", new Vector3(-2.5f, 0, -2));
		Entry("PortalExit", new Vector3(4, 0, -4));
		Entry("Lookout", new Vector3(8, 0, 8));

		Character player = Walker("Player", new Vector3(0, 0, 0), true, 5);
		player.gameObject.AddComponent<PlayerTouchable>().healingSound = Ui.Clip("healing");
		player.hitSound = Ui.Clip("playerHit");
		player.deathSound = Ui.Clip("playerDeath");
		player.attackSound = Ui.Clip("playerAttack");
		// Must match a weapon id in MenuScene.GameDefinition, as do "fist" here and "claw" for the
		// zombie.
		player.weaponID = "fist";
		GameObject poker = Ui.Obj("PokerInHand", player.transform);
		poker.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		poker.AddComponent<PokerWeapon>();
		AudioSource steps = player.gameObject.AddComponent<AudioSource>();
		steps.clip = Ui.Clip("steps", 1);
		steps.loop = true;
		// Playback is left off on awake, so the looping footsteps stay silent until CharacterFX
		// starts them.
		steps.playOnAwake = false;
		player.gameObject.AddComponent<CharacterFX>().WalkSound = steps;
		Persistence kept = player.gameObject.AddComponent<Persistence>();
		kept.serialize.Position = true;
		kept.serialize.Rotation = true;

		FeaturedTouchablePointOfInterest chest = Hotspot("Chest", new Vector3(3, 0.5f, 0.5f), "guid-chest");
		chest.getItemKey = "poker";
		chest.audioFX = Ui.Clip("chestOpen");
		// An "info" mail, so GuiScene's DialogRenderer shows it when the chest is opened.
		chest.addMails = new List<Mail> { new Mail("info", string.Empty, "level.chest", -1) };
		FeaturedTouchablePointOfInterest well = Hotspot("Well", new Vector3(-1.5f, 0.5f, 1.5f), "guid-well");
		well.getItemKey = "glassFreshwater";
		FeaturedTouchablePointOfInterest sign = Hotspot("Sign", new Vector3(-1.5f, 0.5f, -4), "guid-sign");
		sign.playerDistance = 0;
		sign.addMails = new List<Mail> { new Mail("letter", "level.signTitle", "level.sign", -1) };
		chest.followUps.Add(sign);
		// The sign starts disabled and is listed as a follow-up of the chest, so the chest is what
		// brings the sign into play.
		sign.enabled = false;
		Achievement treasure = Ui.Obj("Achievements").AddComponent<Achievement>();
		treasure.key = "ACH_TREASURE";
		// The chest and well triggers carry patterns 1 and 2, whose bits OR to this 3.
		treasure.requiredPattern = 3;
		chest.achievements.Add(Trigger(chest, treasure, 1));
		well.achievements.Add(Trigger(well, treasure, 2));
		// The slingshot and stone items picked up here are the two inputs of GuiScene's
		// composition rule.
		Hotspot("Bush", new Vector3(3, 0.5f, 2), "guid-bush").getItemKey = "zwille";
		Hotspot("Rocks", new Vector3(1, 0.5f, 2), "guid-rocks").getItemKey = "stone";

		Character zombie = Walker("Zombie", new Vector3(-3, 0, -3), false, 3);
		zombie.weaponID = "claw";
		zombie.hitSound = Ui.Clip("zombieHit");
		zombie.deathSound = Ui.Clip("zombieDeath");
		zombie.attackSound = Ui.Clip("zombieAttack");
		Enemy enemy = zombie.gameObject.AddComponent<Enemy>();
		enemy.attackDistance = 1.5f;
		enemy.attackDelayMin = 1.5f;
		// The zombie's attack delay is set to a range of 1.5 to 3.
		enemy.attackDelayMax = 3;
		enemy.pointerName = "attack";
		GameObject stain = Ui.Obj("DeathStain", prefabs.transform);
		stain.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		enemy.deathStain = stain;
		Persistence zombieKept = zombie.gameObject.AddComponent<Persistence>();
		zombieKept.serialize.Enabled = true;
		zombieKept.serialize.Position = true;
		// The null parent places the node at the scene root, like the other objects.
		GameObject node = Ui.Obj("ZombieNode", null);
		node.transform.position = new Vector3(-3, 0, -4);
		// This node is registered to be enabled when the zombie dies; the link below runs from
		// -3,0,-2 to it.
		enemy.enableNodesOnDeath.Add(node.AddComponent<NavNode>());
		NodeLink link = Ui.Obj("ZombieLink").AddComponent<NodeLink>();
		link.transform.position = new Vector3(-3, 0, -2);
		link.end = node.transform;

		GameObject portal = Ui.Obj("Portal");
		portal.transform.position = new Vector3(6, 0.5f, -6);
		PlayerPortal pp = portal.AddComponent<PlayerPortal>();
		pp.scene = "00-Pilot-Start";
		pp.entryPoint = "PortalExit";
		// With collision triggering off, the portal does not rely on a collider entry, and the
		// player appears offset -1,-0.5,0 from the target entry point.
		pp.useCollisionTrigger = false;
		pp.offset = new Vector3(-1, -0.5f, 0);
		GameObject shortcut = Ui.Obj("Shortcut");
		shortcut.transform.position = new Vector3(-6, 0.5f, 2);
		shortcut.AddComponent<PlayerShortcut>().minDist = 0;
		// Must come after Camera1, Camera2, PokerInHand and Sign exist, since LevelExtras finds
		// them with GameObject.Find.
		LevelExtras.Build();
	}

	static AchievementTrigger Trigger(Component on, Achievement achievement, int pattern) {
		AchievementTrigger t = on.gameObject.AddComponent<AchievementTrigger>();
		t.achievement = achievement;
		t.pattern = pattern;
		return t;
	}

	/// <summary>
	/// Each camera gets its own AudioListener; Camera2 at z 12 with a yaw of 180 looks back toward
	/// the origin, as Camera1 does from z -12.
	/// </summary>
	static Camera Cam(string name, Vector3 pos, float pitch, float yaw) {
		GameObject go = Ui.Obj(name);
		go.transform.position = pos;
		go.transform.rotation = Quaternion.Euler(pitch, yaw, 0);
		go.AddComponent<AudioListener>();
		return go.AddComponent<Camera>();
	}

	static void Trigger(string name, Vector3 pos, Camera target) {
		GameObject go = Ui.Obj(name);
		go.transform.position = pos;
		go.AddComponent<CameraTrigger>().cameraTarget = target;
		// No BoxCollider is added here, so this lookup depends on one being present once
		// CameraTrigger is added; the box is then made a 2 by 1 by 2 trigger.
		BoxCollider bc = go.GetComponent<BoxCollider>();
		bc.isTrigger = true;
		bc.size = new Vector3(2, 1, 2);
	}

	static void Entry(string name, Vector3 pos) {
		GameObject go = Ui.Obj(name);
		go.transform.position = pos;
		go.AddComponent<CharacterEntryPoint>();
	}

	static Character Walker(string name, Vector3 pos, bool isPlayer, float health) {
		GameObject go = Ui.Obj(name);
		go.transform.position = pos;
		// The object stays inactive while components are added, so Unity delays their Awake until
		// SetActive(true) below, by which point health, anim and hitParticles are set.
		go.SetActive(false);
		CharacterController cc = go.AddComponent<CharacterController>();
		cc.radius = 0.4f;
		cc.height = 1.8f;
		cc.center = new Vector3(0, 0.9f, 0);
		Animator anim = go.AddComponent<Animator>();
		anim.AddState("idle", 1, true);
		anim.AddState("walk", 1, true);
		anim.AddState("talk", 1, true);
		anim.AddState("attack", 0.6f, false);
		anim.AddState("hit", 0.4f, false);
		anim.AddState("die", 1, false);
		// Only attack and hit, the non-looping states, lead back to idle.
		anim.AddTransition("attack", "idle");
		anim.AddTransition("hit", "idle");
		anim.AddParameter("returnToIdle", AnimatorControllerParameterType.Bool);
		Character c = go.AddComponent<Character>();
		c.isPlayer = isPlayer;
		c.health = health;
		c.anim = anim;
		ParticleSystem ps = Ui.Obj(name + "HitParticles", go.transform).AddComponent<ParticleSystem>();
		c.hitParticles = ps;
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// Public so that LevelExtras can add its woodpile and spyglass the same way; the BoxCollider
	/// gives Program.Locate a centre to aim clicks at.
	/// </summary>
	public static FeaturedTouchablePointOfInterest Hotspot(string name, Vector3 pos, string guid) {
		GameObject go = Ui.Obj(name);
		go.transform.position = pos;
		go.AddComponent<BoxCollider>();
		FeaturedTouchablePointOfInterest poi = go.AddComponent<FeaturedTouchablePointOfInterest>();
		poi.guid = guid;
		return poi;
	}
}
