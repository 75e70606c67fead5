/*
 * Flaps by setting the local x scale to the Start scale times flapCurve, sampled at a phase that
 * repeats each second; 2.3 s after Start it samples 0.3.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour {
	public AnimationCurve flapCurve;
	
	private float flapStart;
	private Vector3 originalScale;
	
	void Start () {
		originalScale = transform.localScale.copy();
		flapStart = Time.time;
	}
	
	void Update () {
		float t = (Time.time - flapStart) % 1.0f;
		
		// Apply animation
		Vector3 newscale = transform.localScale.copy();
		newscale.x = originalScale.x * flapCurve.Evaluate(t);
		transform.localScale = newscale;
	}
}
