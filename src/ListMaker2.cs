/*
 * Shows a selectable list inside container by cloning itemPrototype once per ListItem. Each clone
 * gets a ListItemStorageHelper that links it back to this maker and its item. Every frame, each
 * helper refreshes its row's text and background colour from the item, and it forwards clicks to
 * select and then to the item's OnClick hooks. Selection state lives on the items, and every query
 * walks the helpers currently under container, so a removed row drops out of the selection at
 * once. The virtual hooks on ListItem let subclasses react to row creation, per-frame updates,
 * clicks and removal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ListMaker2 : MonoBehaviour {

	public RectTransform container;
	public GameObject itemPrototype;
	public Color bgUnselected = new Color(0,0,0,0);
	public Color bgSelected = Color.blue;

	private bool _allowMultiple;
	public bool allowMultiple { 
		get { 
			return _allowMultiple;
		} 
		set { 
			// Switching to single selection re-selects the first selected item, which clears the
			// others; with nothing selected there is nothing to clear.
			if (value != _allowMultiple) {
				_allowMultiple = value;
				ListItem first = firstSelected;
				if (first != null)
					select(first);
			}
		} 
	}


	// Use this for initialization
	void Start () {
		// A prototype hidden from the hierarchy is left active; any other prototype is disabled so
		// it does not show as a row.
		if ((itemPrototype.hideFlags & HideFlags.HideInHierarchy)!=0) {
			return;
		}
		itemPrototype.SetActive (false);
	}

	public void clear() {
		var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
		foreach (var h in holders) {
			if (h.item != null)
				h.item.OnClear ();
			// OnClear runs before the row is destroyed, so the item can release anything it hooked
			// onto the row.
			DestroyImmediate (h.gameObject);
		}
	}

	public void remove(ListItem item) {
		var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
		foreach (var h in holders) {
			if (h.item != null) {
				if (h.item == item) {
					h.item.OnClear ();
					DestroyImmediate (h.gameObject);
					break;
				}
			}
		}
	}

	public void populateList(ListItem[] items) {
		clear ();

		foreach (ListItem li in items) {
			GameObject go = Instantiate (itemPrototype);
			go.transform.SetParent (container);
			// The helper is attached before activation; its Start, which finds the row's Text and
			// Graphic and wires the click, runs after the item is already set.
			go.AddComponent<ListItemStorageHelper> ().init(this,li);
			go.SetActive(true);

			copyRectTransform(itemPrototype.GetComponent<RectTransform>(),
				go.GetComponent<RectTransform>());
		}

		// Resets the container to its anchored origin after repopulating.
		container.anchoredPosition = new Vector2 ();
	}

	void copyRectTransform(RectTransform fromGO, RectTransform toGO) {
		if (fromGO != null && toGO != null) {
			toGO.localScale = fromGO.localScale;
			toGO.anchoredPosition = new Vector2 (fromGO.anchoredPosition.x, fromGO.anchoredPosition.y);
			toGO.sizeDelta = fromGO.sizeDelta;
		}
	}

	public void refreshAll() {
		var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
		foreach (var h in holders) {
			h.item.OnUpdate();
		}
	}
	public void selectAll(bool selectionState) {
		var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
		foreach (var h in holders) {
			h.item.isSelected = selectionState;
		}
	}
	public void select(ListItem item, bool newState = true) {
		// In single-selection mode every item is deselected first, so select(item, false) leaves
		// nothing selected.
		if (!allowMultiple) {
			selectAll (false);
		}
		item.isSelected = newState;
	}

	public List<ListItem> selected {
		get {
			var result = new List<ListItem> ();
			var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
			foreach (var h in holders) {
				if (h.item.isSelected)
					result.Add (h.item);
			}
			return result;
		}
		set {
			// A non-empty assignment switches to multiple selection; items that were already
			// selected stay selected, because this setter only ever sets true.
			if (!allowMultiple && value.Count > 0) {
				allowMultiple = true;
			}
			var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
			foreach (var h in holders) {
				if (value.Contains(h.item))
					h.item.isSelected = true;
			}
		}
	}

	public ListItem firstSelected {
		get {
			var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
			foreach (var h in holders) {
				if (h.item.isSelected)
					return h.item;
			}
			return null;
		}
	}

	protected ListItemStorageHelper helperOf(ListItem li) {
		var holders = container.GetComponentsInChildren<ListItemStorageHelper> ();
		foreach (var h in holders) {
			if (h.item.Equals (li))
				return h;
		}
		return null;
	}

	public void scrollTo(ListItem item) {
		if (item == null)
			return;
		var helper = helperOf (item);
		var sr = GetComponent<ScrollRect> ();
		Canvas.ForceUpdateCanvases ();

		// Shifts the container to cancel the row's offset from the container, with both positions
		// measured in the ScrollRect's local space; ForceUpdateCanvases first brings those
		// positions up to date.
		container.anchoredPosition =
			(Vector2)sr.transform.InverseTransformPoint (container.position)
			- (Vector2)sr.transform.InverseTransformPoint (helper.GetComponent<RectTransform> ().position);
	}

	public class ListItemStorageHelper : MonoBehaviour {
		public ListMaker2 maker;
		public ListItem item;

		public ListItemStorageHelper init(ListMaker2 maker, ListItem item) {
			this.maker = maker;
			this.item = item;

			return this;
		}

		Text t;
		Graphic g;

		void Start() {
			t = GetComponent<Text> ();
			if (t == null) {
				t = GetComponentInChildren<Text> ();
			}
			g = GetComponent<Graphic> ();

			// add click event
			EventTrigger trigger = GetComponent<EventTrigger>();
			if (trigger == null)
				trigger = gameObject.AddComponent<EventTrigger>();

			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.callback.AddListener( onClick );
			entry.eventID = EventTriggerType.PointerClick;
			trigger.triggers.Add( entry );

			if (item != null)
				item.OnStartRenderer (gameObject);
		}

		/// <summary>
		/// Selection is updated before the item hooks run, so isSelected is already true inside
		/// them.
		/// </summary>
		void onClick(BaseEventData bed) {
			if (item == null)
				return;
			maker.select (item);
			item.OnClick (this);
			item.OnClick ();
		}

		// Update is called once per frame
		void Update () {
			if (item == null)
				return;
			// A row without any Text is not refreshed at all, so neither its colour nor the item's
			// OnUpdate is updated.
			if (t == null) {
				return;
			}
			t.text = item.text;
			if (g != null)
				g.color = item.isSelected ? maker.bgSelected : maker.bgUnselected;
			item.OnUpdate();
		}
	}

	public class ListItem {
		public string text = string.Empty;
		public bool isSelected;

		public ListItem() {}
		public ListItem(string txt) {
			text = txt;
		}
		public virtual void OnStartRenderer(GameObject itemRenderer) {}
		public virtual void OnUpdate() {}
		public virtual void OnClear() {}
		public virtual void OnClick() {}
		public virtual void OnClick(ListItemStorageHelper sender) {}
	}
}
