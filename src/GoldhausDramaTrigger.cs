/*
 * Plays the cutscene when the player enters while WoodmanHouse.comingHome is true, first waiting
 * in half-second steps for any autosave.
 */
using UnityEngine;
using System.Collections;

public class GoldhausDramaTrigger : MonoBehaviour {
    public Cutscene cutscene;

    private IEnumerator OnTriggerEnter (Collider other) {
        while(CameraTrigger.waitForAutoSave) {
            yield return new WaitForSeconds(0.5f);
        }

        // A collider without a Character makes GetComponent return null. The resulting exception
        // is swallowed and nothing plays.
        try {
            if (other.GetComponent<Character>().isPlayer && WoodmanHouse.comingHome) {
                cutscene.play();
                enabled = false;

                new Feedback(1105).submit();
                Achievement.recordEvent("ACHIEVEMENT_ID_PLACEHOLDER");
            }
        } catch {
        }
    }
}
