/*
 * Hotspot holding the skull, which reacts to three dropped items once its constraints hold.
 * "zwille" alone only gets a spoken line, a chestnut is thrown with no effect, and "zwillStone"
 * knocks the skull down into the inventory. Both throws put the game in cinematic mode, walk the
 * player to playerPos, face the skull and wait one second before using up the item. They hand
 * control back once their closing mail is read. The skull obtained here is the item CliffClouds
 * accepts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldhouseSkull : FeaturedTouchablePointOfInterest {
    public Transform playerPos;
    public AudioSource shootSound;
    public AudioSource dropSound;

    public override void onDropItem (string invItemKey)
    {
        base.onDropItem (invItemKey);
        if(!constraintsSatisfied()) {
            return;
        }

        if(invItemKey.Equals("zwille")) {
            SaveGame.current.add(new Mail("info", "", "wood.tryZwille", -1, speaker: "Player"));
        } else if(invItemKey.Equals("chestnut")) {
            StartCoroutine(playThrow());
        } else if(invItemKey.Equals("zwillStone")) {
            StartCoroutine(playShot());
        }
    }

    private IEnumerator playThrow() {
        Game.mode = Game.Mode.Cinematic;
        Character.player.goToPosition(playerPos.position);

        // goToPosition is called without a callback, so arrival is detected by polling isWalking.
        while(Character.player.isWalking) {
            yield return new WaitForEndOfFrame();
        }

        Character.player.lookAt(this.gameObject.transform, 1);
        yield return new WaitForSeconds(1);

        Inventory.Item.byKey("chestnut").drop();
        Character.player.state = "throw";
        shootSound.Play();

        yield return new WaitForSeconds(1);
        Mail m = SaveGame.current.add(new Mail("info", "", "wood.tryChestnut", -1, speaker: "Player"));

        while(!m.read) {
            yield return new WaitForEndOfFrame();
        }
        Game.mode = Game.Mode.InGame;
    }

    private IEnumerator playShot() {
        Game.mode = Game.Mode.Cinematic;
        Character.player.goToPosition(playerPos.position);

        while(Character.player.isWalking) {
            yield return new WaitForEndOfFrame();
        }

        Character.player.lookAt(this.gameObject.transform, 1);
        yield return new WaitForSeconds(1);

        Inventory.Item.byKey("zwillStone").drop();
        Character.player.state = "throw";
        shootSound.Play();

        yield return new WaitForSeconds(0.7f);
        // Timing from the shot: the tween starts at 0.7 s and moves the skull down 2 units over
        // 0.5 s. The drop sound at 1.2 s therefore lines up with its end, and the mail follows at
        // 2.2 s.
        iTween.MoveBy(gameObject, iTween.Hash ("y", -2.0f,
                                               "time", 0.5f,
                                               "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.5f);
        dropSound.Play();
        yield return new WaitForSeconds(1);

        Mail m = SaveGame.current.add(new Mail("info", "", "wood.getSkull", -1, speaker: "Player"));
        while(!m.read) {
            yield return new WaitForEndOfFrame();
        }

        enabled = false;
        // The skull enters the inventory only after the getSkull mail has been read.
        Inventory.Item.byKey("skull").pickup();

        Game.mode = Game.Mode.InGame;
    }
}
