// Stand-in for the Unity engine's Social: hands calls on to the active social platform. Until a
// service is activated that is a local platform without any sign-in service.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active {
			get {
				if (active == null) active = new Local();
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	// The platform in use when no service is active: its user never signs in.
	sealed class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Debug.Log("Social (local): not signed in, progress of " + achievementID + " not reported");
			if (callback != null) callback(false);
		}

		public void ShowAchievementsUI() { Debug.Log("Social (local): no achievements UI"); }

		public string userName { get { return string.Empty; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback) {
			Debug.Log("Social (local): no sign-in service");
			if (callback != null) callback(false);
		}
	}
}
