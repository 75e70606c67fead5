/*
 * Each frame, turns the object about its vertical axis only, to face a camera. It uses
 * cameraToLookAt unless that is unset or syncMainCamera is on, in which case it uses Camera.main.
 */
using UnityEngine;

public class Billboard : MonoBehaviour 
{ 
    public Camera cameraToLookAt;
    public bool flip = false;
    public bool syncMainCamera = false;

    public virtual void Update() 
    { 
        Camera c = this.cameraToLookAt;
        if (c == null || this.syncMainCamera)
        {
            c = Camera.main;
        }

        if (c == null)
        { 
            return;
        }

        Vector3 v = c.transform.position - transform.position; 
        // Keeping only the height difference puts the target at the camera's x and z but at the
        // object's height, so the object never tilts. For example, an object at (0,0,0) with the
        // camera at (3,5,4) gets v (0,5,0) and target (3,0,4).
        v.x = v.z = 0.0f; 
        transform.LookAt(c.transform.position - v);
        if (this.flip)
        {
            transform.Rotate(new Vector3(0, 180, 0)); // turn around 180 degrees
        }
    } 
}
