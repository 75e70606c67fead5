// Stand-in for Google Play Games' PlayGamesPlatform, a sign-in service: one local player who
// signs in at once, achievements and events kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.Events;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly EventsClient events;
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		PlayGamesPlatform() { events = new EventsClient(user); }

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		/// <summary>Makes this platform the one Social hands on to.</summary>
		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public IEventsClient Events { get { return events; } }

		/// <summary>The signed-in player's token, null when signed out.</summary>
		public string GetToken() { return user.token; }

		public void SignOut() {
			if (user.authenticated) Debug.Log("PlayGames: " + user.userName + " signed out");
			user.token = null;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			bool ok = user.authenticated;
			if (ok) {
				double old;
				if (!achievements.TryGetValue(achievementID, out old) || progress > old) achievements[achievementID] = progress;
				Debug.Log("PlayGames: achievement " + achievementID + " at " + achievements[achievementID] + "%");
			}
			else Debug.Log("PlayGames: not signed in, achievement " + achievementID + " not reported");
			if (callback != null) callback(ok);
		}

		/// <summary>
		/// This stub only logs the list; the real call opens the Play Games achievements screen.
		/// </summary>
		public void ShowAchievementsUI() {
			if (!user.authenticated) {
				Debug.Log("PlayGames: achievements UI needs a signed-in player");
				return;
			}
			string list = achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%"));
			Debug.Log("PlayGames achievements of " + user.userName + ": " + list);
		}
	}

	sealed class PlayGamesLocalUser : ILocalUser
	{
		internal string token;

		public bool authenticated { get { return token != null; } }
		public string userName { get { return authenticated ? "Player One" : string.Empty; } }
		public Texture2D image { get { return null; } }

		/// <summary>
		/// This stub signs in at once with no prompt and always reports success; the real Play
		/// Games sign-in can fail and report false.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			if (token == null) token = Guid.NewGuid().ToString("N");
			Debug.Log("PlayGames: signed in as " + userName);
			if (callback != null) callback(true);
		}
	}
}
