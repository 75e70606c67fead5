/*
 * Shows queued mails from the current savegame one at a time in a fading panel, optionally only
 * those whose type is listed in typeFilter. Update polls for the next unread mail while nothing is
 * rendering; displayMail fills the text, may switch the game to Dialog mode and marks the speaker
 * as talking. Hiding starts either from confirm input or from the autoHide timer, and the fade-out
 * callback marks the mail read and restores mode, colors and the static renderingMail so the next
 * mail can show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MailRenderer : MonoBehaviour {
	
	public string[] typeFilter;
	public GameObject rootLayer;
	public Text textfield;
	public Text titleTextfield;	
	public AudioClip openSound, closeSound;
	/// <summary>
	/// Seconds until the mail hides by itself; 0 or less hides on confirm instead, and only exactly
	/// 0 switches to Dialog mode.
	/// </summary>
	public float autoHide = 0;
	public Texture2D speechBubble;
	public bool translateBody=true, translateSubject=true;
	public float fadeInTime = 0.3f, fadeOutTime = 0.7f;
	
	protected CanvasGroup canvasgroup;
	protected Fader fader = new Fader();
	protected Game.Mode oldGameMode;
	protected Character speaker;
	
	/// <summary>
	/// Static, so across all MailRenderer instances only one mail is displayed at a time.
	/// </summary>
	protected static Mail renderingMail=null;
	public static bool waiting=false;
	
	// Use this for initialization
	void Start () {
		if (rootLayer){
			canvasgroup = rootLayer.GetComponent<CanvasGroup>();
			if (canvasgroup){
				canvasgroup.alpha=0;
			}
			rootLayer.SetActive(false);
		}
		
		InputManager.onConfirm += onConfirm;
	}
	
	void OnDestroy(){
		InputManager.onConfirm -= onConfirm;
		renderingMail=null;
		waiting = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(SaveGame.isLoading) return;
	
		fader.update();
		
		if (canvasgroup!=null){
			canvasgroup.alpha = fader.alpha;
		}
		
		if (renderingMail==null && SaveGame.current.countUnreadMails() > 0){
			// The mail is only taken with nextMail after it passes the type filter.
			Mail m = SaveGame.current.peekNextMail();
			
			bool insert = false;
			if(typeFilter==null || typeFilter.Length==0){
				insert = true;
			} else {
				for(int i=0; i < typeFilter.Length; i++){
					if (typeFilter[i].Equals(m.type)){
						insert = true;
						break;
					}
				}
			}
			if (insert){
				displayMail(SaveGame.current.nextMail());
			}
		}
	}
	
	void OnGUI(){
		if (speechBubble == null || speaker == null) return;
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(speaker.transform.position + speaker.bubbleOffset);
		// GUI space has y pointing down, so the screen y is flipped; the 30x30 bubble is centered
		// on the speaker's point.
		Rect r = new Rect(screenPos.x - 15, Screen.height - (screenPos.y + 15), 30, 30);
		GUI.color = speaker.color;
		GUI.DrawTexture(r, speechBubble);
		GUI.color = Color.white;
	}
	
	void onConfirm(){
		
		// Confirm during a fade is ignored, so one press cannot hide a mail that is still fading
		// in.
		if (fader.isFading) return;
		
		if (autoHide <= 0) {
			hideCurrentDisplay();
		}
	}
	
	protected void displayMail(Mail mail){
		renderingMail = mail;
		
		
		if (rootLayer == null)				Debug.LogError("Mailrenderer cannot proceed, panel not set in inspector!");
		if (textfield == null)				Debug.LogError("Mailrenderer cannot proceed, textfield not set in inspector!");
		
		oldGameMode = Game.mode;
		if (autoHide==0){
		    Game.mode = Game.Mode.Dialog;
		}

		fader.fadeIn(null, fadeInTime);
		if (canvasgroup!=null){
			canvasgroup.alpha = fader.alpha;
		}
		
		rootLayer.SetActive(true);
		textfield.text = translateBody ? Lang.get(mail.bodyLID) : mail.bodyLID;
		if (titleTextfield != null) {
			titleTextfield.text = translateSubject ? Lang.get(mail.subjectLID) : mail.subjectLID;
		}
		
		
		if (openSound)
			Utils.PlaySound(openSound, transform);
		
		if (autoHide > 0){
			StartCoroutine(startAutoHideTimer());
		}	
		
		speaker = findSpeaker(mail);
		if (speaker != null){
			speaker.talking = true;	
			textfield.color = speaker.color;
			if (titleTextfield!=null){
				titleTextfield.color = speaker.color;
			}
		}	
		
		// waiting stays true until hideCurrentDisplay starts the fade-out.
		waiting = true;
	}
	
	protected Character findSpeaker(Mail mail){
		if (mail.speakerName.Length == 0) return null;
		
		GameObject go = GameObject.Find(mail.speakerName);
		
		if (go == null) return null;
		
		Character c = go.GetComponent<Character>();
		return c;
	}
	
	IEnumerator startAutoHideTimer(){
		yield return new WaitForSeconds(autoHide);
		hideCurrentDisplay();
	}
	
	void hideCurrentDisplay(){
		
		if (rootLayer!=null && rootLayer.activeSelf){
			fader.fadeOut(hideCompleted, fadeOutTime);
		}
		
		waiting = false;
	}

	
	void hideCompleted(){
		
		if (SaveGame.current.selectedMail == null) return;

		if (rootLayer == null)			Debug.LogError("Mailrenderer cannot proceed, panel not set in inspector!");
		if (textfield == null)			Debug.LogError("Mailrenderer cannot proceed, textfield not set in inspector!");
		
		rootLayer.SetActive(false);
		SaveGame.current.markCurrentMailRead();
		
		if (autoHide==0){
			// Restores the mode saved in displayMail, only in the case where displayMail switched
			// to Dialog.
			Game.mode = oldGameMode;
		}
		
		renderingMail = null;
		
		if (closeSound)
			Utils.PlaySound(closeSound, transform);
		
		if (speaker != null){
			speaker.talking = false;	
		}
		textfield.color = Color.white;
		if (titleTextfield != null){
			titleTextfield.color = Color.white;
		}	
		speaker = null;
	}
}
