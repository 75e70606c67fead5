using UnityEngine;
using System.Collections;

/// <summary>
/// Closes an episode: records it (unless replayed from the menu), loads the credits and turns
/// them to the given teaser slide. The slideshow's last page goes on to its scene, the main menu.
/// </summary>
public class CreditsClosingSequence : MonoBehaviour {
	private int slide;
	private SlideshowCtrl oldSlideshow;

	public static void play(int slide, bool fromMenu) {
		if (!fromMenu) {
			PlayerPrefs.SetInt("episode.reached." + SaveGame.current.__peek_e, 1);
		}
		GameObject go = new GameObject("CreditsClosingSequence");
		DontDestroyOnLoad(go);
		CreditsClosingSequence seq = go.AddComponent<CreditsClosingSequence>();
		seq.slide = slide;
		// The credits may be the current scene already; only the slideshow of the new load counts.
		seq.oldSlideshow = FindObjectOfType<SlideshowCtrl>();
		SaveGame.LoadLevel("FullCredits");
	}

	public static bool reachedEpisodeOnce(string code) {
		return PlayerPrefs.GetInt("episode.reached." + code, 0) == 1;
	}

	private IEnumerator Start() {
		SlideshowCtrl slideshow = null;
		// Start of the new scene's objects runs before coroutines, so a slideshow found here is
		// ready to turn.
		while (slideshow == null || slideshow == oldSlideshow) {
			yield return null;
			slideshow = FindObjectOfType<SlideshowCtrl>();
		}
		for (int i = 0; i < slide && i < slideshow.slides.transform.childCount - 1; i++) {
			slideshow.onNext();
		}
		Destroy(gameObject);
	}
}
