/*
 * On state entry sets the TalkRandomizer integer to 0 or 1, since the integer Range excludes its
 * upper bound.
 */
using UnityEngine;

public class TalkRandomizer : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		animator.SetInteger("TalkRandomizer", Random.Range(0, 2));
	}
}
