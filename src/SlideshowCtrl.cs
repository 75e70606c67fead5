/*
 * Pages through a ViewStack of slides with buttons or the previous/next input, and plays a
 * page-turn sound when a move is possible. Moving next from the last slide loads goToScene
 * instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlideshowCtrl : MonoBehaviour {

	public ViewStack slides;

	private ViewStack.Browser browser;

	public Button btnPrev;
	public Button btnNext;

	public AudioClip pageTurnSound;
	public string goToScene = string.Empty;

	private void Start() {
		InputManager.onPrevious += onPrevious;
		InputManager.onNext += onNext;
		browser = slides.newBrowser();
		browser.first();
		// Starting with onPrevious on the first slide sets the back button's visibility without
		// playing a sound.
		onPrevious();
	}

	private void OnDestroy() {
		InputManager.onPrevious -= onPrevious;
		InputManager.onNext -= onNext;
	}

	public void onPrevious() {
		if (browser.hasPrev()) {
			Utils.PlaySound(pageTurnSound,transform,false);
		}
		browser.prev();
		btnPrev.gameObject.SetActive(browser.hasPrev());
		EventSystem.current.SetSelectedGameObject(null);
	}

	public void onNext() {
		if (browser.hasNext()) {
			Utils.PlaySound(pageTurnSound,transform,false);
			browser.next();
			btnPrev.gameObject.SetActive(browser.hasPrev());
			EventSystem.current.SetSelectedGameObject(null);
		} else {
			SaveGame.LoadLevel(goToScene, true);
		}
	}
}
