/*
 * Quits the game when its click handler is invoked.
 */
using UnityEngine;

public class MainFatalError : MonoBehaviour {

	public void OnClick() {
		Game.quit();
	}
}
