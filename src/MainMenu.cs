/*
 * Drives the main menu scene: a set of canvases, of which hideAll leaves at most one active, plus
 * a boot sequence, settings toggles, a message box, a language picker, screen resolution changes,
 * a hidden corner-click sequence and promo code entry. Start shows the main canvas. Every return
 * to the main canvas walks the boot steps: first the language picker until a language is picked,
 * then the feedback question until it has been asked. Settings live in TheGameSettings.inst, where
 * buttons flip them and Update copies them back into the checkboxes every frame. The message box
 * keeps its two answers in mba1 and mba2 until one of its buttons is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class MainMenu : MonoBehaviour {

	public GameObject canvasMain;
	public GameObject canvasSettings;
	public GameObject canvasPicker;
	public GameObject canvasSocialNetwork;
	public Button btnLoadButton;
	public Button btnScreenRes;
	public Text txtPickerTitle;
	public GameObject canvasMsgBox;
	public Text mbTitle;
	public Text mbText;
	public Button mbBtn1;
	public Button mbBtn2;
	public CheckboxSprite feedbackCheckbox;
	public CheckboxSprite updateCheckbox;
	public Button btnUpdate;
	public RectTransform nextEpisodeTeaser;
	public CheckboxSprite hdfxCheckbox;
	public GameObject canvasCode;
	public InputField codeInput;
	public Text codeResult;
	public AudioClip codeOk;
	public CheckboxSprite autosaveCheckbox;
	public Button btnExploreSavegames;
	public CheckboxSprite tutorialCheckbox;

	/// <summary>
	/// True while hideAll is walking the first-run steps. It decides whether the feedback answers
	/// lead back to the main canvas or to settings, and being static it is shared by every
	/// MainMenu.
	/// </summary>
	public static bool isBootMode = true;
	/// <summary>
	/// When set, OnBtnBackToSettings returns to the main canvas instead of the settings canvas and
	/// then clears the flag.
	/// </summary>
	private bool settingsReturnToMain;
	/// <summary>
	/// State of the hidden corner-click sequence; hideAll clears all three, so any canvas change
	/// starts the sequence over.
	/// </summary>
	private string edgeDbg = string.Empty;
	private int edgeSeq = 0;
	private int edgeCnt = 0;

	/// <summary>
	/// Answers of the currently shown message box, read by OnBtnMB1 and OnBtnMB2.
	/// </summary>
	MsgBoxAnswer mba1, mba2;
	
	// Use this for initialization
	void Start () {
		btnScreenRes.interactable = Screen.resolutions.Length > 0;
		btnLoadButton.interactable = SaveGame.count(true) > 0;
		btnUpdate.interactable = Features.isDesktop;
		btnExploreSavegames.interactable = Features.isDesktop;
		codeInput.onValidateInput += OnValidateCodeKey;
		codeResult.text = string.Empty;
		// Showing the main canvas here starts the boot steps in hideAll, so a first run lands on
		// the language picker.
		hideAll (canvasMain);
		StartCoroutine (submitSysReport ());
		Features.active.test ();
	}

	public void OnDestroy()
	{
		// The validator added in Start is removed here so the input field keeps no handler of a
		// destroyed menu.
		codeInput.onValidateInput -= OnValidateCodeKey;
	}

	public void onSocialNetworkChanged()
	{
		Debug.Log("Main: Social Network changed.");
		// Each teaser in the scene re-reads whether its episode was reached, which enables or
		// disables its slide components.
		NextEpisodeTeaserImg[] teasers = FindObjectsOfType<NextEpisodeTeaserImg>();
		foreach (NextEpisodeTeaserImg t in teasers)
		{
			t.sync();
		}
	}

	IEnumerator submitSysReport()
	{
		// Started once from Start: five system reports with ids 1005 to 1009, each followed by a
		// two-second wait.
		new Feedback(1005, Screen.currentResolution.ToString(), null).submit(); yield return new WaitForSeconds(2);
		new Feedback(1006, SystemInfo.operatingSystem, null).submit(); yield return new WaitForSeconds(2);
		new Feedback(1007, SystemInfo.systemMemorySize.ToString(), null).submit(); yield return new WaitForSeconds(2);
		new Feedback(1008, SystemInfo.graphicsDeviceVendor+";"+SystemInfo.graphicsDeviceName+";"+SystemInfo.graphicsDeviceVersion+";"+SystemInfo.graphicsMemorySize,null).submit(); yield return new WaitForSeconds(2);
		new Feedback(1009, Game.VERSION, null).submit(); yield return new WaitForSeconds(2);
	}

	/// <summary>
	/// The checkboxes only mirror the settings; the toggle handlers change TheGameSettings.inst and
	/// this copies the values back each frame, so changes made elsewhere show too.
	/// </summary>
	void Update () {
		feedbackCheckbox.isChecked = TheGameSettings.inst.allowFeedback;
		updateCheckbox.isChecked = TheGameSettings.inst.allowUpdateCheck;
		hdfxCheckbox.isChecked = TheGameSettings.inst.showHDEffects;
		autosaveCheckbox.isChecked = TheGameSettings.inst.hideAutoSave;
		tutorialCheckbox.isChecked = TheGameSettings.inst.showTutorial;
	}

	/// <summary>
	/// Passing null hides every canvas, as OnBtnLoad does before opening the savegame dialog.
	/// </summary>
	public void hideAll(GameObject butShow = null)
	{
		// Every canvas switch clears the corner-click sequence.
		resetEdges (false);
		canvasMain.SetActive (false);
		canvasSettings.SetActive (false);
		canvasPicker.SetActive (false);
		canvasMsgBox.SetActive (false);
		canvasSocialNetwork.SetActive(false);
		canvasCode.SetActive (false);
		if (butShow != null) {
			butShow.SetActive (true);
		}
		// Returning to the main canvas runs the next pending boot step. Each step shows another
		// canvas whose answer leads back here, so the steps run one after another until none is
		// left and isBootMode turns false.
		if (butShow == canvasMain) {
			isBootMode = true;
			if (!Game.settings.languagePicked)
			{
				// The language picker leaves through OnBtnBackToSettings, which this flag sends
				// back to the main canvas and so to the next check.
				settingsReturnToMain = true;
				OnBtnSettings_Lang();
			}
			else if (!TheGameSettings.inst.allowFeedbackAsked)
			{
				settingsReturnToMain = true;
				OnBtnSettings_Feedback();
			}
			else isBootMode = false;
		}
		// Feature rows are refreshed after the switch so rows on the newly shown canvas are
		// current.
		SelectableFeatureListItem.RefreshAll();
	}
	
	private void acceptEULA()
	{
		TheGameSettings.inst.eulaConfirmed = true;
	}
	private void acceptWebkitPrivacy()
	{
		TheGameSettings.inst.webServicesConfirmed = true;
	}
	
	public void OnBtnNew()
	{
		new Feedback(1001, string.Empty, null).submit();
		SaveGame.newGame();
		SaveGame.LoadLevel("00-Pilot-Intro");

	}

	public void OnBtnLoad()
	{
		hideAll(null);
		SavegameDialogRenderer sdr = FindObjectOfType<SavegameDialogRenderer>();
		sdr.show(SavegameDialogRenderer.Mode.load);
		StartCoroutine(waitForSaveGameDialog());
	}

	/// <summary>
	/// Polls once per frame until the savegame dialog is no longer open, then brings back the main
	/// canvas together with any pending boot step.
	/// </summary>
	IEnumerator waitForSaveGameDialog()
	{
		while (SavegameDialogRenderer.status == SavegameDialogRenderer.Status.open) {
			yield return new WaitForEndOfFrame();
		}
		hideAll (canvasMain);
	}

	public void OnBtnExit()
	{
		new Feedback(1004, string.Empty, null).submit();
		ScreenFader.fadeToBlackThenCall(Game.terminate, 0.5f);
	}

	public void OnBtnCredits()
	{
		SaveGame.LoadLevel ("FullCredits");
	}

	public void OnBtnDiscussOnline()
	{
		Application.OpenURL ("http://support.studio.example");
	}

	public void OnBtnBackToMain()
	{
		hideAll (canvasMain);
	}

	public void OnBtnBackToSettings()
	{
		// The flag is read first and then cleared, so it steers only one return.
		if(settingsReturnToMain) hideAll (canvasMain);
		else hideAll (canvasSettings);
		settingsReturnToMain = false;
	}

	public void OnBtnSettings()
	{
		hideAll (canvasSettings);
	}

	/// <summary>
	/// Fills the shared picker with one LangItem per entry of Game.props.translations; clicking an
	/// item sets the language and returns through OnBtnBackToSettings.
	/// </summary>
	public void OnBtnSettings_Lang()
	{
		hideAll (canvasPicker);
		txtPickerTitle.text = Lang.get("menu.language");
		List<ListMaker.ListItem> li = new List<ListMaker.ListItem> ();
		foreach (LangPack lp in Game.props.translations)
		{
			li.Add (new MainMenu.LangItem (lp, this));
		}
		ListMaker lm = canvasPicker.GetComponentInChildren<ListMaker> ();
		lm.populateList (li);
	}

	/// <summary>
	/// Switches resolution in stages: leave fullscreen, set the windowed size, apply the fullscreen
	/// choice, then redraw the canvases. After each stage it waits two end-of-frame yields so the
	/// next stage starts on a later frame. item.data must hold a Resolution or the cast throws.
	/// Afterwards the title shows Screen.width and Screen.height as read after the switch.
	/// </summary>
	private IEnumerator setScreenResDelayed(ListMaker.ListItem item, bool fullscreen)
	{
		Debug.Log("setScreenResDelayed: " + item +", holding windowed res:"+item.data);
		Resolution r = (Resolution) item.data;
		Screen.fullScreen = false;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Screen.SetResolution (r.width, r.height, false, r.refreshRate);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		Screen.fullScreen = fullscreen;
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		Canvas.ForceUpdateCanvases ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		new Feedback(1005, r.ToString(), null).submit();
		txtPickerTitle.text =Lang.get("menu.screenRes")+", "+Lang.get("menu.current")+": "+Screen.width+"x"+Screen.height;
	}

	/// <summary>
	/// The W and F handlers differ only in the fullscreen flag they pass on.
	/// </summary>
	void OnScreenResItemClickW (ListMaker.ListItem item)
	{
		Debug.Log ("Clicked list item " + item + ", holding windowed res:"+item.data);
		StartCoroutine (setScreenResDelayed (item, false));
	}

	void OnScreenResItemClickF (ListMaker.ListItem item)
	{
		Debug.Log ("Clicked list item " + item + ", holding fullscreen res:" + item.data);
		StartCoroutine (setScreenResDelayed (item, true));
	}

	/// <summary>
	/// Shows a note only; its Terminate answer runs OnBtnExit, and both answers lead back to
	/// settings.
	/// </summary>
	public void OnBtnSettings_ScreenRes()
	{
		showMsgBox (
			Lang.get("menu.screenResLauncherNote"),
			Lang.get("menu.screenRes"), 
			new MsgBoxAnswer(Lang.get("menu.screenResTerminateNow"), canvasSettings, OnBtnExit),
			new MsgBoxAnswer(Lang.get("mb.ok"), canvasSettings)
			);
	}

	public void OnBtnSettings_Reset()
	{
		showMsgBox (
			Lang.get ("menu.resetSettingsConfirm"), Lang.get ("menu.resetConfig"),
			new MsgBoxAnswer(Lang.get("mb.yes"), canvasSettings, DoReset),
			new MsgBoxAnswer(Lang.get("mb.no"), canvasSettings)
			);
	}

	/// <summary>
	/// Runs as the Yes callback of OnBtnSettings_Reset, after which OnBtnMB1 still switches to
	/// settings, which is visible only where Application.Quit does not end the app at once, such as
	/// in the editor.
	/// </summary>
	void DoReset()
	{
		Game.settings.reset ();
		Application.Quit ();
	}

	/// <summary>
	/// During boot both answers return to the main canvas, which lets hideAll move past this step;
	/// otherwise they return to settings.
	/// </summary>
	public void OnBtnSettings_Feedback()
	{
		showMsgBox (
			Lang.get ("menu.allowFeedbackConfirm"), Lang.get ("menu.allowFeedback"),
			new MsgBoxAnswer(Lang.get("mb.yes"), isBootMode?canvasMain:canvasSettings, DoFeedbackYes),
			new MsgBoxAnswer(Lang.get("mb.no"), isBootMode?canvasMain:canvasSettings, DoFeedbackNo)
			);
	}

	void DoFeedbackYes()
	{
		TheGameSettings.inst.allowFeedback = true;
	}

	void DoFeedbackNo()
	{
		TheGameSettings.inst.allowFeedback = false;
	}

	/// <summary>
	/// The setting flips only on desktop; on other platforms it stays as it is.
	/// </summary>
	public void OnBtnSettings_UpdateCheck()
	{
		if (Features.isDesktop) {
			Debug.Log ("Settings-WebUpdate-Checkbox toggle, was: " + (TheGameSettings.inst.allowUpdateCheck ? "true" : "false"));
			TheGameSettings.inst.allowUpdateCheck = !TheGameSettings.inst.allowUpdateCheck;
		} else {
			Debug.Log("Settings-WebUpdate-Checkbox active only on mobiles.");
		}
	}

	public void OnBtnSocialNetwork()
	{
		// Records whether the social page was opened from the main canvas, so OnBtnBackToSettings
		// returns there.
		settingsReturnToMain = canvasMain.activeSelf;
		hideAll (canvasSocialNetwork);
	}

	public void OnBtnNextEpisodeTeaser()
	{
		Debug.LogError ("ALTER CODE! Auf NextEpisodeTeaserImg event verlinken!");
	}

	public void OnBtnHDFX()
	{
		TheGameSettings.inst.showHDEffects = !TheGameSettings.inst.showHDEffects;
	}

	public void OnBtnTutorial()
	{
		TheGameSettings.inst.showTutorial = !TheGameSettings.inst.showTutorial;
	}

	public void OnBtnAutoSave()
	{
		TheGameSettings.inst.hideAutoSave = !TheGameSettings.inst.hideAutoSave;
	}

	public void OnBtnExploreSavegames()
	{
		DataUtils.explore (SaveGame.placeSavegame (string.Empty));
	}

	//----- All the edges -----

	void resetEdges(bool returnToMain)
	{
		edgeCnt = 0;
		edgeSeq = 0;
		edgeDbg = string.Empty;
		// Returning to main goes through OnBtnBackToMain and hideAll, which calls this method
		// again with false.
		if (returnToMain) OnBtnBackToMain();
	}

	/// <summary>
	/// Folds each corner click into edgeSeq as (edgeSeq + i) times the rounded square root of i, so
	/// a first OL click gives (0 + 9) * 3 = 27. The click count is tested before the match, so on a
	/// seventh click the sequence resets and shows the main canvas first, and a match must come
	/// within six clicks. Reaching exactly 27677740 opens the code canvas.
	/// </summary>
	void doEdge(int i, string s)
	{
		edgeSeq = (edgeSeq + i) * Mathf.RoundToInt (Mathf.Sqrt ((float)i));
		edgeCnt++;
		edgeDbg += "+"+s;
		if (edgeCnt > 6) {
			resetEdges (true);
		}
		if (edgeSeq == 27677740)
		{
			Debug.Log("Unlocked!");
			hideAll(canvasCode);
		}
	}

	/// <summary>
	/// The four corner handlers differ only in the weight and tag they pass to doEdge.
	/// </summary>
	public void OnEdgeClickOL()
	{
		doEdge(9, "OL");
	}

	public void OnEdgeClickOR()
	{
		doEdge(100, "OR");
	}

	public void OnEdgeClickUL()
	{
		doEdge(37, "UL");
	}

	public void OnEdgeClickUR()
	{
		doEdge(512, "UR");
	}

	// --- PromoCode

	public void OnCodeEnter()
	{
	}

	/// <summary>
	/// Input filter for the code field: letters are upper-cased, digits and '-' pass, and any other
	/// character is answered with '\0', which the field drops.
	/// </summary>
	char OnValidateCodeKey(string input, int charIndex, char ch)
	{
		if (ch >= 'A' && ch <= 'Z') return ch;
		else if (ch >= 'a' && ch <= 'z') return char.ToUpper(ch);
		if (ch >= '0' && ch <= '9') return ch;
		if (ch == '-') return ch;
		return '\0'; // Replaces ch
	}

	/// <summary>
	/// Success shows green text, clears the field and plays codeOk; failure shows red text and
	/// keeps the typed text.
	/// </summary>
	public void codeEcho(string msg, bool success = false)
	{
		codeResult.text = msg;
		if (success) {
			codeResult.color = Color.green;
			codeInput.text = string.Empty;
			Utils.PlaySound (codeOk, transform);
		} else
			codeResult.color = Color.red;
		Debug.Log("CodeEcho: "+msg);
	}

	/// <summary>
	/// Checks a promo code in steps and stops at the first failure with a message: prefix shape,
	/// target platform letter, minimum version, then a hash lookup.
	/// </summary>
	public void OnCodeEndEdit(string s)
	{
		string input = s;
		Debug.Log ("Enter Promo Code: "+input);
		// Only the start is checked: one letter, a one-digit major, a two-digit minor and '-',
		// with anything after it allowed. For "D102-X" the groups are D, 1, 02 and -, so ver
		// becomes "1.2".
		string syntax1 = "^([A-Z])([0-9])([0-9][0-9])(-)";
		Match m = Regex.Match (input, syntax1);
		if (!m.Success) {
			codeEcho(Lang.get("menu.enterCode.invalid"));return;
		}
		// M needs a mobile platform and D a desktop one; any other letter passes this step.
		if(m.Groups[1].Value.Equals("M") && !Application.isMobilePlatform) {
			codeEcho(Lang.get("menu.enterCode.wrongTarget").Replace("%1","MOBILE")); return;
		}
		if (m.Groups [1].Value.Equals ("D") && !Features.isDesktop) {
			codeEcho (Lang.get ("menu.enterCode.wrongTarget").Replace ("%1", "DESKTOP"));
			return;
		}
		int major = int.Parse (m.Groups[2].Value);
		int minor = int.Parse (m.Groups[3].Value);
		string ver = "" + major + "." + minor;
		Debug.Log ("- This code is for version "+ver+" or later. Running: "+Game.VERSION);
		if (Game.isNewerVersion(ver+".0.0", "")) {
			codeEcho(Lang.get("menu.enterCode.needUpdate").Replace("%1",ver).Replace("%2",Game.VERSION_SHORT));
			return;
		}
		string h;
		// The whole input, suffix included, is hashed as UTF-8 and written as upper-case hex
		// without dashes. Features.active.matches maps that string to a text id, and an empty
		// result counts as unknown.
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
			h=BitConverter.ToString(hash);
			h=h.Replace("-", String.Empty);
		}

		string what = Features.active.matches (h);
		if (what.Length > 0) {
			codeEcho(Lang.get("menu.enterCode.success").Replace("%1","\""+Lang.get(what)+"\""), true);
		} else {
			codeEcho(Lang.get("menu.enterCode.unknown"));
		}
		Debug.Log("h="+h);
	}

	/// <summary>
	/// hideAll runs first, so the message box replaces whatever canvas was showing. Without answer2
	/// the second button is hidden.
	/// </summary>
	public void showMsgBox(string msg, string title, MsgBoxAnswer answer1, MsgBoxAnswer answer2 = null)
	{
		mbTitle.text = title;
		mbText.text = msg;
		hideAll (canvasMsgBox);
		mba1 = answer1;
		mba2 = answer2;

		mbBtn2.gameObject.SetActive (!(answer2 == null));
		mbBtn1.GetComponentInChildren<Text>().text = answer1.label;
		if (answer2 != null) {
			mbBtn2.GetComponentInChildren<Text>().text = answer2.label;
		}
	}

	/// <summary>
	/// The callback runs first and hideAll switches to the answer's canvas afterwards, so the boot
	/// checks in hideAll see any setting the callback changed.
	/// </summary>
	public void OnBtnMB1()
	{
		if (mba1.onClick != null) {
			mba1.onClick ();
		}
		hideAll (mba1.mbRevertToCanvas);
	}

	public void OnBtnMB2()
	{
		if (mba2.onClick != null) {
			mba2.onClick ();
		}
		hideAll (mba2.mbRevertToCanvas);
	}
	
	/// <summary>
	/// One message box button: its label, the canvas shown after the click and an optional
	/// callback.
	/// </summary>
	public class MsgBoxAnswer
	{
		public GameObject mbRevertToCanvas;
		public Utils.Callback onClick;
		public string label =string.Empty;
		
		public MsgBoxAnswer(string text, GameObject revertCanvas, Utils.Callback callback = null)
		{
			mbRevertToCanvas = revertCanvas;
			label = text;
			onClick = callback;
		}
	}
	
	/// <summary>
	/// Picker row for one language; it keeps a reference to the menu so a click can leave the
	/// picker.
	/// </summary>
	private class LangItem : ListMaker.ListItem
	{
		public MainMenu mm;
		public LangPack lang;

		public LangItem(LangPack lp,MainMenu mainMenu) : base(lp.screenName, null,null)
		{
			lang = lp;
			mm = mainMenu;
		}

		/// <summary>
		/// Sets the language only when the row has a pack, but marks the language as picked in
		/// either case before leaving the picker.
		/// </summary>
		public override void onClick (UnityEngine.EventSystems.BaseEventData ped)
		{
			base.onClick (ped);
			if (lang != null) 
			{
				Lang.code = lang.code;
			}
			Game.settings.languagePicked = true;
			mm.OnBtnBackToSettings();
		}
	}
}
