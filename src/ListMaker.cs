/*
 * Builds a clickable text list under this object from ListItem entries. Each row is a new
 * GameObject styled by copying button colours, rect layout and text style from protoItem, which
 * Start hides. populateList first destroys every child except protoItem, then sizes the list to
 * the item count and stacks the rows one prototype height apart. A click on a row runs its
 * ListItem.onClick, which logs the click and then calls the optional callback with the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ListMaker : MonoBehaviour {

	public GameObject protoItem;

	// Use this for initialization
	void Start () {
		if (protoItem != null)
			protoItem.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void clear() {
		// Iterates from the last child down, because DestroyImmediate removes each child at once
		// and would shift the indices in a forward loop.
		for (int i = transform.childCount - 1; i >= 0; --i) {
			GameObject c = transform.GetChild(i).gameObject;
			if (c != protoItem)
				DestroyImmediate (c);
		}
	}

	public void populateList(List<ListItem> items) {
		if (protoItem == null) {
			Debug.LogError("ListMaker cannot create list as protoItem is missing.");
			return;
		}
		clear ();

		GameObject proto = protoItem;
		GameObject list = gameObject;

		Vector3 lsz = list.GetComponent<RectTransform> ().sizeDelta;
		// List height is one item's height per item, as items are spaced a full height apart below.
		lsz.y = items.Count * proto.GetComponent<RectTransform> ().sizeDelta.y;
		list.GetComponent<RectTransform> ().sizeDelta = lsz;
		for (int i = 0; i < items.Count; ++i) {
			ListItem li = items [i];
			GameObject go = new GameObject ();
			go.transform.parent = list.transform;
			RectTransform rt = go.AddComponent < RectTransform > ();
			Text txt = go.AddComponent < Text > ();
			Button button = go.AddComponent < Button > ();
			go.AddComponent < GuiPlus >();

			// The prototype needs Button, RectTransform and Text components; only their settings
			// are copied, not the components themselves.
			Button pbtn = proto.GetComponent<Button>();
			button.colors = pbtn.colors;
			RectTransform prt = proto.GetComponent<RectTransform> ();
			rt.anchorMax = prt.anchorMax;
			rt.anchorMin = prt.anchorMin;
			rt.pivot = prt.pivot;
			rt.anchoredPosition = prt.anchoredPosition;
			rt.sizeDelta = prt.sizeDelta;
			rt.localScale = prt.localScale;
			
			Vector2 p = new Vector2 (rt.anchoredPosition.x, 0f);
			// Row i sits i prototype heights below the top, so with a height of 30, row 2 is at y
			// -60.
			p.y = -i * prt.sizeDelta.y;
			rt.anchoredPosition = p;

			Text ptxt = proto.GetComponent<Text> ();
			txt.font = ptxt.font;
			txt.fontSize = ptxt.fontSize;
			txt.color = ptxt.color;
			txt.alignment = ptxt.alignment;

			txt.text = li.text;

			EventTrigger trigger = go.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.callback.AddListener( li.onClick );
			entry.eventID = EventTriggerType.PointerClick;
			trigger.triggers.Add( entry );
		}
	}

	public class ListItem {
		public string text = string.Empty;
		public object data = null;
		public ListItemCallback clickCallback;

		public ListItem(string txt, object dat = null, ListItemCallback externalOnClick = null) {
			text = txt;
			data = dat;
			clickCallback = externalOnClick;
		}

		public virtual void onClick(BaseEventData ped) {
			Debug.Log ("Click on item: " + text);
			if (clickCallback != null)
				clickCallback(this);
		}

		public delegate void ListItemCallback(ListItem li);
	}
}
