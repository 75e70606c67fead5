/*
 * Sets or clears pattern bits on the linked Achievement when execute runs, and does nothing if
 * none is linked.
 */
using UnityEngine;

public class AchievementTrigger : MonoBehaviour {
	public Achievement achievement;
	
	public int pattern = 1;
	public bool clear;

	public void execute() {
		if(achievement == null) return;
		achievement.setFlag(pattern,clear);
	}
}
