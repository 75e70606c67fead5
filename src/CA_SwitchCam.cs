/*
 * Passes the target camera's GameObject to Utils.switchCam with true and finishes at once. With no
 * camera set, it only finishes.
 */
using UnityEngine;

public class CA_SwitchCam : CutsceneAction
{
    public Camera targetCamera;

    public CA_SwitchCam()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        // make target active, deactivate others...
        if (this.targetCamera != null)
            Utils.switchCam(this.targetCamera.gameObject, true);
        this.done = true;
    }
}
