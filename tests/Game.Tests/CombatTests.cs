/*
 * Runs the game in this process and checks what it logs. Run appends step lists to
 * LevelTests.NewGame, plays them through a disposable Play and returns the output text that the
 * asserts search. Level builds the level directly, so a test can call Character and Engine itself.
 * Attack and WithPoker supply the steps, and Health reads the player's health from a "show" dump.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Fighting, dying and healing in the host's level.</summary>
public class CombatTests
{
	static readonly string[] WithPoker = { "click Clearing", "wait 3", "click Chest", "wait 1", "key Space", "wait 1" };

	/// <summary>
	/// Gives 2 × times steps, each click on the zombie followed by a 1.2 second wait; Attack(2)
	/// gives click, wait, click, wait.
	/// </summary>
	static string[] Attack(int times) {
		string[] steps = new string[times * 2];
		for (int i = 0; i < times; i++) {
			steps[2 * i] = "click Zombie";
			steps[2 * i + 1] = "wait 1.2";
		}
		return steps;
	}

	static string Run(params string[][] parts) {
		string[] all = LevelTests.NewGame;
		foreach (string[] p in parts) all = LevelTests.Concat(all, p);
		using (Play play = new Play()) {
			return play.Run(all);
		}
	}

	[Fact]
	public void PlayerStrikesTheEnemyWithThePoker() {
		string s = Run(WithPoker, new[] { "click Camp", "wait 3", "click Zombie", "show" }, Attack(10));
		Assert.Contains("health bar 32 of 32", LevelTests.Shows(s)[0]);
		Assert.Contains("cursor: pointer.attack", Play.After(s, "show"));
		Assert.Contains("Player->setState:attack", s);
		Assert.Contains("Zombie was hit, health now: 1 of 3", s);
		Assert.Contains("Zombie was hit DEADLY, health now: 0 of 3", s);
	}

	static float Health(string show) {
		// The search starts at "player at" so that an earlier "health " is skipped, and 7 is the
		// length of "health ". The number runs to the next space and is parsed with the invariant
		// culture, so "3.5" reads the same in any locale.
		int i = show.IndexOf("health ", show.IndexOf("player at")) + 7;
		return float.Parse(show.Substring(i, show.IndexOf(' ', i) - i), System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void EnemyDiesIntoACloudAndThePlayerDiesIntoTheGrave() {
		string s = Run(WithPoker, new[] { "click Camp", "wait 3" }, Attack(10), new[] { "wait 4", "show" });
		Assert.Contains("Zombie was hit DEADLY", s);
		Assert.True(s.IndexOf("AstarPath: scan", s.IndexOf("Zombie was hit DEADLY")) > 0);
		Assert.Contains("Character death:Zombie", s);
		Assert.DoesNotContain("enemy Zombie", LevelTests.Shows(s)[0]);

		s = Run(new[] { "click Camp", "wait 60", "show", "key Escape", "wait 3", "show" });
		string[] shows = LevelTests.Shows(s);
		Assert.Contains("Player was hit, health now: 4 of 5", s);
		Assert.Contains("Character death:Player", s);
		Assert.Contains("scene: Grave", shows[0]);
		Assert.Contains("text TombstoneText \"" + DateTime.Now.ToString("dd / MM / yy") + "\"", shows[0]);
		Assert.Contains("scene: MainMenu", shows[1]);
	}

	[Fact]
	public void HitsMissByChanceStopAtZeroKillOnceAndEnemiesAttackOnlyInRangeInGame() {
		Character zombie = Level();
		int deaths = 0;
		Character.CharacterCallback counted = c => { if (c == zombie) deaths++; };
		Character.onDeath += counted;
		// With hitChance 0 this hit misses and health stays at 3; the next two 5-damage hits must
		// stop health at 0 and count one death.
		zombie.hit(new Weapon(5) { hitChance = 0 });
		Assert.Equal(3, zombie.health);
		zombie.hit(new Weapon(5));
		zombie.hit(new Weapon(5));
		Engine.Run(4);
		// onDeath is static, so the handler is removed to stop it counting in later tests.
		Character.onDeath -= counted;
		Assert.Equal(0, zombie.health);
		Assert.Equal(1, deaths);

		zombie = Level();
		// Setting the claw's hitChance to 1 lets the later health checks rely on hits landing once
		// the player is moved within reach.
		Game.props.getWeaponByID("claw").hitChance = 1;
		Engine.Run(5);
		Assert.Equal(5, Character.player.health);
		Character.player.transform.position = new Vector3(-2.5f, 0, -2);
		Game.mode = Game.Mode.MetaMenu;
		Engine.Run(5);
		Assert.Equal(5, Character.player.health);
		Game.mode = Game.Mode.InGame;
		Engine.Run(5);
		Assert.True(Character.player.health < 5);

		// An attack animation shorter than the enemy's wind-up: idle again, it still waits its delay.
		zombie = Level();
		zombie.attackState = "hit";
		Character.player.transform.position = new Vector3(-2.5f, 0, -2);
		// Steps at most 300 frames until the zombie enters "hit", then expects it idle 0.55 s
		// later.
		for (int i = 0; i < 300 && !zombie.isState("hit"); i++) Engine.Frame();
		Engine.Run(0.55f);
		Assert.True(zombie.isIdle);
	}

	/// <summary>The host's level with its GUI, built in this process; returns its enemy.</summary>
	internal static Character Level() {
		Game.props = null;
		SaveGame.current = new SaveGame();
		Game.mode = Game.Mode.InGame;
		Engine.RegisterScene(GuiScene.Name, GuiScene.Build);
		Play.Scene(LevelScene.Build);
		Engine.Run(2.5f);
		return GameObject.Find("Zombie").GetComponent<Character>();
	}

	[Fact]
	public void FreshWaterOnThePlayerHealsAndGivesTheGlassBack() {
		string s = Run(new[] { "click Well", "wait 1", "key Space", "wait 1", "click Camp", "wait 3" },
			new[] { "wait 4", "click Start", "wait 4", "show", "drag Item_glassFreshwater Player", "wait 1", "show" });
		string[] shows = LevelTests.Shows(s);
		Assert.Contains("inventory: Item_glassFreshwater", shows[0]);
		Assert.Contains("inventory: Item_glass\n", shows[1]);
		// Fresh water heals 1.5, capped at 5: from 4 the expected value is min(5, 5.5) = 5.
		Assert.Equal(Math.Min(5, Health(shows[0]) + 1.5f), Health(shows[1]));
	}
}
