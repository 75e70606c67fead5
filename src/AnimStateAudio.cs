/*
 * Plays the AudioSource on the scene object named audioSourceName when an animator state is
 * entered. It stops that source only after the last of any overlapping entries has exited; for
 * example, enter, enter, exit leaves it playing.
 */
using UnityEngine;

public class AnimStateAudio: StateMachineBehaviour
{
    AudioSource audio;
    int started = 0;

    public string audioSourceName = string.Empty;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.started++;
        try
        {
            // If no object has that name, Find yields null and GetComponent throws, so the catch
            // leaves audio null and exit skips Stop.
            this.audio = GameObject.Find(this.audioSourceName).GetComponent<AudioSource>();
            this.audio.Play();
        }
        catch
        {
            this.audio = null;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.started--;
        if(this.started > 0)
        {
            return;
        }

        if(this.audio != null)
        {
            this.audio.Stop();
        }
        this.audio = null;
    }
}
