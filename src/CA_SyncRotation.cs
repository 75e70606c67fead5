using UnityEngine;

public class CA_SyncRotation : CutsceneAction
{
    public GameObject movingObject;
    public GameObject templateObject;

    public float animTime = 1f;

    public CA_SyncRotation()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        // Matches the template's euler angles over animTime; done is set only when the tween
        // reports completion.
        iTween.RotateTo(movingObject, iTween.Hash("rotation", templateObject.transform.eulerAngles, "time", animTime, "easetype", "easeInOutCubic",
             "oncomplete", "OnTweenComplete", "oncompletetarget", this.gameObject));
    }

    private void OnTweenComplete()
    {
        // The message reaches every action on the cutscene's object; only the running one ends.
        if (GetComponent<Cutscene>().currentAction == this)
            this.done = true;
    }
}
