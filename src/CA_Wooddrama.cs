/*
 * Runs a scripted scene as one coroutine. The player, the man and the woman walk to set points,
 * and batches of dialogue mails are queued. Each stage waits on a path callback, a read mail or a
 * sound before moving on. A door link in the pathfinding graph is opened and the graph is
 * rescanned so the man and then the woman can walk into the house, each vanishing after the door
 * sound. When the scream ends, the scene fade-out is turned off, the closing credits start and the
 * action is marked done.
 */
using UnityEngine;
using System.Collections;

public class CA_Wooddrama : CutsceneAction {
	public Character man;
	public Character woman;
	public Transform infrontHouse;
	public Transform atHouseDoor;
	public Transform playerPos;
	public AudioSource doorSound;
	public AudioSource scream;
	public AudioSource crowsound;

	/// <summary>
	/// Shared by every walk: it is set true before each goToPosition call and cleared by pathDone,
	/// and the coroutine polls it once per frame.
	/// </summary>
	private bool waitForPath = false;

	// Use this for initialization
	public override void start (Cutscene owner) {
		base.start (owner);
        StartCoroutine(startPlay());
	}
	
	private IEnumerator startPlay () {
		// It is set before the call, so a callback that fires at once is not overwritten
		// afterwards.
		waitForPath = true;
		Character.player.goToPosition(playerPos.position, pathDone);

		while (waitForPath) {
			yield return new WaitForEndOfFrame();
		}

		Character.player.lookAt(woman.transform, 1);
		atHouseDoor.GetComponent<Pathfinding.NodeLink>().deleteConnection = false;
		FindObjectOfType<AstarPath>().Scan();

		say("wooddrama.dlg.0w");
		say("wooddrama.dlg.1m");
		say("wooddrama.dlg.2w");
		say("wooddrama.dlg.3m");
		say("wooddrama.dlg.4w");
		say("wooddrama.dlg.5m");
		say("wooddrama.dlg.6w");
		// Only the last mail of each batch is kept and awaited.
		Mail waitFor = say("wooddrama.dlg.7m");

		while (!waitFor.read) {
			yield return new WaitForEndOfFrame();
		}

		waitForPath = true;
		man.goToPosition(infrontHouse.position, pathDone);

		while (waitForPath) {
			yield return new WaitForEndOfFrame();
		}

		say("wooddrama.dlg.8m");
		waitFor = say("wooddrama.dlg.9w");

		while (!waitFor.read) {
			yield return new WaitForEndOfFrame();
		}

		waitForPath = true;
		man.goToPosition(atHouseDoor.position, pathDone);

		while (waitForPath) {
			yield return new WaitForEndOfFrame();
		}

		doorSound.Play();
		man.gameObject.SetActive(false);

		while (doorSound.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(2.0f);
		woman.lookAt(Character.player.transform, 1);

		say("wooddrama.dlg.10p");
		say("wooddrama.dlg.11w");
		say("wooddrama.dlg.12p");
		say("wooddrama.dlg.13w");
		say("wooddrama.dlg.14w");
		waitFor = say("wooddrama.dlg.15p");

		while (!waitFor.read) {
			yield return new WaitForEndOfFrame();
		}

		crowsound.Play();
		waitForPath = true;
		woman.goToPosition(atHouseDoor.position, pathDone);

		while (waitForPath) {
			yield return new WaitForEndOfFrame();
		}

		doorSound.Play();
		woman.gameObject.SetActive(false);

		while (doorSound.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.5f);
		scream.Play();

		while (scream.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		FindObjectOfType<SceneDefinition>().fadeOut = false;
		CreditsClosingSequence.play(2, false);

		done = true;
	}

	private void pathDone () {
		waitForPath = false;
	}

	/// <summary>
	/// Picks the speaker from the key's last letter: "w" gives WoodwifeHouse, "m" gives
	/// WoodmanHouse and anything else gives Player, so "wooddrama.dlg.10p" is spoken by the player.
	/// The mail is added to the current save and returned so callers can poll its read flag.
	/// </summary>
	private Mail say (string bodyLID) {
		string speaker;
		if (bodyLID.EndsWith("w")) {
			speaker = "WoodwifeHouse";
		} else if (bodyLID.EndsWith("m")) {
			speaker = "WoodmanHouse";
		} else {
			speaker = "Player";
		}

		return SaveGame.current.add(new Mail("info", "", bodyLID, -1, speaker: speaker));
	}
}
