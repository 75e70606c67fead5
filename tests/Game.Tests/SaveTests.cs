/*
 * Plays saving and loading end to end through the host and checks both what the host printed and
 * the files left under the data folder's savegames directory; a few tests run the game's classes
 * in this process instead, through Play.Scene and SaveGame.current. Command arrays are joined in
 * order and sent to one Play.Run, and every Run starts a new host process. Runs made from the same
 * Play share its home, so a later run sees the saves and settings an earlier one wrote. Play.Shows
 * splits the printed output at each show command so that each dump can be checked on its own.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Saving and loading through the pause menu and the main menu, as a user would.</summary>
public class SaveTests
{
	/// <summary>
	/// Keystrokes for saving from the pause menu. Escape opens the menu, then the chosen slot is
	/// clicked, the name is typed and OK is pressed. With the default slot a new save is made;
	/// passing an existing slot's label overwrites that slot.
	/// </summary>
	static string[] SaveAs(string name, string slot = "New Savegame") {
		return new string[] { "key Escape", "click Save", "wait 0.5", "click " + slot, "type " + name, "click SavegameOk", "wait 1" };
	}

	/// <summary>
	/// Joins the parts in order, so Steps(a, b) sends a's commands and then b's. With no parts at
	/// all it returns an empty array.
	/// </summary>
	static string[] Steps(params string[][] parts) {
		string[] all = new string[0];
		foreach (string[] p in parts) all = LevelTests.Concat(all, p);
		return all;
	}

	static string Saves(Play play) { return Path.Combine(play.DataPath, "savegames"); }

	[Fact]
	public void SaveFiltersTheNameWritesXmlAndThumbnailAndOverwritesAnExistingSlot() {
		using (Play play = new Play()) {
			// The first show dumps the save dialog before a name is typed, and the second dumps
			// the game after the save. The typed name Fo-rest!? must be stored as Fo-rest.
			string s = play.Run(Steps(LevelTests.NewGame, new[] { "key Escape", "click Save", "wait 0.5", "show", "click New Savegame", "type Fo-rest!?", "click SavegameOk", "wait 1", "show" }));
			string[] shows = LevelTests.Shows(s);
			Assert.Contains("text labelText \"New Savegame\"", shows[0]);
			Assert.Contains("button SavegameOk \"Save\"", shows[0]);
			Assert.Contains("mode: InGame", shows[1]);
			Assert.Contains("text SystemRendererTitle \"Game saved\"", shows[1]);
			// The first save of a new home goes to Game000.dat, and its XML keeps the display name
			// in the peek_n attribute.
			Assert.Contains("peek_n=\"Fo-rest\"", File.ReadAllText(Path.Combine(Saves(play), "Game000.dat")));
			byte[] png = File.ReadAllBytes(Path.Combine(Saves(play), "Game000.dap"));
			// The .dap file beside it holds the thumbnail. A PNG file starts with the byte 0x89
			// followed by the letters PNG, so byte 1 is 'P'.
			Assert.Equal((byte)'P', png[1]);

			// A second host run starts a game from the main menu and picks the existing Fo-rest
			// slot instead of New Savegame. That must overwrite the slot in place: one .dat
			// remains, and it carries the new name Hill.
			s = play.Run(Steps(new[] { "click New", "wait 3", "key Escape", "click Save", "wait 0.5", "show" }, new[] { "click Fo-rest", "type Hill", "click SavegameOk", "wait 1" }));
			Assert.Contains("text labelText \"Fo-rest\"", LevelTests.Shows(s)[0]);
			Assert.Single(Directory.GetFiles(Saves(play), "*.dat"));
			Assert.Contains("peek_n=\"Hill\"", File.ReadAllText(Path.Combine(Saves(play), "Game000.dat")));
		}
	}

	[Fact]
	public void LoadListsSlotsNewestFirstDeletesAndRestoresTheSavedState() {
		using (Play play = new Play()) {
			string s = play.Run(Steps(LevelTests.NewGame, new[] { "click Clearing", "wait 3", "click Chest", "wait 1", "key Space", "wait 1" }, SaveAs("Alpha"),
				new[] { "click Lookout", "wait 7" }, SaveAs("Beta")));
			// Two named saves plus the autosave that walking to Lookout makes (see the autosave
			// test below) give three .dat files.
			Assert.Equal(3, Directory.GetFiles(Saves(play), "*.dat").Length);

			// SavegameDelete switches the dialog into delete mode, so the first OK removes Alpha.
			// The second click switches it back, so the next OK loads Beta, and the last show must
			// reflect Beta's saved state.
			s = play.Run("click Load", "wait 0.5", "show", "click SavegameDelete", "click Alpha", "click SavegameOk", "wait 0.5", "show",
				"click SavegameDelete", "click Beta", "click SavegameOk", "wait 4", "show");
			string[] shows = LevelTests.Shows(s);
			string list = shows[0];
			// Newest first means Beta, which was saved last, then the autosave made on the way to
			// Lookout, then Alpha, which was saved first.
			Assert.True(list.IndexOf("\"Beta\"") < list.IndexOf("\"Autosave\"") && list.IndexOf("\"Autosave\"") < list.IndexOf("\"Alpha\""));
			Assert.Contains("image thumb 160x90", list);
			Assert.Contains("button SavegameOk \"Load\"", list);
			Assert.DoesNotContain("\"Alpha\"", shows[1]);
			// Alpha was the first save and so owned Game000. Deleting it must remove both the XML
			// file and its thumbnail.
			Assert.False(File.Exists(Path.Combine(Saves(play), "Game000.dat")) || File.Exists(Path.Combine(Saves(play), "Game000.dap")));
			// Beta was saved after the chest and the walk to Lookout, so loading it must bring
			// back the scene, the item and the position that the asserts name.
			Assert.Contains("scene: 00-Pilot-Intro", shows[2]);
			Assert.Contains("inventory: Item_poker", shows[2]);
			Assert.Contains("player at (8.0, 0.0, 8.0)", shows[2]);
		}
		}

	[Fact]
	public void CameraTriggerAutosavesOnceThePlayerHasStopped() {
		using (Play play = new Play()) {
			string s = play.Run(LevelTests.Concat(LevelTests.NewGame, new[] { "click Lookout", "wait 7" }));
			int scheduled = s.IndexOf("Camera Trigger scheduled autosave.");
			int stopped = s.IndexOf("Player->setState:idle", scheduled);
			// The log lines must appear in this order: the camera switch, the scheduled autosave,
			// the player turning idle, and then the Autosave line. This shows the save waits for
			// the walk to end rather than firing at the camera switch. The idle line is searched
			// only from the scheduling onward, so an earlier idle line does not count.
			Assert.True(scheduled > s.IndexOf("Switching to camera Camera2") && stopped > scheduled && s.IndexOf("Autosave\n") > stopped);
			// auto.dat is the autosave's own file name, kept apart from the numbered slots.
			Assert.True(File.Exists(Path.Combine(Saves(play), "auto.dat")));
		}
	}

	[Fact]
	public void LoadHidesTheAutosaveBySettingAndHandlesBrokenSavesAndMissingLevels() {
		using (Play play = new Play()) {
			play.Run(LevelTests.Concat(LevelTests.NewGame, new[] { "click Lookout", "wait 7" }));
			// Broken.dat is XML cut off after a readable peek_n, so it is listed but cannot be
			// loaded.
			File.WriteAllText(Path.Combine(Saves(play), "Broken.dat"), "<SaveGame peek_n=\"Broken\"><DataSlots>");
			// Lost.dat is a copy of the autosave whose level name is replaced by one that no scene
			// holds.
			File.WriteAllText(Path.Combine(Saves(play), "Lost.dat"), File.ReadAllText(Path.Combine(Saves(play), "auto.dat")).Replace("00-Pilot-Intro", "99-Missing"));
			// HideAutoSave is toggled in Settings before Load, so the list must leave out the
			// autosave. Loading Broken fails back to the main menu, and the slot clicked as
			// Savegame is then the only other listed save, Lost.dat, whose missing level ends in
			// MainFatalError.
			string s = play.Run("click Settings", "click HideAutoSave", "click Back", "click Load", "wait 0.5", "show",
				"click Broken", "click SavegameOk", "wait 1", "show", "click Load", "wait 0.5", "click Savegame", "click SavegameOk", "wait 3", "show");
			string[] shows = LevelTests.Shows(s);
			Assert.DoesNotContain("Autosave", shows[0]);
			Assert.Contains("text labelText \"Broken\"", shows[0]);
			Assert.Contains("Error: Could not load savegame Broken!", s);
			Assert.Contains("scene: MainMenu", shows[1]);
			Assert.Contains("button New", shows[1]);
			Assert.Contains("Could not load savegame level 99-Missing", s);
			Assert.Contains("scene: MainFatalError", shows[2]);
		}
	}

	[Fact]
	public void SavedMailsKeepAnswersWithSpacesAndMatchByContent() {
		// Runs in this process on a fresh static save. addOnce with a mail built from the same
		// arguments must return the instance already in the mailbox rather than add a second one.
		SaveGame.current = new SaveGame();
		Mail asked = SaveGame.current.addOnce(new Mail("DIALOG", string.Empty, "level.chest", -1, new[] { "Yes, please", "No" }));
		Assert.Same(asked, SaveGame.current.addOnce(new Mail("DIALOG", string.Empty, "level.chest", -1, new[] { "Yes, please", "No" })));
		// The answers go through a write and a read by file name. An answer containing a space and
		// a comma must come back whole, in the same order.
		SaveGame.current.__saveFile("_mails_");
		Assert.Equal(new[] { "Yes, please", "No" }, SaveGame.__loadFile("_mails_").mailbox[0].mbAnswers);
	}

	[Fact]
	public void SlotListTakesASelectionWhileNothingIsSelected() {
		ListMaker2 list = null;
		// Builds the list as a scene would: a container rect for the rows and a row prototype that
		// carries a Text.
		Play.Scene(() => {
			list = Ui.Obj("Slots").AddComponent<ListMaker2>();
			list.container = Ui.Rect("Rows", list.transform, 0, 0, 300, 200).GetComponent<RectTransform>();
			list.itemPrototype = Ui.Rect("Row", list.transform, 0, 0, 300, 40);
			list.itemPrototype.AddComponent<UnityEngine.UI.Text>();
		});
		ListMaker2.ListItem a = new ListMaker2.ListItem("a"), b = new ListMaker2.ListItem("b");
		list.populateList(new[] { a, b });
		// Assigning selected while nothing was selected must mark b alone. allowMultiple is
		// expected to be on.
		list.selected = new System.Collections.Generic.List<ListMaker2.ListItem> { b };
		Assert.True(b.isSelected && !a.isSelected && list.allowMultiple);
	}
}

/// <summary>
/// Checks that Persistence writes only the state its serialize flags name when the save
/// notification fires, and puts that state back on the load notification.
/// </summary>
public class PersistenceTests
{
	/// <summary>
	/// The enabled argument drives both Enabled and NodeLinkDeletions, and position drives both
	/// Position and Rotation. One call therefore sets all four flags these tests read.
	/// </summary>
	static Persistence Keep(GameObject on, Object reference, bool enabled, bool position = false) {
		Persistence p = on.AddComponent<Persistence>();
		p.reference = reference;
		p.serialize.Enabled = enabled;
		p.serialize.Position = position;
		p.serialize.Rotation = position;
		p.serialize.NodeLinkDeletions = enabled;
		return p;
	}

	[Fact]
	public void PersistenceWritesAndRestoresOnlyWhatItsFlagsName() {
		SaveGame.current = new SaveGame();
		GameObject door = null, lamp = null, loose = null;
		CharacterEntryPoint behaviour = null;
		MeshRenderer renderer = null;
		BoxCollider box = null;
		Pathfinding.NodeLink link = null;
		// The door keeps its active state, position and rotation. Each of the lamp's four
		// components has its own Persistence, so their enabled flags and the link's
		// deleteConnection are kept. Loose has every flag off.
		Play.Scene(() => {
			new GameObject("AstarPath").AddComponent<AstarPath>();
			door = new GameObject("Door");
			Keep(door, door, true, true);
			lamp = new GameObject("Lamp");
			behaviour = lamp.AddComponent<CharacterEntryPoint>();
			renderer = lamp.AddComponent<MeshRenderer>();
			box = lamp.AddComponent<BoxCollider>();
			link = lamp.AddComponent<Pathfinding.NodeLink>();
			link.end = door.transform;
			Keep(lamp, behaviour, true);
			Keep(lamp, renderer, true);
			Keep(lamp, box, true);
			Keep(lamp, link, true);
			loose = new GameObject("Loose");
			Keep(loose, loose, false);
		});
		// One tick after building lets the scripts' start-up code run before any value is changed.
		Engine.Run(0.1f);
		door.transform.position = new Vector3(1, 2, 3);
		door.transform.rotation = Quaternion.Euler(0, 90, 0);
		behaviour.enabled = renderer.enabled = box.enabled = false;
		link.deleteConnection = true;
		// The changed values are saved, then every change is undone and the door and Loose are
		// deactivated. The load must return the saved values for exactly what the flags name.
		SaveGame.fireSaveGameSaveNotification();

		door.transform.position = Vector3.zero;
		door.transform.rotation = Quaternion.identity;
		door.SetActive(false);
		behaviour.enabled = renderer.enabled = box.enabled = true;
		link.deleteConnection = false;
		loose.SetActive(false);
		SaveGame.fireSaveGameLoadNotification();

		Assert.True(door.activeSelf);
		Assert.Equal(new Vector3(1, 2, 3), door.transform.position);
		Assert.Equal(90, door.transform.eulerAngles.y, 3);
		Assert.False(behaviour.enabled || renderer.enabled || box.enabled);
		Assert.True(link.deleteConnection);
		// Loose kept nothing, so it must stay as it was left after saving, which is inactive.
		Assert.False(loose.activeSelf);
	}

	[Fact]
	public void ThePlayersPlaceIsNeitherKeptNorRestoredOnTheWayToAnEntryPoint() {
		// Uses the level that CombatTests.Level builds.
		CombatTests.Level();
		Vector3 unset = new Vector3(9, 9, 9);
		// While an entry point is pending, a save must not store the player's position.
		Character.nextEntryPoint = "Lookout";
		SaveGame.fireSaveGameSaveNotification();
		Character.nextEntryPoint = string.Empty;
		// The pos value is read back with (9, 9, 9) as the default. Getting that default back
		// shows nothing was written. nextEntryPoint is static, so it is cleared first so that
		// later tests are not affected.
		Assert.Equal(unset, SaveGame.current.getStore(Character.player.gameObject).getVal("pos", unset));
	}
}
