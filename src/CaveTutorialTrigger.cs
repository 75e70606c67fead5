/*
 * Drives the cave tutorial hints. Inventory changes to the stick show or hide the item and drop
 * hints, the walk hint is swapped for the continue hint once its camera is switched off, and
 * entering the trigger hides the continue hint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CaveTutorialTrigger : MonoBehaviour {
	public TutorialDisplayObject tutorialItem;
	public TutorialDisplayObject tutorialDrop;
	public TutorialDisplayObject tutorialWalk;
	public Camera tutorialWalkCamera;
	public TutorialDisplayObject tutorialContinue;
	public Camera tutorialContinueCamera;

	public void Start() {
		// The handler hangs on a static event, so OnDestroy must remove it or a destroyed object
		// would keep receiving calls.
		Inventory.Item.onChangeItem+=onChangeItem;
	}

	private void onChangeItem(Inventory.Item item, Inventory.Item.Action action) {
		if(item.key.Equals("stick")) {
			if(action == Inventory.Item.Action.pickup) {
				StartCoroutine(showTutorial(tutorialItem));
			} else if(action == Inventory.Item.Action.inspect) {
				tutorialItem.hide();
				StartCoroutine(showTutorial(tutorialDrop));
			} else if(action == Inventory.Item.Action.drop) {
				tutorialItem.hide();
				tutorialDrop.hide();
			}
		}
	}

	/// <summary>
	/// Waits two frames, then until MailRenderer.waiting is false, then 0.8 seconds more before
	/// showing the hint.
	/// </summary>
	private IEnumerator showTutorial(TutorialDisplayObject t) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while(MailRenderer.waiting) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.8f);

		t.show();
	}

	public void OnDestroy() {
		Inventory.Item.onChangeItem-=onChangeItem;
	}

	private void Update() {
		// The walk hint is first shown at the end of Hoehlenkerze's cage sequence.
		if(!tutorialWalkCamera.enabled && tutorialWalk.state == TutorialDisplayObject.State.Visible) {
			tutorialWalk.hide();
			tutorialContinue.show();
		}
	}

	/// <summary>
	/// Any entering collider hides the hint; the other collider is not checked.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		tutorialContinue.hide();
	}
}
