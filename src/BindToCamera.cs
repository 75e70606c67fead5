/*
 * Each frame, copies one camera's enabled flag onto a list of behaviours, muting AudioSources
 * rather than disabling them. The camera defaults to one on the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Obsolete("BindToCamera is deprecated, use BindToCameras instead.")]
public class BindToCamera : MonoBehaviour
{
    public Camera target; // target camera to watch, default is own gameObject's camera

    public List<Behaviour> components = new List<Behaviour>();

    private void Start()
    {
        if (this.target == null)
        {
            this.target = GetComponent<Camera>();
        }
    }

    private void Update()
    {
        // Nothing changes while no camera is assigned or found on the object.
        if (this.target == null)
        {
            return;
        }

        foreach(Behaviour component in this.components)
        {
            // AudioSource is itself a Behaviour, so it has to be tested before the generic branch;
            // otherwise it would be disabled instead of muted.
            if(component is AudioSource)
            {
                ((AudioSource)component).mute = !this.target.enabled;
            } else
            {
                component.enabled = this.target.enabled;
            }
        }
    }
}
