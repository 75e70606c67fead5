/*
 * Shows the player's sign-in state for the social service and runs Google Play Games sign-in. When
 * the social feature is active, Start activates the platform and signs in again if "google" is
 * stored as the last service. Sign-in and sign-out store the service name in TheGameSettings.inst,
 * then resync the achievement event cache, which ends in MainMenu.onSocialNetworkChanged when a
 * MainMenu sits on the same object. Update picks the service list or the signed-in page each frame
 * and fills in the avatar and name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SocialNetwork : MonoBehaviour {

	/// <summary>
	/// True between Authenticate and its callback; while it is set, Update shows neither page and
	/// leaves the avatar unchanged.
	/// </summary>
	private bool authRunning = false;
	public RawImage avatarImage;
	public Texture2D defaultAvatar;
	public Texture2D offlineAvatar;

	public Button socialSettingsLink1;
	public Button socialSettingsLink2;
	
	public RectTransform pageServiceList;
	public RectTransform pageSignedIn;

	public RawImage bigAvatarImage;
	public Text bigUserName;
	public Text bigNetworkInfo;
	public Text signInErrors;

	void Start () {
		signInErrors.text = string.Empty;
		if (socialSettingsLink1 != null) {
			socialSettingsLink1.interactable = Features.active.socialNetwork;
		}
		if (socialSettingsLink2 != null) {
			socialSettingsLink2.interactable = Features.active.socialNetwork;
		}
		avatarImage.enabled = Features.active.socialNetwork;
		if(Features.active.socialNetwork) GooglePlayGames.PlayGamesPlatform.Activate ();
		if(Features.active.socialNetwork) restoreLastSignIn ();
	}

	void restoreLastSignIn()
	{
		if (TheGameSettings.inst.activeSocialService.Equals ("google")) {
			SignIn_Google();
		}
	}

	void Update () {
		if (!Features.active.socialNetwork) {
			return;
		}
		pageServiceList.gameObject.SetActive(!authRunning && !Social.localUser.authenticated);
		pageSignedIn.gameObject.SetActive (!authRunning && Social.localUser.authenticated);
		if (authRunning) {
			return; // No peeking while authing!
		}
		if (Social.localUser.authenticated) {
			if (Social.localUser.image != null) {
				avatarImage.texture = Social.localUser.image;
			} else {
				avatarImage.texture = defaultAvatar;
			}
			bigAvatarImage.texture = avatarImage.texture;
			bigUserName.text = Social.localUser.userName;
			bigNetworkInfo.text = Lang.get("menu.socialNet.activeName");
			if (Social.Active is GooglePlayGames.PlayGamesPlatform) {
				bigNetworkInfo.text += " Google Play";
			} else {
				bigNetworkInfo.text +=" LocalNet";
			}
		} else {
			avatarImage.texture = offlineAvatar;
		}
	}

	public void SignIn_Google()
	{
		authRunning = true;
		// Both results store the service choice and resync. An empty service name means Start will
		// not sign in again next time.
		Social.localUser.Authenticate(success => {
			authRunning=false;
			if (success) {
				string token = GooglePlayGames.PlayGamesPlatform.Instance.GetToken();
				Debug.Log(string.IsNullOrEmpty(token) ? "No token received." : "Token received.");
				signInErrors.text = string.Empty;
				TheGameSettings.inst.activeSocialService="google";
				Achievement.syncEventCache(socialNetworkChanged);
			} else {
				signInErrors.text = "Authentication failed.";
				TheGameSettings.inst.activeSocialService=string.Empty;
				Debug.Log("Authentication failed.");
				Achievement.syncEventCache(socialNetworkChanged);
			}
		});
	}

	void socialNetworkChanged()
	{
		MainMenu mm = this.GetComponent<MainMenu>();
		if (mm != null) mm.onSocialNetworkChanged ();
	}

	public void Signout()
	{
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
		TheGameSettings.inst.activeSocialService=string.Empty;
		Achievement.syncEventCache(socialNetworkChanged);
	}

	public void showProgress()
	{
		Social.ShowAchievementsUI ();	
	}
}
