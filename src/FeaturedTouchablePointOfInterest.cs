/*
 * Touchable hotspot that runs its AchievementTriggers on click and runs per-item trigger lists
 * when inventory items are dropped on it. Both paths first require constraintsSatisfied; if that
 * fails they queue a "tooFar" info message spoken by the player. Subclasses call the base method
 * and then repeat the check before doing their own handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeaturedTouchablePointOfInterest : TouchablePointOfInterest {
	public List<AchievementTrigger> achievements = new List<AchievementTrigger>();
	
	public List<DropAchievementDefinition> dropAchievements = new List<DropAchievementDefinition>();
	
	[System.Serializable]
	public class DropAchievementDefinition {
		public List<string> itemIDs = new List<string>();
		public List<AchievementTrigger> addAchievements = new List<AchievementTrigger>();
		public bool onDropItem(string key) {
			// Null or empty lists match nothing. On a match every trigger runs once and the scan
			// stops, so a duplicated ID does not fire the triggers twice.
			if(addAchievements == null || addAchievements.Count == 0 || itemIDs == null || itemIDs.Count == 0) return false;
		
			foreach(string k in itemIDs) {
				if(k.Equals(key)) {
					foreach(AchievementTrigger a in addAchievements) {
						a.execute();
					}
					return true;
				}
			}
			
			return false;
		}
	}
	
	public override bool pointerEnabled {
		get {
			// With cursorHistory on, the base rule applies; otherwise the pointer is always
			// enabled.
			if(Features.active.cursorHistory)
				return base.pointerEnabled;
		    return true;
		}
	}
	
	public override void onClick() {
		base.onClick();
		
		if(!constraintsSatisfied()) {
			SaveGame.current.add(new Mail("info",string.Empty,"tooFar")).speakerName = "Player";
			return;
		}
		
		foreach(AchievementTrigger a in achievements) {
			a.execute();
		}
	}
	
	public override void onDropItem(string invItemKey) {
		base.onDropItem(invItemKey);
		if(!constraintsSatisfied()) {
			SaveGame.current.add(new Mail("info",string.Empty,"tooFar")).speakerName = "Player";
			return;
		}
		
		foreach(DropAchievementDefinition d in dropAchievements) {
			d.onDropItem(invItemKey);
		}
	}
}
