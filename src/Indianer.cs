/*
 * Last step of the prayer sequence, disabled until Dolch enables it. A click queues the
 * prayerNorth mail, moves the main camera far up and fades the music out. Once the mail is read,
 * the breathing sound is replaced by the zombie sound, and the opening credits start when that
 * sound ends.
 */
using UnityEngine;
using System.Collections;
using Pathfinding.Util;

public class Indianer : Touchable {

	// Use this for initialization
	private void Start () {
		pointerName = "touch";
		enabled = false;
	}

	public override void onClick () {
		base.onClick();

		Mail m = new Mail("over", "", "prayerNorth", speaker: "");
		SaveGame.current.add(m);
		Camera.main.transform.localPosition = new Vector3(0, 100000, 0);
		StartCoroutine(waitForMailRead(m));
	}

	private IEnumerator waitForMailRead (Mail m) {
		AudioSource music = GameObject.Find("sfxMusic").GetComponent<AudioSource>();
		// Lowers the volume by 0.1 every 0.1 seconds. From full volume that takes about ten steps,
		// roughly one second, before the music stops.
		while(music.volume > 0.0f) {
			music.volume -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		music.Stop();

		while(!m.read) {
			yield return new WaitForEndOfFrame();
		}

		Game.mode = Game.Mode.Cinematic;

		GameObject.Find("sfxAtem").GetComponent<AudioSource>().Stop();
		AudioSource zombie = GameObject.Find("sfxZombie").GetComponent<AudioSource>();
		zombie.Play();
		while(zombie.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		CreditsOpeningSequence.play("00-Pilot-Start", "chapterTitlePilot");
	}
}
