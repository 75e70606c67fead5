/*
 * Chalk step that opens the prayer sequence, driven by one coroutine and the waitForMail field.
 * Start queues prayerEast; once it is read, the click hint shows and the field is set to null. The
 * coroutine polls until onClick stores the prayerSouth mail. Then the chalk circle appears, Dolch
 * is enabled, and this object's renderer and collider are turned off. After that mail is read, the
 * next hint shows.
 */
using UnityEngine;
using System.Collections;

public class Kreide : Touchable {
    private GameObject kreidekreis;
    public TutorialDisplayObject tutorialClick;
    public TutorialDisplayObject tutorialClickMore;
    private Mail waitForMail;

    // Use this for initialization
    private void Start () {
        kreidekreis = GameObject.Find("kreidekreis");
        kreidekreis.SetActive(false);
        pointerName = "touch";
        waitForMail = SaveGame.current.add(new Mail("over", "", "prayerEast", speaker: ""));
        StartCoroutine(StartSchedule());
    }

    public override void onClick () {
        base.onClick();
        tutorialClick.hide();
        // Storing the mail here is the signal that the coroutine's null check waits for.
        waitForMail = SaveGame.current.add(new Mail("over", "", "prayerSouth", speaker: ""));
    }

    private IEnumerator StartSchedule () {
        while(!waitForMail.read) {
            yield return new WaitForEndOfFrame();
        }

        tutorialClick.show();
        waitForMail = null;

        // Null means no click yet; any stored mail ends this wait.
        while(waitForMail == null) {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        GameObject.Find("sfxKreide").GetComponent<AudioSource>().Play();
        kreidekreis.SetActive(true);
        GameObject.Find("Dolch").GetComponent<Dolch>().enabled = true;
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<SphereCollider>().enabled = false;

        while(!waitForMail.read) {
            yield return new WaitForEndOfFrame();
        }

        tutorialClickMore.show();
        waitForMail = null;
    }
}
