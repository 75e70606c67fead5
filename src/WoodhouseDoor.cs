/*
 * Door hotspot. Once the wife's final dialogue line exists, a click walks the player to the door,
 * then sends the wife there and starts the next chapter sequence. Before that, a click only queues
 * a door remark.
 */
using UnityEngine;
using System.Collections;

public class WoodhouseDoor : FeaturedTouchablePointOfInterest {
	public Character wife;
	
	public override void onClick() {
		base.onClick();
		if(!constraintsSatisfied()) return;
		
		if(WoodwifeInHouseFree.readyToLeave) {
			StartCoroutine(playExitSequence());
		} else {
			SaveGame.current.add(new Mail("woodhouse.door","Player"));
		}
	}
	
	private IEnumerator playExitSequence() {
		Character.player.goToPosition(transform.position,null);
		
		yield return new WaitForSeconds(0.5f);
		
		while(Character.player.isWalking) {
			yield return new WaitForEndOfFrame();
		}
		
		// The wife's walk is not awaited; the sequence starts 0.3 s after she is sent.
		wife.goToPosition(transform.position,null);
		
		yield return new WaitForSeconds(0.3f);
		
		CreditsOpeningSequence.play("02-Village","chapterTitle2");
	}
}
