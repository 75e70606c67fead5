/*
 * Moves an alpha value linearly from a start value to an end value over a duration, driven by
 * calling update once per frame. An optional callback runs once after the fade completes. fadeIn,
 * fadeOut and fade each reset progress to 0 and replace any pending callback. GUIbeginFaded and
 * GUIendFaded apply the current alpha to GUI drawing placed between them.
 */
using UnityEngine;

/// <summary>
/// Provides a fader/animation mechanism.
/// Can be used to provide transitions for the GUI or 
/// within during ingame time runs, abstract timers...
/// </summary>
public class Fader
{
    public delegate void Function();

    public float alpha = 0.0f;
    private float startAlpha = 0;
    private float endAlpha = 1.0f;
    private float duration = 1.0f;

    private Fader.Function callback;

    /// <summary>
    /// Starts above 1, so isFading is false and update holds alpha at endAlpha until one of the
    /// fade methods resets progress.
    /// </summary>
    private float progress = 11;

    public void fadeIn(Fader.Function callback = null, float duration = 1.0f)
    {
        this.progress = 0;
        this.startAlpha = 0.0f;
        this.endAlpha = 1.0f;
        this.alpha = this.startAlpha;
        this.duration = duration;
        this.callback = callback;
    }

    public void fadeOut(Fader.Function callback = null, float duration = 1.0f)
    {
        this.progress = 0;
        this.startAlpha = 1.0f;
        this.endAlpha = 0.0f;
        this.alpha = this.startAlpha;
        this.duration = duration;
        this.callback = callback;
    }

    public void fade(float from = 0, float to = 1, float duration = 1.0f, Fader.Function callback = null)
    {
        this.progress = 0;
        this.startAlpha = from;
        this.endAlpha = to;
        this.alpha = this.startAlpha;
        this.duration = duration;
        this.callback = callback;
    }
    
    /// <summary>
    /// Begins a faded gui area (sets GUI.color.a).
    /// </summary>
    public void GUIbeginFaded()
    {
        Color c = GUI.color;
        c.a = this.alpha;
        GUI.color = c;
    }

    /// <summary>
    /// Ends a alpha gui area.
    /// </summary>
    public void GUIendFaded()
    {
        Color c = GUI.color;
        // Restores full opacity, not whatever alpha GUI.color held before GUIbeginFaded.
        c.a = 1.0f;
        GUI.color = c;
    }

    public bool isFading
    {
        get
        {
            return this.progress <= 1.0d;
        }
    }

    public void update()
    {
        if (this.isFading)
        {
            // Progress grows by deltaTime/duration on each call. With duration 2 and frames of 0.5
            // s it goes 0.25, 0.5, 0.75, 1.0, then 1.25, and Mathf.Lerp clamps t, so that last
            // step still gives endAlpha.
            progress += Time.deltaTime * (1 / this.duration);
            alpha = Mathf.Lerp(this.startAlpha, this.endAlpha, progress);
        }
        else
        {
            // The first update after progress passes 1 lands here; it invokes the callback once
            // and clears it, so later frames do not repeat it.
            alpha = this.endAlpha;
            if(this.callback != null)
            {
                this.callback();
                this.callback = null;
            }
        }
    }
}
