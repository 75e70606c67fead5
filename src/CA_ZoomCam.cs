/*
 * Starts zoomCam playing and holds the cutscene until its hasStopped flag reads true on an update.
 */
using UnityEngine;

public class CA_ZoomCam : CutsceneAction
{
    public ZoomCam zoomCam;
    public CA_ZoomCam()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        zoomCam.Play();
    }

    public override void update(Cutscene owner)
    {
        base.update(owner);
        done = zoomCam.hasStopped;
    }
}
