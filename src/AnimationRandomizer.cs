/*
 * On entering an animator state, writes a random float between min and max into the animator
 * parameter named by propname.
 */
using UnityEngine;

public class AnimationRandomizer : StateMachineBehaviour {

	public float min = 0;
	public float max = 1;
	public string propname = "Random";

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		animator.SetFloat(propname, Random.Range(min, max));
	}
}
