/*
 * Extends the path walker with health, a weapon ID, talking and death for both the player and
 * other characters. A character with isPlayer set publishes itself in the static player field
 * while enabled. Save-game events read or write its health and weapon, and after a read the player
 * is moved to the named entry point. Damage flows through hit, which rolls against the weapon's
 * hit chance and lowers health; at zero it stops movement and starts a coroutine that waits out
 * the die animation before raising the static onDeath event.
 */
using System.Collections;
using UnityEngine;

public class Character : PathWalker
{
	public delegate void CharacterCallback(Character character);
	/// <summary>
	/// Static, so it fires for any dying character; listeners compare the passed character with
	/// their own object.
	/// </summary>
	public static event CharacterCallback onDeath;

	/// <summary>
	/// Name of the CharacterEntryPoint object to place the player at on the next save-game read;
	/// cleared once a match is used.
	/// </summary>
	public static string nextEntryPoint = string.Empty;

	[Tooltip("Set to make this object the Player object on scene startup load.")]
	public bool isPlayer;
	
	private bool _talking;
	
	/// <summary>
	/// OnDisable clears this only if it still refers to the character being disabled.
	/// </summary>
	public static Character player;
	
	public Color color = Color.white;

	public AudioClip hitSound;
	public AudioClip deathSound;
	public AudioClip attackSound;
	public ParticleSystem hitParticles;
	
	public Vector3 bubbleOffset;
	
	public float health = 5;
	/// <summary>
	/// Zero means unset, and Start then copies health, so the default of 5 becomes both current and
	/// maximum.
	/// </summary>
	public float maxHealth = 0;
	
	public string weaponID = string.Empty;
	
	public string dieState = "die";
	public string talkState = "talk";
	public string attackState = "attack";
	
	public Character()
	{
		speed = 2f;
	}
	
	public bool talking { 
		get {
			return _talking;
		} 
		set {
			if ( value == _talking ) return;
		
			// A missing animation state is only logged; _talking is still updated below so the
			// flag follows the request.
			try {
				if ( value ) {
					setState( talkState );
				}
				else {
					setState(idleState );
				}
			}
			catch {
				Debug.LogWarning("Character: Talk animation state not found: "+ talkState);
			}
		
			_talking = value;
		} 
	} 
	
	
    void Start () {
		base.Start();
		
		SaveGame.onSaveGameEvent += onSaveGameEvent;
		
		if ( hitParticles == null ) {
			hitParticles = GetComponent<ParticleSystem>();
		}
		
		if ( hitParticles == null ) {
			hitParticles = GetComponentInChildren<ParticleSystem>();
		}
		
		if ( maxHealth == 0 ) maxHealth = health;
    }
    
	void onSaveGameEvent (SaveGame savegame, bool read)
	{
		DataList s = savegame.getStore(this);
		
		if (read) {
			// Stored values default to the current ones, and an empty stored weapon ID keeps the
			// existing weapon.
			health = s.getVal("hlt", health);
			string wpn = (string) s.getVal("wpn", string.Empty);
			if (wpn.Length > 0) weaponID = wpn;
			
			if ( isPlayer ) {
				jumpToEntryPoint();
			}
		}
		else {
			s.setVal("hlt", health);
			s.setVal("wpn", weaponID);
		}
	}
	
    void OnDestroy() {
		SaveGame.onSaveGameEvent -= onSaveGameEvent;
    }
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		Debug.Log("Character " + name + " enable.");
		
