/*
 * Shows a list of slides one after another. Each target is activated, optionally faded in, kept
 * for its duration, then optionally faded out and deactivated. The sequence runs as a chain of
 * coroutines: each nextSlide hides the previous slide, shows the current one and then starts a new
 * coroutine for the following slide. update only advances the shared fader while a fade is
 * running, and the action finishes once the index passes the last slide.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CA_ShowHide : CutsceneAction
{
    /// <summary>
    /// Non-null only while a fade runs, which is how update knows whether to advance it.
    /// </summary>
    protected Fader fader;
	public List<Slide> slides = new List<Slide>();
	/// <summary>
	/// Index of the slide on show, or -1 before the first, so the first nextSlide call skips the
	/// hide step.
	/// </summary>
	protected int currentIndex = -1;

    [Serializable]
    public class Slide
    {
		public GameObject target;
        public bool hideOnLevelStart = true;
        /// <summary>
        /// Seconds the slide stays after its fade-in has ended.
        /// </summary>
        public float duration = 1f;
        /// <summary>
        /// When false, the target stays active after its turn and is never faded out.
        /// </summary>
        public bool hideAfterTime = true;
        /// <summary>
        /// Fade times in seconds; zero or less skips that fade and switches the object directly.
        /// </summary>
        public float fade2DInTime = 0f;
        public float fade2DOutTime = 0f;
    }

    public CA_ShowHide()
    {
    }

    public override void init()
    {
		// Deactivate all target objects, that should be initially hidden
		foreach (Slide s in this.slides) {
			// init is called from Cutscene.Start, so these targets are hidden when the scene
			// starts, not when this action begins.
			if (s.hideOnLevelStart && s.target!=null)
				s.target.SetActive (false);
		}
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
		Debug.Log ("playing " + slides.Count + " slides");
		if (slides.Count == 0) {
			this.done = true;
		} else {
			// Reset on every start so a replayed cutscene begins again with the first slide.
			currentIndex = -1;
			// The coroutine runs on this action component itself, so it stops if the component or
			// its object is disabled.
			StartCoroutine (nextSlide ());
		}
    }

    /// <summary>
    /// Color is a struct, so it is read, changed and written back; a CanvasGroup takes the alpha
    /// directly.
    /// </summary>
    protected void setColorAlpha(Component g, float a)
    {
        if (g is Graphic)
        {
            Color c = (g as Graphic).color;
            c.a = a;
            (g as Graphic).color = c;
        }
        else if (g is CanvasGroup)
        {
            (g as CanvasGroup).alpha = a;
        }
        else
            Debug.LogError("CA_ShowHide: Unsupported Fading Target: " + g);
    }

    protected Component findFadeable(GameObject go)
    {
        // A CanvasGroup is preferred because its alpha applies to all its children. A lone Graphic
        // is the fallback, and null means the slide appears and disappears without fading.
        Component o = go.GetComponent<CanvasGroup>();
        if (o != null)
            return o;
        o = go.GetComponent<Graphic>();
        if (o != null)
            return o;
        return null;
    }

    public override void update(Cutscene owner)
    {
        base.update(owner);
        // While a fade coroutine waits, this is where fader.update is called each frame. The
        // coroutine only reads fader.isFading and fader.alpha.
        if (fader!=null)
            fader.update();
    }

    protected IEnumerator nextSlide()
    {
        Debug.Log("nextSlide");
        if (currentIndex >= 0 && currentIndex < slides.Count)
        {
            // fade out, if required, then hide current slide
            Debug.Log("hide " + currentIndex + ":" + slides[currentIndex].target);
            // A slide with hideAfterTime off, or with no target, is left as it is and the sequence
            // moves on.
            if (slides[currentIndex].hideAfterTime && slides[currentIndex].target != null)
            {
                Component fadeable = findFadeable(slides[currentIndex].target);
                Debug.Log("fadeable=" + fadeable+" ==0?"+(fadeable==null));
                if (fadeable != null && slides[currentIndex].fade2DOutTime > 0)
                {
                    // fade out start
                    Debug.Log("Slide FadeOUT obj:" + fadeable + ", time:" + slides[currentIndex].fade2DOutTime);
                    fader = new Fader();
                    fader.fadeOut(null, slides[currentIndex].fade2DOutTime);
                    while (fader.isFading)
                    {
                        setColorAlpha(fadeable, fader.alpha);
                        yield return new WaitForEndOfFrame();
                    }
                    // Applied once more after the loop so the final alpha is set even if fading
                    // ended between frames.
                    setColorAlpha(fadeable, fader.alpha);
                    fader = null;
                    fadeable = null;
                }
                slides[currentIndex].target.SetActive(false);
            }
        }
        currentIndex++;

        // With 3 slides, index 3 ends up here: done is set and no further coroutine is started.
        if (currentIndex >= slides.Count)
        {
            Debug.Log("slides done");
            done = true;
        }
        else
        {
            Debug.Log("show " + currentIndex + ": " + slides[currentIndex].target);
            if (slides[currentIndex].target != null)
            {
                // Activated before the fade so the fade-in runs on a visible object.
                slides[currentIndex].target.SetActive(true);
                Component fadeable = findFadeable(slides[currentIndex].target);
                if (fadeable != null && slides[currentIndex].fade2DInTime > 0)
                {
                    // fade in start
                    Debug.Log("Slide FadeIN obj:" + fadeable + ", time:" + slides[currentIndex].fade2DInTime);
                    fader = new Fader();
                    fader.fadeIn(null, slides[currentIndex].fade2DInTime);
                    while (fader.isFading)
                    {
                        setColorAlpha(fadeable, fader.alpha);
                        yield return new WaitForEndOfFrame();
                    }
                    setColorAlpha(fadeable, fader.alpha);
                    fader = null;
                    fadeable = null;
                }
                Debug.Log("waiting " + slides[currentIndex].duration);
                // A slide with a null target skips both showing and waiting, so its duration is
                // not spent.
                yield return new WaitForSeconds(slides[currentIndex].duration);
                Debug.Log("continue...");
            }
            // Each step starts a fresh coroutine rather than looping, and the current one ends
            // right after this call.
            StartCoroutine(nextSlide());
        }
    }
}
