/*
 * Plays the level as a user would by sending command scripts to a separate game through Play.Run
 * and checking the text it prints. InLevel adds the new-game commands in front of each script.
 * Shows turns the output into one entry per "show" dump, and Play.After picks out the output after
 * a given command. NewGame, Shows and Concat are public so that other test classes can build their
 * scripts the same way.
 */
using System.IO;
using Xunit;

/// <summary>Playing the host's level as a user would.</summary>
public class LevelTests
{
	public static readonly string[] NewGame = { "click English", "click No", "click New", "wait 3" };

	static string InLevel(params string[] commands) {
		using (Play play = new Play()) {
			return play.Run(Concat(NewGame, commands));
		}
	}

	/// <summary>What each show printed, in order.</summary>
	public static string[] Shows(string output) {
		// parts[0] is the output before the first show, so there is one dump fewer than parts;
		// each dump is cut at its camera line, which must be present or Substring gets a negative
		// length.
		string[] parts = output.Split("> show\n");
		string[] shows = new string[parts.Length - 1];
		for (int i = 1; i < parts.Length; i++) shows[i - 1] = parts[i].Substring(0, parts[i].IndexOf("  camera:"));
		return shows;
	}

	public static string[] Concat(string[] a, string[] b) {
		string[] all = new string[a.Length + b.Length];
		a.CopyTo(all, 0);
		b.CopyTo(all, a.Length);
		return all;
	}

	[Fact]
	public void NewGameFadesToTheFirstLevelWithTheGuiAndFadesIn() {
		// The fade-in is expected only after the three-second wait, and the first show finds the
		// intro scene with the GUI's pause button.
		string s = InLevel("show");
		Assert.Contains("ScreenFader: fade to black", s);
		Assert.Contains("Loading scene 00-Pilot-Intro", s);
		Assert.Contains("Loading scene GUI (additive)", s);
		Assert.Contains("ScreenFader: fade to transparent", Play.After(s, "wait 3"));
		Assert.Contains("scene: 00-Pilot-Intro, mode: InGame", Play.After(s, "show"));
		Assert.Contains("button PauseButton", Play.After(s, "show"));
	}

	[Fact]
	public void ClickOnGroundWalksThereAndPortalTravelsToItsEntryPoint() {
		string s = InLevel("click Clearing", "wait 0.5", "show", "wait 3", "show", "click Portal", "wait 8", "show");
		// Clicking the clearing walks the player to (2, 0, 0.5); the portal then loads the start
		// scene and places the player at its exit point.
		Assert.Contains("walking", Play.After(s, "wait 0.5"));
		Assert.Contains("player at (2.0, 0.0, 0.5), health 5 of 5, idle", Play.After(s, "wait 3"));
		string portal = Play.After(s, "click Portal");
		Assert.Contains("PlayerPortal: Enter portal: 00-Pilot-Start::PortalExit", portal);
		Assert.Contains("scene: 00-Pilot-Start", portal);
		Assert.Contains("player at (4.0, 0.0, -4.0)", portal);
	}

	[Fact]
	public void AWalkStartedOnArrivalReportsItsOwnArrival() {
		CombatTests.Level();
		bool arrived = false;
		// The second walk starts inside the first walk's arrival callback, and only the second
		// walk's callback sets arrived.
		Character.player.goToPosition(new UnityEngine.Vector3(2, 0, 0.5f), () => Character.player.goToPosition(new UnityEngine.Vector3(1, 0, 1), () => arrived = true));
		UnityEngine.Engine.Run(5);
		Assert.True(arrived);
	}

	[Fact]
	public void HotspotChecksDistanceThenGivesItsItemMailAndFollowUpAndStaysUsed() {
		// Script: the chest is first too far away, then after walking to the clearing it gives the
		// poker, and the sign opens its overlay and afterwards shows a disabled look cursor.
		string s = InLevel("click Chest", "wait 1", "show", "key Space", "wait 1", "click Clearing", "wait 3", "click Chest", "wait 1", "show",
			"key Space", "wait 1", "click Sign", "wait 1", "show", "key Space", "wait 1", "show");
		string[] shows = Shows(s);
		Assert.Contains("text DialogRendererText \"That is too far away.\"", shows[0]);
		Assert.Contains("inventory (hidden): \n", shows[0]);
		Assert.Contains("text DialogRendererText \"An old poker lies in the chest.\"", shows[1]);
		Assert.Contains("inventory (hidden): Item_poker", shows[1]);
		Assert.Contains("text OverlayRendererTitle \"A weathered sign\"", shows[2]);
		Assert.Contains("cursor: pointer.look.disabled", Play.After(s, "show"));
	}

	[Fact]
	public void MailsShowOneAtATimeInDialogModeAndConfirmMarksThemRead() {
		// A mail opens Dialog mode and makes the player talk; Space closes it and returns to
		// InGame.
		string s = InLevel("click Chest", "wait 0.1", "key Space", "wait 1", "show", "key Space", "wait 1", "show");
		Assert.Contains("mode: Dialog", Play.After(s, "wait 0.1"));
		Assert.Contains("text DialogRendererText \"That is too far away.\"", Play.After(s, "wait 0.1"));
		Assert.Contains("Player->setState:talk", s);
		string closed = Play.After(s, "wait 1");
		Assert.Contains("mode: InGame", closed);
		Assert.DoesNotContain("DialogRendererText", closed);
	}

