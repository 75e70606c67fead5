using UnityEngine;

/// <summary>
/// The child objects are the views; a browser shows one of them at a time.
/// </summary>
public class ViewStack : MonoBehaviour {

	public Browser newBrowser() {
		return new Browser(this);
	}

	public class Browser {
		private ViewStack stack;
		private int index = 0;

		internal Browser(ViewStack stack) {
			this.stack = stack;
		}

		public void first() {
			show(0);
		}

		public void prev() {
			if (hasPrev()) {
				show(index - 1);
			}
		}

		public void next() {
			if (hasNext()) {
				show(index + 1);
			}
		}

		public bool hasPrev() {
			return index > 0;
		}

		public bool hasNext() {
			return index < stack.transform.childCount - 1;
		}

		private void show(int i) {
			index = i;
			for (int c = 0; c < stack.transform.childCount; c++) {
				stack.transform.GetChild(c).gameObject.SetActive(c == index);
			}
		}
	}
}
