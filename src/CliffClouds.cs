/*
 * When the skull is dropped here and the constraints hold, plays a cinematic. The player walks to
 * gotoPos, faces lookAtPos, drops the skull and throws it with a sound, then speaks a line. Once
 * that mail is read, the bug hotspot is enabled and control returns. Other items get only the base
 * handling.
 */
using System.Collections;
using UnityEngine;

public class CliffClouds : FeaturedTouchablePointOfInterest {
    public AudioSource throwSound;
    public Transform gotoPos;
    public Transform lookAtPos;

    public FeaturedTouchablePointOfInterest bugHotSpot;

    public override void onDropItem (string invItemKey)
    {
        base.onDropItem (invItemKey);
        if(!constraintsSatisfied()) {
            return;
        }

        Debug.Log(GetType().Name+"/onDropItem: "+invItemKey);
        if(invItemKey.Equals("skull")) {
            StartCoroutine(dropSkull());
        }
    }

    private IEnumerator dropSkull () {
        Game.mode = Game.Mode.Cinematic;
        Character.player.goToPosition(gotoPos.position, null);

        // goToPosition gets no callback here, so arrival is found by polling isWalking every
        // frame.
        while(Character.player.isWalking) {
            yield return new WaitForEndOfFrame();
        }

        Character.player.lookAt(lookAtPos, 1);
        yield return new WaitForSeconds(1);

        Inventory.Item.byKey("skull").drop();
        Character.player.state = "throw";

        yield return new WaitForSeconds(0.5f);
        throwSound.Play();

        while(throwSound.isPlaying) {
            yield return new WaitForEndOfFrame();
        }

        Mail m = SaveGame.current.add(new Mail("info", "", "wood.throwSkull", -1, speaker: "Player"));
        while(!m.read) {
            yield return new WaitForEndOfFrame();
        }

        // The mode goes back to InGame only after the mail has been read, so cinematic mode lasts
        // until then.
        bugHotSpot.enabled = true;
        Game.mode = Game.Mode.InGame;
    }
}