		if (isPlayer) {
			player = this;
		}
	}
	
	public void OnDisable() {
		base.OnDisable();
		
		Debug.Log("Character " + name + " disable.");

		if (player == this) player = null;
	}
	
	public void stopTraveling() {
		// Target-reached handling runs while target is still set, then target is cleared and
		// movement blocked.
		OnTargetReached();
		target = null;
		canMove = false;
	}
	
	public void jumpToEntryPoint() {
		CharacterEntryPoint[] eps = FindObjectsOfType<CharacterEntryPoint>();
		
		foreach ( CharacterEntryPoint ep in eps ) {
			// The first entry point whose GameObject name equals nextEntryPoint wins; with an
			// empty name nothing matches and the default warning below is logged.
			if ( nextEntryPoint.Length > 0 && ep.name.Equals(nextEntryPoint) ) {
				// The entry point's world position goes into the local position, and its local
				// rotation into the local rotation.
				gameObject.transform.localPosition = ep.transform.position;
				gameObject.transform.localRotation = ep.transform.localRotation;
				
				nextEntryPoint = string.Empty;
				
				stopTraveling();
				return;
			}
		}
		
		if ( nextEntryPoint.Length > 0 ) {
			Debug.LogWarning("Player: Entry point not found! Missing location: " + nextEntryPoint);			
		}
		else {
			Debug.LogWarning("Player: Entry point not found! Missing any DEFAULT location.");
		}

		return;
	}
	
	public float healthPercent {
		get {
			// Result is a fraction, not a percentage: health 2 of maxHealth 5 gives 0.4.
			if (maxHealth == 0) return 1.0f; // invalid, so assume 100% for user
			return health / maxHealth;
		}
	}
	
	public bool healBy(float factor) {
		// Healing adds factor times maxHealth and caps it: maxHealth 5, health 3, factor 0.5 gives
		// min(5, 5.5) = 5.
		if ( health == maxHealth ) return false;
		
		health = Mathf.Min(maxHealth, health + maxHealth * factor);
		return true;
	}
	
	public Weapon weapon {
		// Looked up by ID on every read; an unknown ID yields null, and setting null stores an
		// empty ID.
		get { return Game.props.getWeaponByID( weaponID ); }
		set { weaponID = (value == null) ? string.Empty : value.id; }
	}

	public bool isDying {
		get { return isState(dieState); }
	}
	
	protected bool dieAniPlaying {
		// Layer 0 normalizedTime below 1 means the die clip has not finished its first pass.
		get { return isDying && anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f; }
	}

	public void hit(Weapon weapon) {
		if ( weapon == null) return;
		
		// A roll above hitChance misses: with hitChance 0.7, a roll of 0.8 skips even the weapon's
		// own hit call.
		if ( Random.Range(0.0f, 1.0f) > weapon.hitChance ) {
			return; // random miss
		}
		
		weapon.hit(gameObject);
		
		// Clamping at zero means a character already at zero takes no more damage and never dies
		// twice; health 1 hit by damage 2 gives 0 and the death branch.
		float h = Mathf.Max(0, health - weapon.damage);
		if ( h == health ) return; // no damage done (capped at zero)
		health = h;
		
		if ( health == 0 ) {
			Debug.Log(gameObject.name + " was hit DEADLY, health now: "+health+" of "+maxHealth+" ("+healthPercent+"%)");
			
			// fatal damage
			if ( deathSound != null ) {
				Utils.PlaySound(deathSound, transform).pitch = 1 + Random.Range(-0.25f, 0.25f);
			}
			
			stopTraveling();
			StartCoroutine ( performDeath() );
		}
		else {
			Debug.Log(gameObject.name + " was hit, health now: "+health+" of "+maxHealth+" ("+healthPercent+"%)");
			
			// normal hit
			if ( hitSound != null ) {
				Utils.PlaySound(hitSound, transform).pitch = 1 + Random.Range(-0.4f, 0.4f);
			}
			
			if ( isIdle ) {
				setState("hit");
			}
		}
		
		if ( hitParticles != null ) {
			hitParticles.Play();
		}
	}
	
	protected IEnumerator performDeath() {
		setState( dieState );
		
		// Waits until isState reports the die state, so the next loop does not read the timing of
		// the previous state.
		while ( ! isDying ) {
			yield return new WaitForEndOfFrame();
		}
		
		while ( dieAniPlaying ) {
			yield return new WaitForEndOfFrame();	// wait one more frame each iteration
		}
		
		// onDeath fires one second after the clip ends; Enemy reacts to it by dropping a stain and
		// reshowing nav nodes.
		yield return new WaitForSeconds(1);

		if ( onDeath != null ) onDeath(this);
	}

	public bool attack( GameObject target = null ) {
		// A false result tells callers such as Enemy that no attack started; with an empty
		// attackState it still returns true without changing state.
		if ( !isIdle ) return false;
		
		if ( target != null) {
            lookAt(target.transform, 1);
        }
		if ( attackSound != null) {
			Utils.PlaySound(attackSound, transform);
		}
		if ( attackState.Length > 0 ) {
			setState( attackState );
		}
		
		return true;
	}

	public override void goToPosition(Vector3 position, Utils.Callback customCallBack = null)
	{
		// Once health reaches zero, both moving and turning requests are ignored.
		if ( health > 0 ) { // dead guys fell asleep and do not move anymore...
			base.goToPosition (position, customCallBack);
		}
	}
	
	// interruption of animations...
	public override void lookAt(Transform targetPoint, float duration = 1)
    {
		if ( health > 0 ) { // dead guys fell asleep and do not move anymore...
			base.lookAt(targetPoint, duration);
		}
    }
}
