/*
 * Plays either a named Animator state or a legacy Animation and holds the cutscene until it ends.
 * The Animator path wins when both animator and aniName are set, and with neither set the action
 * finishes at once.
 */
using UnityEngine;

public class CA_PlayAnimation : CutsceneAction
{
    public Animator animator;
    public string aniName;
    public Animation animat;

    public CA_PlayAnimation()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        if (animator != null && aniName != null)
        {
            animator.Play(aniName);
        }
        else if (animat != null)
        {
            animat.Play();
        }
        else
            done = true;
    }

    public override void update(Cutscene owner)
    {
        base.update(owner);
        if (animator != null && aniName != null)
        {
            // Done once layer 0 has played the state through one cycle (normalizedTime 1.0) or is
            // no longer in that state, for example after a transition.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f || !animator.GetCurrentAnimatorStateInfo(0).IsName(aniName))
                done = true;
        }
        else if (animat != null)
        {
            if (animat.isPlaying)
                animat.Play();
            else
                done = true;
        }
    }
}
