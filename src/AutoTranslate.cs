/*
 * Fills the sibling Text with Lang's translation of key plus postfix at start and on each language
 * change; an empty key leaves the text untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoTranslate : MonoBehaviour {

	public string key = string.Empty;
	public string postfix = string.Empty;

	void Start () {
		sync();
		Lang.onLanguageChange += sync;
	}

	void OnDestroy(){
		Lang.onLanguageChange -= sync;
	}

	protected void sync(){
		if (key.Length == 0) return;

		Text text = GetComponent<Text>();
		if (text == null) return;

		text.text = Lang.get(key) + postfix;
	}
}
