/*
 * Covers signing in to the game's social network and the achievements, once through the host's
 * phone build and then in this process with the GooglePlayGames library and Unity's Social.Active.
 * While no social platform is active, achievement bits and events live in the save's flags store.
 * Once PlayGamesPlatform is activated and signed in, events are kept on the platform and are only
 * seen after syncEventCache reloads them. Social.Active, the sign-in and
 * Application.isMobilePlatform are static and shared by every test, so the tests that change them
 * set them back at their end.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests
{
	[Fact]
	public void PhoneBuildSignsInRemembersTheSignInAndSignsOut() {
		using (Play play = new Play()) {
			// The --mobile runs share one home. The first run signs in, and the later runs must
			// still know the user without signing in again.
			string s = play.Run(true, "click English", "click No", "click SocialNetwork", "click SignInGoogle", "wait 1", "show", "click Achievements");
			Assert.Contains("text UserName \"Player One\"", Play.After(s, "show"));
			Assert.Contains("text NetworkInfo \"Signed in with Google Play\"", s);
			Assert.Contains("PlayGames achievements of Player One", Play.After(s, "click Achievements"));
			// Playing from the well to the chest must earn the treasure achievement on the
			// signed-in platform.
			s = play.Run(true, "click New", "wait 3", "click Well", "wait 1", "key Space", "wait 1", "click Clearing", "wait 3", "click Chest", "wait 1");
			Assert.Contains("Gain Achievement complete #ACH_TREASURE: success", s);
			s = play.Run(true, "click SocialNetwork", "show", "click SignOut", "wait 1", "show");
			Assert.Contains("text UserName \"Player One\"", Play.After(s, "click SocialNetwork"));
			s = Play.After(s, "click SignOut");
			Assert.Contains("button SignInGoogle", s);
			Assert.DoesNotContain("UserName", s);
			// After signing out, a fresh host run shows the Social Network button disabled.
			Assert.Contains("button SocialNetwork \"Social Network\" (disabled)", play.Run("show"));
		}
	}

	[Fact]
	public void WithoutTheNetworkTriggersSetAndClearBitsAndEventsAreMarkedInTheSave() {
		// Clearing the platform and resyncing drops whatever an earlier test left, so achievements
		// fall back to the save's flags.
		Social.Active = null;
		Achievement.syncEventCache();
		SaveGame.current = new SaveGame();
		AchievementTrigger set = null, clear = null;
		Play.Scene(() => {
			Achievement a = Ui.Obj("Ach").AddComponent<Achievement>();
			a.key = "ach.bits";
			set = a.gameObject.AddComponent<AchievementTrigger>();
			set.achievement = a;
			// set ORs in 7 and clear removes 2. Starting from 0, 0|7 = 7, then 7 with bit 2
			// cleared gives 5, which the asserts read under the achievement key.
			set.pattern = 7;
			clear = a.gameObject.AddComponent<AchievementTrigger>();
			clear.achievement = a;
			clear.pattern = 2;
			clear.clear = true;
		});
		DataList flags = SaveGame.current.getStore("flags");
		set.execute();
		Assert.Equal(7, flags.getVal("ach.bits", 0));
		clear.execute();
		Assert.Equal(5, flags.getVal("ach.bits", 0));
		Assert.False(Achievement.hasEvent("ev.offline"));
		Achievement.recordEvent("ev.offline");
		Assert.True(Achievement.hasEvent("ev.offline"));
		// Offline, an event is written under its own key in the same flags store; the test only
		// pins the value to the range 1 to 254.
		Assert.InRange(flags.getVal("ev.offline", 0), 1, 254);
	}

	/// <summary>
	/// Captures what the action writes to Console.Out. The old writer is restored in finally, so an
	/// action that throws still leaves the console as it was.
	/// </summary>
	static string Log(Action a) {
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	[Fact]
	public void WithPlayGamesOnlyTheExactPatternIsReportedAndEventsAreReadBack() {
		SaveGame.current = new SaveGame();
		// Authenticate with a null callback signs in straight away on the platform used here.
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(null);
		Achievement a = null;
		Play.Scene(() => {
			a = Ui.Obj("Ach").AddComponent<Achievement>();
			a.key = "ach.pattern";
			a.requiredPattern = 3;
		});
		// With requiredPattern 3, setFlag(1) leaves the bits at 1, so nothing is reported.
		// setFlag(2) makes them 3, and the full report is logged. The later calls with 2 and 4 log
		// nothing more for this key.
		Assert.DoesNotContain("ach.pattern", Log(() => a.setFlag(1)));
		Assert.Contains("PlayGames: achievement ach.pattern at 100%", Log(() => a.setFlag(2)));
		Assert.DoesNotContain("ach.pattern", Log(() => { a.setFlag(2); a.setFlag(4); }));
		// The bits now hold 1, 2 and 4, so getFlag(5) holds and getFlag(8) does not.
		Assert.True(a.getFlag(5));
		Assert.False(a.getFlag(8));
		// Online, the event goes to the platform and not to the save's flags. hasEvent only sees
		// it after syncEventCache.
		Achievement.recordEvent("ev.online");
		Assert.Equal(0, SaveGame.current.getStore("flags").getVal("ev.online", 0));
		Achievement.syncEventCache();
		Assert.True(Achievement.hasEvent("ev.online"));
		Assert.False(Achievement.hasEvent("ev.other"));
		PlayGamesPlatform.Instance.Events.IncrementEvent("ev.defined", 0); // defined on the service, never triggered
		Achievement.syncEventCache();
		// An event the service defines but whose count is 0 must not count as happened.
		Assert.False(Achievement.hasEvent("ev.defined"));
		// Signs out and clears the platform so later tests start offline.
		PlayGamesPlatform.Instance.SignOut();
		Social.Active = null;
		Achievement.syncEventCache();
	}

	[Fact]
	public void SignedInShowsTheDefaultAvatarAndTheThumbnailOpensTheAchievements() {
		// The components are tested as on a phone. The flag is static, so it is set back at the
		// end.
		Application.isMobilePlatform = true;
		SocialNetwork sn = null;
		SocialThumbnail th = null;
		Play.Scene(() => {
			Transform c = Ui.Canvas("Social").transform;
			sn = c.gameObject.AddComponent<SocialNetwork>();
			sn.avatarImage = Ui.Rect("Avatar", c, 0, 0, 64, 64).AddComponent<RawImage>();
			sn.bigAvatarImage = Ui.Rect("BigAvatar", c, 0, 0, 64, 64).AddComponent<RawImage>();
			sn.defaultAvatar = Ui.Blank("default");
			sn.offlineAvatar = Ui.Blank("offline");
			sn.pageServiceList = Ui.Rect("PageServiceList", c, 0, 0, 9, 9).GetComponent<RectTransform>();
			sn.pageSignedIn = Ui.Rect("PageSignedIn", c, 0, 0, 9, 9).GetComponent<RectTransform>();
			sn.bigUserName = Ui.Label("UserName", c, 0, 0, "");
			sn.bigNetworkInfo = Ui.Label("NetworkInfo", c, 0, 0, "");
			sn.signInErrors = Ui.Label("SignInErrors", c, 0, 0, "");
			th = Ui.Rect("Thumb", c, 0, 0, 64, 64).AddComponent<SocialThumbnail>();
			th.avatarImage = th.gameObject.AddComponent<RawImage>();
			th.defaultAvatar = sn.defaultAvatar;
			th.offlineAvatar = sn.offlineAvatar;
		});
		// One frame with no user, then the sign-in and another frame, so the components see the
		// change on their next update.
		Engine.Frame();
		Social.localUser.Authenticate(null);
		Engine.Frame();
		// A user without a picture shows defaultAvatar, both on the big avatar and on the
		// thumbnail.
		Assert.Same(sn.defaultAvatar, sn.bigAvatarImage.texture);
		Assert.Same(sn.defaultAvatar, th.avatarImage.texture);
		Assert.Equal("Player One", sn.bigUserName.text);
		Assert.Contains("PlayGames achievements of Player One", Log(th.OnClick));
		PlayGamesPlatform.Instance.SignOut();
		Engine.Frame();
		// After sign-out and a frame, the small avatar shows offlineAvatar and the page listing
		// the services is shown again.
		Assert.Same(sn.offlineAvatar, sn.avatarImage.texture);
		Assert.True(sn.pageServiceList.gameObject.activeSelf);
		Application.isMobilePlatform = false;
		Social.Active = null;
	}
}
