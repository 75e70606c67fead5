/*
 * Dagger step of the prayer sequence, disabled at start until Kreide enables it. A click queues
 * the prayerWest mail. After 0.7 seconds the knife hand is shown, the character turns to 140
 * degrees, its Indianer component is enabled, holdKnife and the breathing sound play, and the
 * dagger is hidden.
 */
using UnityEngine;
using System.Collections;

public class Dolch : Touchable {
    private GameObject messerHand;
    public TutorialDisplayObject tutorialClickMore;

    // Use this for initialization
    private void Start () {
        messerHand =   GameObject.Find("Dolch-Hand");
        messerHand.gameObject.SetActive(false);
        pointerName = "touch";
        enabled = false;
    }

    public override void onClick () {
        base.onClick();
        tutorialClickMore.hide();

        SaveGame.current.add(new Mail("over", "", "prayerWest", speaker: ""));
        // Disabling the component does not stop the coroutine started next.
        enabled = false;
        StartCoroutine(changePose());
    }

    private IEnumerator changePose () {
        yield return new WaitForSeconds(0.7f);
        messerHand.gameObject.SetActive(true);
        GameObject.Find("Character").transform.localRotation = Quaternion.Euler(new Vector3(0,140,0));
        GameObject.Find("Character").GetComponent<Indianer>().enabled = true;
        GameObject.Find("Character").GetComponent<Character>().anim.Play("holdKnife");
        GameObject.Find("sfxAtem").GetComponent<AudioSource>().Play();
        // Deactivating the object comes last because it stops this coroutine.
        gameObject.SetActive(false);
    }
}