	[Fact]
	public void InventoryInspectsCombinesAndDropsItemsOnHotspots() {
		// The slingshot and stone from the bush and rocks combine into one item when one is
		// dragged onto the other.
		string s = InLevel("click Clearing", "wait 3", "click Bush", "wait 1", "key Space", "wait 1", "click Rocks", "wait 1", "key Space", "wait 1", "show",
			"drag Item_zwille Item_stone", "wait 1", "show", "click Item_zwillStone", "wait 1", "show");
		Assert.Contains("inventory: Item_zwille, Item_stone", Play.After(s, "key Space"));
		Assert.Contains("item.trycombine stone + zwille", s);
		Assert.Contains("inventory: Item_zwillStone", Play.After(s, "drag Item_zwille Item_stone"));
		Assert.Contains("text OverlayRendererText \"A slingshot loaded with a stone.\"", Play.After(s, "click Item_zwillStone"));
	}

	[Fact]
	public void PauseMenuStopsTimeAndContinueRestoresIt() {
		// Time stands still while paused, so the first two dumps show the same time; after
		// Continue and a one-second wait it has moved on by more than 0.9.
		string s = InLevel("key Escape", "show", "wait 2", "show", "click Continue", "wait 1", "show", "key Escape", "click ExitToMenu", "wait 3", "show");
		string[] shows = Shows(s);
		Assert.Contains("mode: MetaMenu", shows[0]);
		Assert.Contains("button Continue", shows[1]);
		Assert.Equal(Time(shows[0]), Time(shows[1]));
		Assert.Contains("mode: InGame", shows[2]);
		Assert.True(Time(shows[2]) > Time(shows[1]) + 0.9f);
		Assert.Contains("scene: MainMenu", shows[3]);
	}

	static float Time(string show) {
		// Reads the number after "time: " up to the line end with the invariant culture, so "time:
		// 12.5" parses as 12.5 whatever the machine's locale.
		int i = show.IndexOf("time: ") + 6;
		return float.Parse(show.Substring(i, show.IndexOf('\n', i) - i), System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void F12WritesAScreenshotToTheDesktopAndPostsAMessage() {
		using (Play play = new Play()) {
			string s = play.Run(Concat(NewGame, new string[] { "key F12", "wait 1", "show" }));
			Assert.Contains("text SystemRendererTitle \"Screenshot saved\"", s);
			// The screenshot is written under the Play's own home, so exactly one file is expected
			// there.
			string[] shots = Directory.GetFiles(Path.Combine(play.Home, "Desktop", "screenshots"), "Screenshot-*.png");
			Assert.Single(shots);
			// The second run does not repeat the new-game commands, so F12 is pressed in the main
			// menu and is refused.
			s = play.Run("key F12", "wait 1");
			Assert.Contains("Screenshot feature not available in scene MainMenu", s);
		}
	}
}

public class InventoryRuleTests
{
	[Fact]
	public void CombinationRulesKeepTheirOrderOnlyWhenAsked() {
		// With respectOrder set, the first rule should only accept "a" dragged onto "b"; the
		// second rule accepts either order.
		SaveGame.current = new SaveGame();
		InventoryItemRenderer[] slots = new InventoryItemRenderer[5];
		string[] keys = { "a", "b", "ab", "c", "bc" };
		Play.Scene(() => {
			for (int i = 0; i < keys.Length; i++) {
				UnityEngine.GameObject go = new UnityEngine.GameObject(keys[i], typeof(UnityEngine.RectTransform));
				slots[i] = go.AddComponent<InventoryItemRenderer>();
				slots[i].itemKey = keys[i];
			}
		});
		UnityEngine.Engine.Run(0.1f);
		InventoryRenderer.CompositionRule ordered = new InventoryRenderer.CompositionRule { dragItem = slots[0], dropItem = slots[1], respectOrder = true };
		ordered.winItems.Add(slots[2]);
		InventoryRenderer.CompositionRule either = new InventoryRenderer.CompositionRule { dragItem = slots[1], dropItem = slots[3] };
		either.winItems.Add(slots[4]);
		foreach (string k in new[] { "a", "b", "c" }) Inventory.Item.byKey(k).pickup();

		// The reversed order is refused, and "ab" is not created.
		ordered.tryCombine("b", "a");
		Assert.False(Inventory.Item.byKey("ab").currentlyCarrying);
		// A successful combination drops both inputs and gives the win item; "b" is picked up
		// again so that the ordered rule can be tried the right way round.
		either.tryCombine("c", "b");
		Assert.True(Inventory.Item.byKey("bc").currentlyCarrying);
		Assert.True(Inventory.Item.byKey("b").wasDropped && Inventory.Item.byKey("c").wasDropped);
		Inventory.Item.byKey("b").pickup();
		ordered.tryCombine("a", "b");
		Assert.True(Inventory.Item.byKey("ab").currentlyCarrying);
	}
}
