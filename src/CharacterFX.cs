/*
 * Plays the walk sound, starting at a random point in its clip, while this object's Character is
 * in its walk state, and stops it otherwise.
 */
using System;
using UnityEngine;


public class CharacterFX : MonoBehaviour
{
	public AudioSource WalkSound;

	void Start() {}

	void Update ()
	{
		Character c = GetComponent<Character>();
		
		if ( c != null && WalkSound != null ) {
			if ( c.isState(c.walkState) ) {
				if ( ! WalkSound.isPlaying ) {
					WalkSound.time = UnityEngine.Random.Range(0, WalkSound.clip.length);
					WalkSound.Play();
				}
			}
			else {
				WalkSound.Stop();
			}
		}
	}
}
