using System.Collections.Generic;
using UnityEngine;

public class TutPanel : TutorialDisplayObject {

	public List<TutorialDisplayObject> bind = new List<TutorialDisplayObject>();			// other displays to bind to this panel

	/// <summary>
	/// Bound displays mirror this panel's state and active state; hideOnStart is cleared so their
	/// own Start does not hide them again.
	/// </summary>
	public void sync() {
		foreach(TutorialDisplayObject obj in bind) {
			if (obj==null) continue;
			obj.hideOnStart = false;
			obj.state = state;
			obj.gameObject.SetActive(isActiveAndEnabled);
		}
	}

	protected override void Start() {
		base.Start();
	}

	private void OnEnable() {
		sync();
	}

	private void OnDisable() {
		sync();
	}
}
