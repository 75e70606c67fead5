/*
 * Holds the cutscene until all enabled conditions hold at once: seconds have passed, the screen
 * fader is not fading, and an audio source has reached a sample position.
 */
using UnityEngine;
using System.Collections;

public class CA_Wait : CutsceneAction
{
    /// <summary>
    /// Set by a coroutine running on the owning Cutscene. It is true at once when seconds is zero
    /// or less.
    /// </summary>
    private bool timeElapsed;
    public bool waitForScreenFader = false;
    public AudioSource waitForAudioPosClip = null;
    public float waitForAudioPos=0;

    public float seconds = 1.0f;
    /// <summary>
    /// While this is above zero and waitForScreenFader is on, update returns without checking, so
    /// ScreenFader.isFading is first read one call later.
    /// </summary>
    private int framecount = 1;

    public CA_Wait()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        if (this.seconds > 0f)
        {
            this.timeElapsed = false;
            // Run on owner rather than on this component.
            owner.StartCoroutine(this.performDelay());
        }
        else
        {
            this.timeElapsed = true;
        }
    }

    public override void update(Cutscene owner)
    {
        base.update(owner);
        if (framecount > 0)
        {
            framecount--;
            if (waitForScreenFader)
                return;
        }
        if (waitForScreenFader && ScreenFader.isFading)
            return;
        // timeSamples counts samples, not seconds, so waitForAudioPos is in samples; 44100 is one
        // second of a 44.1 kHz clip.
        if (this.waitForAudioPosClip != null && waitForAudioPosClip.timeSamples < waitForAudioPos)
            return;
        if (!this.timeElapsed)
            return;
        base.done = true;
    }

    private IEnumerator performDelay()
    {
        yield return new WaitForSeconds(this.seconds);
        this.timeElapsed = true;
    }
}
