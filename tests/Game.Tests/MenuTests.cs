/*
 * Exercises the main menu: the first-start prompts, settings toggles, language packs and their
 * fallback, the code panel, a hidden feature item, external pages, and quitting. Several Play.Run
 * calls on one Play share a home, so settings saved by one run are read by the next. The
 * in-process tests build the menu through Menu and call MainMenu's handlers directly, resetting
 * Lang.code or Game.props where they change them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs, played through the host as a user would.</summary>
public class MenuTests
{
	/// <summary>
	/// Answers the two first-start prompts: language English, no feedback.
	/// </summary>
	static readonly string[] Booted = { "click English", "click No" };

	[Fact]
	public void FirstStartAsksLanguageThenFeedbackAndLaterStartsGoStraightToMain() {
		using (Play play = new Play()) {
			string s = play.Run("show", "click Deutsch", "show", "click Ja", "show");
			Assert.Contains("PickerTitle \"Language\"", s.Substring(0, s.IndexOf("> click Deutsch")));
			Assert.Contains("MsgBoxButton1 \"Ja\"", Play.After(s, "click Deutsch"));
			Assert.Contains("button New \"Neues Spiel\"", Play.After(s, "click Ja"));
			// The second run reuses the saved German setting, so it goes straight to the main
			// menu; with no saves, loading is disabled.
			s = play.Run("show");
			Assert.Contains("button New \"Neues Spiel\"", s);
			Assert.Contains("button Load \"Spiel laden\" (disabled)", s);
			Assert.Contains("button SocialNetwork \"Soziales Netzwerk\" (disabled)", s);
			Assert.DoesNotContain("PickerTitle", s);
		}
	}

	[Fact]
	public void SettingsTogglesFollowTheirCheckboxesEscapeIsDebouncedAndResetClearsAndQuits() {
		using (Play play = new Play()) {
			string s = play.Run(LevelTests.Concat(Booted, new[] { "click Settings", "show", "click UpdateCheck", "click HDFX", "click HideAutoSave", "click Tutorial",
				"click Feedback", "click Yes", "show", "key Escape", "wait 0.5", "show", "click Settings", "key Escape", "show", "wait 1", "key Escape", "show" }));
			string[] shows = LevelTests.Shows(s);
			// shows[0] has the default state of each checkbox, and shows[1] the opposite state
			// after each one has been clicked.
			Assert.Contains("checkbox FeedbackCheckbox off\n  button UpdateCheck \"Check for Updates\"\n  checkbox UpdateCheckbox on", shows[0]);
			Assert.Contains("checkbox HDFXCheckbox on", shows[0]);
			Assert.Contains("checkbox HideAutoSaveCheckbox off", shows[0]);
			Assert.Contains("checkbox TutorialCheckbox on", shows[0]);
			foreach (string box in new[] { "FeedbackCheckbox on", "UpdateCheckbox off", "HDFXCheckbox off", "HideAutoSaveCheckbox on", "TutorialCheckbox off" }) Assert.Contains(box, shows[1]);
			// Escape right after opening Settings is expected to be ignored (shows[3] still shows
			// HDFX), while after one second it goes back to the main menu.
			Assert.Contains("Escape key invokes Back.onclick", s);
			Assert.Contains("button New", shows[2]);
			Assert.Contains("button HDFX", shows[3]);
			Assert.Contains("button New", shows[4]);

			// After the reset is confirmed, the game quits before its second show, and the next
			// run asks for the language again.
			s = play.Run("click Settings", "click ResetSettings", "show", "click Yes", "show");
			Assert.Contains("text MsgBoxTitle \"Reset Settings\"", LevelTests.Shows(s)[0]);
			Assert.Contains("Application.Quit", s);
			Assert.Single(LevelTests.Shows(s));
			Assert.Contains("PickerTitle \"Language\"", play.Run("show"));

			// Changing the screen resolution is expected to fade to black for 0.5 s and then quit.
			s = play.Run(LevelTests.Concat(Booted, new[] { "click Settings", "click ScreenRes", "click MsgBoxButton1", "wait 1" }));
			Assert.Contains("ScreenFader: fade to black (0.5s)", s);
			Assert.Contains("Application.Quit", s);
		}
	}

	[Fact]
	public void PickedLanguageRetranslatesLabelsAndAnUnknownCodeFallsBackToTheFirstPack() {
		using (Play play = new Play()) {
			play.Run(Booted);
			string prefs = Path.Combine(play.DataPath, "prefs.txt");
			// Replaces the saved language code with one that has no pack, to force the fallback on
			// the next start.
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("lang.code\ten", "lang.code\txx"));
			string s = play.Run("show", "click Settings", "click Language", "click Deutsch", "show");
			// The unknown code falls back to English, and picking Deutsch translates the settings
			// labels and saves "de".
			Assert.Contains("Langpack 'xx' not found. Trying fallback to default.", s);
			Assert.Contains("button New \"New Game\"", LevelTests.Shows(s)[0]);
			Assert.Contains("button HDFX \"HD-Effekte\"", LevelTests.Shows(s)[1]);
			Assert.Contains("lang.code\tde", File.ReadAllText(prefs));
		}
	}

	[Fact]
	public void LanguageRulesFallBackToTheFirstPackAndMarkMissingKeys() {
		Game.props = new GameDefinition.GameProperties();
		Game.props.translations.Add(new LangPack { code = "de", textfile = new TextAsset("menu.new Neues Spiel\n; note\n\nmenu.nospace\n@name Deutsch") });
		Game.props.translations.Add(new LangPack { code = "en", textfile = new TextAsset("menu.new New Game") });
		// Setting "xx" after "en" gives "de", the first pack in the list, not the code set before.
		Lang.code = "en";
		Lang.code = "xx";
		Assert.Equal("de", Lang.code);
		Assert.Equal("Neues Spiel", Lang.get("menu.new"));
		// A key with no text, missing or empty, comes back wrapped in "!"; an empty key gives an
		// empty string. The "; note" line and the blank line are skipped, and "@name" becomes
		// metadata.
		Assert.Equal("!menu.load!", Lang.get("menu.load"));
		Assert.Equal("!menu.nospace!", Lang.get("menu.nospace"));
		Assert.Equal(string.Empty, Lang.get(string.Empty));
		Assert.Contains("name=Deutsch", Lang.getMeta());
		// Clearing the properties lets later tests load the game's own definition.
		Game.props = null;
	}

	/// <summary>The main menu scene built in this process, past its first second.</summary>
	static MainMenu Menu() {
		MainMenu mm = null;
		Game.props = null;
		// Feedback off and language already picked keep the first-start prompts away, so the main
		// canvas is showing after one second.
		TheGameSettings.inst.allowFeedback = false;
		Game.settings.languagePicked = true;
		Play.Scene(() => { MenuScene.Build(); mm = Object.FindObjectOfType<MainMenu>(); });
		Engine.Run(1);
		return mm;
	}

	[Fact]
	public void PromoCodePanelFiltersKeysAndAnswersEachKindOfCode() {
		MainMenu mm = Menu();
		Lang.code = "en";
		// Seven upper-right edge clicks are expected to leave the code panel closed, so the test
		// opens it directly.
		for (int i = 0; i < 7; i++) mm.OnEdgeClickUR();
		Assert.True(mm.canvasMain.activeSelf && !mm.canvasCode.activeSelf);
		mm.hideAll(mm.canvasCode);
		string[] answers = new string[4];
		// The codes are expected to be rejected as malformed, built for MOBILE, needing version
		// 9.99, and unknown, in that order.
		string[] codes = { "d1x-", "m100-abc", "D999-abc", "d100-ab!c" };
		for (int i = 0; i < codes.Length; i++) {
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(mm.codeInput.gameObject);
			InputField.Type(codes[i]);
			Engine.Run(0.1f);
			answers[i] = mm.codeResult.text;
		}
		Assert.Equal(Lang.get("menu.enterCode.invalid"), answers[0]);
		Assert.Equal(Lang.get("menu.enterCode.wrongTarget").Replace("%1", "MOBILE"), answers[1]);
		Assert.Equal(Lang.get("menu.enterCode.needUpdate").Replace("%1", "9.99").Replace("%2", Game.VERSION_SHORT), answers[2]);
		Assert.Equal(Lang.get("menu.enterCode.unknown"), answers[3]);
		// The field keeps only the last code, in upper case and without the "!".
		Assert.Equal("D100-ABC", mm.codeInput.text);
	}

	[Fact]
	public void LanguagePickerFitsItsRowsAndTheHiddenFeatureItemFollowsTheLanguage() {
		MainMenu mm = Menu();
		SelectableFeatureListItem puddle = mm.canvasSettings.GetComponentInChildren<SelectableFeatureListItem>(true);
		Assert.False(puddle.gameObject.activeSelf);
		foreach (string code in new[] { "en", "de" }) {
			Lang.code = code;
			mm.OnBtnSettings();
			// Opening Settings should rebuild the hidden item's label in the current language.
			Assert.Equal(Lang.get("menu.enableFeature").Replace("%1", Lang.get("menu.puddleJump")), puddle.GetComponentInChildren<Text>(true).text);
		}
		mm.OnBtnSettings_Lang();
		RectTransform list = mm.canvasPicker.GetComponentInChildren<ListMaker>().GetComponent<RectTransform>();
		// The picker list is expected to be 40 units high for each language pack.
		Assert.Equal(Game.props.translations.Count * 40f, list.sizeDelta.y);
		Lang.code = "en";
	}

	[Fact]
	public void PuddleJumpStaysHiddenAndTheShortcutStaysLockedWithoutACode() {
		using (Play play = new Play()) {
			// Without a code, the feature stays out of Settings and the shortcut does not walk the
			// player anywhere.
			string s = play.Run(LevelTests.Concat(Booted, new[] { "click Settings", "show", "click Back", "click New", "wait 3", "click Shortcut", "wait 1", "show" }));
			Assert.DoesNotContain("PuddleJump", LevelTests.Shows(s)[0]);
			Assert.DoesNotContain("PathWalker got to position", Play.After(s, "click Shortcut"));
		}
	}

	[Fact]
	public void ExitFadesThenQuitsCreditsAndDiscussOnlineOpenTheirPages() {
		using (Play play = new Play()) {
			string s = play.Run(LevelTests.Concat(Booted, new[] { "click Settings", "wait 4", "key Escape", "click DiscussOnline", "click Credits", "wait 3", "show",
				"click Next", "click Next", "click Next", "wait 3", "click Settings", "key Escape", "click Exit", "wait 1", "show" }));
			Assert.Contains("Escape key invokes Back.onclick", Play.After(s, "click Settings"));
			Assert.Contains("OpenURL: http://support.studio.example", s);
			Assert.Contains("scene: FullCredits", LevelTests.Shows(s)[0]);
			// The fade is logged before the quit, and the run stops at the quit, so only the
			// credits dump remains.
			Assert.True(s.IndexOf("ScreenFader: fade to black (0.5s)") < s.IndexOf("Application.Quit"));
			Assert.Single(LevelTests.Shows(s));
		}
	}

	[Fact]
	public void ExploreOpensTheSavegameFolderThroughTheDesktop() {
		using (Play play = new Play()) {
			string s = play.Run(LevelTests.Concat(Booted, new[] { "click Settings", "click ExploreSavegames" }));
			// The savegames folder is expected under the Play's data path.
			Assert.Contains("xdg-open: " + Path.Combine(play.DataPath, "savegames"), s);
		}
	}

	[Fact]
	public void VersionLabelShowsTheBuildsVersion() {
		using (Play play = new Play()) {
			// The label is expected to show the version of the assembly that holds Game.
			Assert.Contains("button VersionLabel \"Version " + typeof(Game).Assembly.GetName().Version + "\"", play.Run(LevelTests.Concat(Booted, new[] { "show" })));
		}
	}
}
