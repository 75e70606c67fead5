using System;
using UnityEngine;

public class CA_PlaySound : CutsceneAction
{
    public AudioSource source;
	public bool wait = false;
	public bool stopAllAudio = false;

    public CA_PlaySound()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);

		// stop all other sounds?
		if (stopAllAudio) {
			// Stops every AudioSource in the scene, including the one about to play.
			foreach (AudioSource s in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
				s.Stop ();
			}
		}

		// play sound
		if (source == null) {
			this.done = true;
		} else {
			source.Play ();
			// Without wait the action ends right after starting playback; with wait, update ends
			// it once the source stops.
			if (!wait) {
				// dont wait until sound is finished
				this.done = true; 
			}
		}
    }

    public override void update(Cutscene owner)
    {
        base.update(owner);
		if (wait && source!=null) { // if wait is on, we wait until sound is finished playing
			this.done = !source.isPlaying;
		}

    }
}
