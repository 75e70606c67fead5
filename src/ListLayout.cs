/*
 * Stacks the active children that have a RectTransform from the top down and sizes this object to
 * fit them. It does this on Start and on every Update, in edit mode as well, as far as mode
 * allows.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ListLayout : MonoBehaviour {

	public Mode mode = Mode.PlayAndEditor;
	public enum Mode {
		Never,
		PlayAndEditor,
		Play,
		Editor
	}

	public float space = 10f;

	// Use this for initialization
	void Start () {
		doLayout ();
	}

	void doLayout() {
		if (mode == Mode.Never)
			return;
		if (mode == Mode.Play && Application.isEditor)
			return;
		if (mode == Mode.Editor && !Application.isEditor)
			return;
		float y = 0;
		for (int i = 0; i < transform.childCount; ++i) {
			GameObject child = transform.GetChild(i).gameObject;
			if (!child.activeSelf)
				continue;
			RectTransform rt = child.GetComponent<RectTransform> ();
			if (rt == null)
				continue;
			Vector2 p = rt.anchoredPosition;
			p.y = -y;
			rt.anchoredPosition = p;
			// Heights 30 and 20 with space 10 place the children at y 0 and -40; y ends at 70,
			// which includes one trailing space.
			y += rt.sizeDelta.y + space;
		}
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (GetComponent<RectTransform> ().sizeDelta.x, y);

		// Outside play mode in the editor, the list is also pinned back at its anchored origin.
		if (Application.isEditor && !Application.isPlaying) {
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 ();
		}
	}

	// Update is called once per frame
	void Update() {
		doLayout ();
	}

}
