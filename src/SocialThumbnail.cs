/*
 * Shows the signed-in social user's avatar, a default image when that user has none, or an offline
 * image when not authenticated, refreshed every frame. The avatar is hidden when the
 * social-network feature is off, and a click opens the achievements UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class SocialThumbnail : MonoBehaviour {
	public RawImage avatarImage;
	public Texture2D defaultAvatar; 
	public Texture2D offlineAvatar;

	void Start() {
		avatarImage.enabled = Features.active.socialNetwork;
	}

	void Update() {
		if (avatarImage == null)
			return;
		if (!avatarImage.enabled)
			return;
		try {
			if (Social.localUser.authenticated) {
				if (Social.localUser.image != null) {
					avatarImage.texture = Social.localUser.image;
				} else {
					avatarImage.texture = defaultAvatar;
				}
			} else {
				avatarImage.texture = offlineAvatar;
			}
		} catch {
		}
	}

	public void OnClick() {
		if (!avatarImage.enabled) {
			Debug.Log ("Social UI not available");
		} else {
			Debug.Log ("Show Social AchievementsUI...");
			Social.ShowAchievementsUI ();
		}
	}
}
