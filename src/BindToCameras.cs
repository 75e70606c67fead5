/*
 * Each frame, merges several cameras into one flag that is true when any of them is enabled, then
 * applies it to mixed components. AudioSources are muted, ParticleSystems are played or paused,
 * and Behaviours, Colliders and Renderers are enabled or disabled. An unsupported component type
 * logs a warning and switches this component off, though the current pass still goes through the
 * rest of the list. Start fills the camera list from Camera components on the same object only
 * when the list is null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages behaviours (can) depending on the enabled state of cameras.
/// NOTE: better attach this to the BackgroundCamera or a GO which cannot be disabled.
/// </summary>
public class BindToCameras : MonoBehaviour
{
    public List<Camera> cameras = new List<Camera>();
    public List<Component> components = new List<Component>();

    private void Start()
    {
        if(this.cameras == null)
        {
            this.cameras = new List<Camera>(GetComponents<Camera>());
        }
    }

    private void Update()
    {
        // A null or empty camera list leaves every component as it is rather than disabling it.
        if (this.cameras == null || this.cameras.Count == 0)
        {
            return;
        }

        // This is an OR over the cameras: one disabled camera and one enabled camera give true.
        bool camEnabled = false;
        foreach (Camera mcam in this.cameras)
        {
            camEnabled = camEnabled || mcam.enabled;
        }

        foreach(Component component in this.components)
        {
            // The type tests run from specific to general. AudioSource is a Behaviour but must be
            // muted, so it comes first; Collider and Renderer are not Behaviours, so they need
            // their own branches.
            if (component is AudioSource)
            {
                ((AudioSource)component).mute = !camEnabled;
            } else if (component is ParticleSystem)
            {
                this.setPS((ParticleSystem)component, camEnabled);
            } else if (component is Behaviour)
            {
                ((Behaviour)component).enabled = camEnabled;
            } else if(component is Collider)
            {
                ((Collider)component).enabled = camEnabled;
            } else if(component is Renderer)
            {
                ((Renderer)component).enabled = camEnabled;
            } else
            {
                Debug.LogWarning(this.GetType().Name + ": type handler not implemented for " + component.GetType().Name + "! This behaviour will be disabled now!");
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Starts playback only when the system is not playing and pauses only when it is not paused,
    /// so calling this every frame does not restart or repeatedly pause the effect.
    /// </summary>
    private void setPS(ParticleSystem particleSystem, bool camEnabled)
    {
        if (camEnabled)
        {
            if (!particleSystem.isPlaying)
            {
                particleSystem.Play();
            }
        }
        else
        {
            if (!particleSystem.isPaused)
            {
                particleSystem.Pause();
            }
        }
    }
}
