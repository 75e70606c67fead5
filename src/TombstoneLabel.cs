/*
 * Writes the current day, month and two-digit year on three lines of the tombstone text.
 */
using UnityEngine;

public class TombstoneLabel : MonoBehaviour {

	public TextMesh textmesh;

	void Start() {
		textmesh.text = System.DateTime.Now.ToString("dd\nMM\nyy");
	}

}
