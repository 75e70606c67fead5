/*
 * Base for components that switch a list of targets from one condition. Each frame, Update asks
 * the overridable evaluate for a boolean and applies it to every target: AudioSources are muted or
 * unmuted, ParticleSystems are played or paused, and Behaviours, Colliders and Renderers are
 * enabled or disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class BindToSomething: MonoBehaviour
{
    public List<Component> targets = new List<Component>();

    /// <summary>
    /// Evaluates the condition and enables, unmutes or plays the targets accordingly.
    /// </summary>
    public virtual void Update()
    {
        bool val = this.evaluate();
        foreach(Component target in this.targets)
        {
            if(target is AudioSource)
            {
                ((AudioSource)target).mute = !val;
            } else if (target is ParticleSystem)
            {
                this.setPS((ParticleSystem)target, val);
            } else if (target is Behaviour)
            {
                ((Behaviour)target).enabled = val;
            } else if(target is Collider)
            {
                ((Collider)target).enabled = val;
            } else if(target is Renderer)
            {
                ((Renderer)target).enabled = val;
            } else
            {
                // An unsupported target type switches this component off, so later frames no
                // longer update any target, but the rest of the list is still handled in this
                // pass.
                Debug.LogWarning(this.GetType().Name + ": type handler not implemented for " + target.GetType().Name + "! This behaviour will be disabled now!");
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// The default condition is false, so subclasses such as BindToInventory OR their own checks
    /// onto it, and a plain instance keeps all targets off.
    /// </summary>
    protected virtual bool evaluate()
    {
        return false;
    }

    private void setPS(ParticleSystem ps, bool isTrue)
    {
        if (isTrue)
        {
            if (!ps.isPlaying)
            {
                ps.Play();
            }
        }
        else
        {
            if (!ps.isPaused)
            {
                ps.Pause();
            }
        }
    }
}
