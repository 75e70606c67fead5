/*
 * Tweens movingObject with iTween to templateObject's position over animTime seconds using
 * easeInOutCubic. It finishes when iTween sends OnTweenComplete to this action's GameObject.
 */
using UnityEngine;

public class CA_SyncPosition : CutsceneAction
{
    public GameObject movingObject;
    public GameObject templateObject;

    public float animTime = 1f;

    /// <summary>
    /// An axis set to exactly 1 keeps movingObject's own value on that axis; for example, (0,1,0)
    /// moves only in x and z.
    /// </summary>
    public Vector3 axisMask = Vector3.zero;

    public CA_SyncPosition()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        Vector3 targetPos = templateObject.transform.position;
        if (axisMask.x == 1)
            targetPos.x = movingObject.transform.position.x;
        if (axisMask.y == 1)
            targetPos.y = movingObject.transform.position.y;
        if (axisMask.z == 1)
            targetPos.z = movingObject.transform.position.z;
        iTween.MoveTo(movingObject.gameObject, iTween.Hash("position", targetPos,"time", animTime, "easetype", "easeInOutCubic",
              "oncomplete", "OnTweenComplete", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// iTween calls this by the name given in oncomplete, so renaming the method breaks the
    /// callback.
    /// </summary>
    protected void OnTweenComplete()
    {
        // The message reaches every action on the cutscene's object; only the running one ends.
        if (GetComponent<Cutscene>().currentAction == this)
            this.done = true;
    }
}
