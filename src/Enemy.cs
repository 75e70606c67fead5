/*
 * Drives a non-player Character that counts down a random delay while the player is in range, then
 * attacks, and that takes hits when the player clicks it. Nav nodes listed for death are hidden at
 * start and reshown, with a pathfinding rescan, when the static Character.onDeath event reports
 * this object's own Character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Character))]
public class Enemy : Touchable 
{
	public GameObject deathStain;
	public List<NavNode> enableNodesOnDeath = new List<NavNode>();
	
	// if true, disable all nav nodes in #enableNodesOnDeath at startup (e.g, such nodes may lead around enemy or block progress if enemy would not be there.
	public bool disableDeathNodesOnInit = true;
	
	public void setNodesEnabled(bool newState) {
		foreach ( NavNode nn in enableNodesOnDeath ) {
			nn.gameObject.SetActive(newState);
		}
		
		// The whole graph is rescanned so that paths reflect the toggled nodes.
		AstarPath.active.Scan();
	}
	
	
	private float nextAttackIn = 0;
	
	// distance to player to attack
	public float attackDistance = 1;
	
	// random delay to attack
	public float attackDelayMin = 0.8f;
	public float attackDelayMax = 2.0f;
	
	void Start () {
		Character.onDeath += onCharacterDeath;
		
		if (disableDeathNodesOnInit) setNodesEnabled(false);
		
		nextAttackIn = UnityEngine.Random.Range(attackDelayMin, attackDelayMax);
	}
	
	public override void OnDestroy() {
		base.OnDestroy();
		Character.onDeath -= onCharacterDeath;
	}
	
	void onCharacterDeath(Character character) {
		// onDeath fires for any character, so deaths of other characters are ignored.
		if ( character.gameObject != this.gameObject ) return;
		
		if ( deathStain != null ) {
			GameObject go = Instantiate(deathStain);
			go.transform.position = transform.position;
		}
		
		setNodesEnabled(true);
	}

	protected bool isInAttackRange {
		get {
			if ( Character.player == null ) return false;
			return Vector3.Distance(Character.player.transform.position, transform.position) <= attackDistance;
		}
	}

	public override void onClick ()
	{
		base.onClick ();
		
		if ( Character.player == null ) return;
		StartCoroutine( onClick_animate() );
	}
	
	private IEnumerator onClick_animate() {
		if ( ! Character.player.attack( gameObject ) ) {					
			yield break;
		}
		
		yield return new WaitForSeconds(0.35f);
		Character selfc = GetComponent<Character>();
		// Damage lands only if, after the 0.35 s swing, this enemy is idle and the player is still
		// within attackDistance; its own next attack is then pushed back 0.1 to 0.3 s.
		if ( selfc.isIdle && isInAttackRange ) {
			GetComponent<Character>().hit( Character.player.weapon );

			nextAttackIn += UnityEngine.Random.Range(0.1f, 0.3f);
		}
	}

	void Update () {
		Character c = GetComponent<Character>();
		
		if ( ! c.isIdle ) {
			return;
		}
		
		// Zero means the countdown has finished. Setting it to negative infinity blocks further
		// attacks until the coroutine sets a new delay.
		if ( nextAttackIn == 0 ) {
			StartCoroutine( update_attackanimate() );
			
			nextAttackIn = float.NegativeInfinity;
		}
		else if ( nextAttackIn > 0 && isInAttackRange && Game.mode == Game.Mode.InGame ) {
			// Clamping to exactly 0 lets the equality check above fire: 0.05 left with deltaTime
			// 0.1 gives 0. The countdown pauses while the player is out of range or the mode is
			// not InGame.
			nextAttackIn = Mathf.Max(0, nextAttackIn - Time.deltaTime);
			
			GetComponent<Character>().lookAt( Character.player.transform, 0.2f );
		}
	}
	
	private IEnumerator update_attackanimate() {
		GetComponent<Character>().attack( Character.player.gameObject );
			
		yield return new WaitForSeconds(0.5f);
		
		Character player = Character.player;
		// The delay is reset afterwards whether or not the hit landed, which ends the
		// negative-infinity wait.
		if ( ! player.isDying && isInAttackRange ) {
			player.hit( GetComponent<Character>().weapon );
		}
		
		nextAttackIn = UnityEngine.Random.Range(attackDelayMin, attackDelayMax);
	}
}
