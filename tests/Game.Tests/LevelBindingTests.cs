/*
 * Checks the level's tutorial hints, camera-driven sounds and the components that bind objects to
 * settings, inventory, enemies and the sign. Some tests script a separate game through Play.Run
 * and read its "show" dumps through Shows. Other tests build the level in this process through
 * Level and change static state directly. Level resets the same static game state as the cutscene
 * tests and keeps HOME pointed at the Play's home until check returns.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The level's tutorial hints (J23), cameras and bindings (J24).</summary>
public class LevelBindingTests
{
	/// <summary>
	/// Picks English, declines the feedback prompt, starts a new game and waits for the level to
	/// load.
	/// </summary>
	static readonly string[] NewGame = { "click English", "click No", "click New", "wait 3" };

	static string[] Shows(params string[] commands) {
		using (Play play = new Play()) {
			string[] all = new string[NewGame.Length + commands.Length];
			NewGame.CopyTo(all, 0);
			commands.CopyTo(all, NewGame.Length);
			// Element 0 is everything before the first show, so the first dump is shows[1].
			return play.Run(all).Split("> show\n");
		}
	}

	// The host's level with its GUI, built in this process, settings kept in a home of the test's own.
	static void Level(Action check) {
		string home = Environment.GetEnvironmentVariable("HOME");
		using (Play play = new Play()) {
			Environment.SetEnvironmentVariable("HOME", play.Home);
			try {
				Game.props = null;
				SaveGame.current = new SaveGame();
				SaveGame.isLoading = false;
				Game.mode = Game.Mode.InGame;
				Engine.RegisterScene(GuiScene.Name, GuiScene.Build);
				Play.Scene(LevelScene.Build);
				Engine.Run(2);
				check();
			} finally {
				// HOME is restored even when check throws, before the Play is disposed.
				Environment.SetEnvironmentVariable("HOME", home);
			}
		}
	}

	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	[Fact]
	public void StickHintsFollowPickupInspectAndGameModeAndSurviveLoading() {
		// Order of the script: find the stick, pause, continue, inspect the stick, then save under
		// "hints", quit to the menu and load that save again.
		string[] shows = Shows("click Woodpile", "wait 2", "show", "key Escape", "show", "click Continue", "wait 1", "show",
			"click Item_stick", "wait 0.5", "key Space", "wait 2", "show",
			"key Escape", "click Save", "click New Savegame", "type hints", "click SavegameOk", "wait 1", "key Escape",
			"click ExitToMenu", "wait 3", "click Load", "click hints", "click SavegameOk", "wait 4", "show");
		// shows[1] has the pickup hint, the pause in shows[2] hides it, continuing in shows[3]
		// brings it back, and the drop hint replaces it after inspection and again after loading.
		Assert.Contains("text TutItemText \"Click the stick to look at it.\"", shows[1]);
		Assert.DoesNotContain("TutItemText", shows[2]);
		Assert.Contains("TutItemText", shows[3]);
		foreach (string s in new[] { shows[4], shows[5] }) {
			Assert.Contains("text TutDropText \"Drag a thing onto another to use them together.\"", s);
			Assert.Contains("text TutDropArrowText", s);
			Assert.DoesNotContain("TutItemText", s);
		}
	}

	[Fact]
	public void HintsHonourTheSettingFollowTheirSlotAndBoundArrowsMirrorThePanel() {
		Level(() => {
			// With tutorials off, picking up the stick should leave the item hint hidden.
			TheGameSettings.inst.showTutorial = false;
			Inventory.Item stick = Inventory.Item.byKey("stick");
			stick.pickup();
			Engine.Run(1.5f);
			Assert.Null(GameObject.Find("TutItem"));
			Assert.Equal(TutorialDisplayObject.State.Hidden, Get<CaveTutorialTrigger>("TutorialTrigger").tutorialItem.state);
			TheGameSettings.inst.showTutorial = true;
			stick.inspect();
			Engine.Run(1.5f);
			RectTransform slot = Get<RectTransform>("Item_stick"), arrow = Get<RectTransform>("TutDropArrow");
			// The drop arrow is expected to sit 50 units above the stick's inventory slot.
			Assert.Equal(slot.anchoredPosition + new Vector2(0, 50), arrow.anchoredPosition);
			// Hints are expected to vanish in Dialog mode and return in InGame mode without any
			// frame in between.
			Game.mode = Game.Mode.Dialog;
			Assert.Null(GameObject.Find("TutDrop"));
			Assert.Null(GameObject.Find("TutDropArrow"));
			Game.mode = Game.Mode.InGame;
			Assert.NotNull(GameObject.Find("TutDrop"));
			Assert.NotNull(GameObject.Find("TutDropArrow"));
			// A shown hint switched off from outside, as a panel does to its bound hints, comes back
			// with a load of the same state.
			SaveGame.fireSaveGameSaveNotification();
			GameObject.Find("TutDrop").SetActive(false);
			SaveGame.fireSaveGameLoadNotification();
			Assert.NotNull(GameObject.Find("TutDrop"));
		});
	}

	[Fact]
	public void BindingsFollowHdSettingCamerasInventoryEnemiesAndSign() {
		Level(() => {
			Light torch = Get<Light>("Torch"), lamp = Get<Light>("SignLamp");
			AudioSource brook = Get<AudioSource>("Brook"), birds = Get<AudioSource>("Birds"), crickets = Get<AudioSource>("Crickets");
			Light glow = (Light)Get<BindToInventory>("PokerGlowBinding").targets[0];
			Assert.True(torch.enabled && Get<ParticleSystem>("TorchFlame").isPlaying);
			// At the start, with HD effects on and Camera1 active, the torch burns, the brook and
			// crickets are muted and the birds play; the lamp and poker glow are off.
			Assert.True(brook.mute && crickets.mute && !birds.mute);
			Assert.False(lamp.enabled || glow.enabled);
			TheGameSettings.inst.showHDEffects = false;
			Utils.switchCam(GameObject.Find("Camera2"), true);
			Inventory.Item.byKey("poker").pickup();
			Get<TouchablePointOfInterest>("Sign").enabled = true;
			GameObject.Find("Zombie").SetActive(false);
			// One frame is enough for each binding to follow the changed setting, camera,
			// inventory, enemy and sign.
			Engine.Frame();
			Assert.False(torch.enabled || Get<ParticleSystem>("TorchFlame").isPlaying);
			Assert.True(!brook.mute && !crickets.mute && birds.mute);
			Assert.True(lamp.enabled && glow.enabled);
			// A binding whose only target is its own transform is expected to switch itself off
			// after one frame.
			BindToInventory bound = Ui.Obj("Bad").AddComponent<BindToInventory>();
			bound.targets.Add(bound.transform);
			Engine.Frame();
			Assert.False(bound.enabled);
		});
	}

	[Fact]
	public void SpyglassZoomsUntilEscapeAndCameraTriggerSwitchesToItsCamera() {
		// Escape leaves the zoom for Camera1; clicking the lookout walks the player into a trigger
		// that switches to Camera2.
		string[] shows = Shows("click Spyglass", "wait 1", "show", "key Escape", "wait 1", "show", "click Lookout", "wait 4", "show");
		Assert.Contains("mode: InGameZoom", shows[1]);
		Assert.Contains("camera: PortalZoom", shows[1]);
		Assert.Contains("mode: InGame,", shows[2]);
		Assert.Contains("camera: Camera1", shows[2]);
		Assert.Contains("Camera Trigger: Switching to camera Camera2", shows[2]);
		Assert.Contains("camera: Camera2", shows[3]);
	}
}
