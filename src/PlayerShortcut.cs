/*
 * Adds a clickable shortcut icon that is unlocked once the player's collider enters the trigger,
 * and the unlocked flag is kept in the save game. Each frame it works out whether the icon can be
 * clicked from feature flags, game mode, fade and load state and the player's distance. It also
 * projects the collider centre to screen space for the icon. A first click walks the player there
 * and opens a short flash window. A second click inside that window places the player on the spot
 * directly.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/**
 * When the player reaches this trigger, it automatically becomes available
 * and appears the player as a touch-point-of-interest.
 * 
 * The current player goal is changed to the shortcut position allowing the player
 * to return back to the previous scene.
 */ 

[RequireComponent (typeof(BoxCollider))]
public class PlayerShortcut : Touchable {

	private static Texture2D flashIcon;
	private BoxCollider bc;
	private static float size = 32;				// icon size

	public bool unlocked = false;					// player has visited this shortcut
	private float flashTimer =  0;					// player has used the shortcut so it's in cooldown

	public float minDist = 5;
	public float maxDist = 15;
	private float cooldownTime = 3;

	public Vector3 iconOffset = new Vector3();	// offset from the [center of object + colliderCenter]
	public bool ownCollider = true;

	private Color iconColor = Color.white;
	private Rect iconRect = new Rect();


	/// <summary>
	/// Runs as a coroutine so the icon size is read only after save loading ends; size is static,
	/// so every shortcut shares it.
	/// </summary>
	private IEnumerator Start () {

		pointerName = "touch";
		canDrop = false;

		if (flashIcon == null) {
			flashIcon = Resources.Load("flashOff") as Texture2D;
		}

		ignoreWhileWalking = false;
		canClick = true;

		bc = GetComponent<BoxCollider>();

		while (SaveGame.isLoading) {
			yield return new WaitForEndOfFrame();
		}

		GameObject metamenubtn = GameObject.Find("metaMenuBtn");
		if (metamenubtn!=null) {
			RectTransform rt = metamenubtn.GetComponent<RectTransform>();
			// Matches the icon to the meta menu button's on-screen width, for example 40 units at
			// scale factor 1.5 gives 60 pixels.
			size = rt.sizeDelta.x * rt.GetComponentInParent<Canvas>().scaleFactor;
		}
	}

	protected override void onSaveGameEvent(SaveGame savegame, bool read) {
		base.onSaveGameEvent(savegame, read);
		if (read) {
			// Key "ul" defaults to false, so a save without it leaves the shortcut locked.
			unlocked = savegame.getStore(this,string.Empty).getVal("ul",false);
		} else {
			savegame.getStore(this,string.Empty).setVal("ul",unlocked);			
		}
	}

	/// <summary>
	/// True while Time.time is before flashTimer; setting true opens a window of cooldownTime
	/// seconds, and setting false closes it.
	/// </summary>
	private bool flashOn {
		get { return flashTimer > Time.time; }
		set {
			if (value) {
				flashTimer = Time.time + cooldownTime;
			} else {
				flashTimer = 0;
			}
		}
	}

	public override void onClick() {
		base.onClick();

		if (!canClick) return;

		// A second click within the window stops travel and places the player on the shortcut at
		// once, instead of walking there.
		if (flashOn) {
			Character.player.stopTraveling();
			Character.player.transform.position = this.transform.position;
			Character.player.goToPosition(this.transform.position);
		} else {
			Character.player.goToPosition(this.transform.position);
			flashOn = true;
		}
	}

	private Vector3 center {
		get {
			if (bc==null) {
				bc = GetComponent<BoxCollider>();
			}
			return transform.position + bc.center + iconOffset;
		}
	}

	private void Update() {

		if (Character.player == null) {
			canClick = false;
		} else {
			// Distance is measured to the icon centre, which includes the collider centre and
			// iconOffset.
			float d = Vector3.Distance(Character.player.transform.position, center);
			// maxDist of 0 removes the upper bound; with the defaults the player must be between 5
			// and 15 units away.
			canClick =
				Features.active.playerShortcut.enabled &&
				Game.mode == Game.Mode.InGame &&
				!ScreenFader.isFading &&
				!SaveGame.isLoading &&
				unlocked && 
				(d>=minDist && (maxDist==0 || d<=maxDist))
				;
		}

		Vector3 v = Camera.main.WorldToScreenPoint(center);
		// GUI coordinates count y from the top, so the projected y is flipped and the rect is
		// centred on the point.
		iconRect = new Rect(v.x - size/2f, Screen.height - v.y - size/2f, size, size);
	
		// Fraction of the window left: 1.5 s remaining of 3 gives 0.5, so blue is 0.5 and alpha is
		// 0.5 unhovered; once expired the value is negative and alpha falls to its floor of 0.7
		// hovered or 0.3 otherwise.
		float cooldown = (flashTimer - Time.time) / cooldownTime;
		iconColor.b = 1 - (cooldown);
		if (iconRect.Contains(MouseInput.pos2D)) { iconColor.a = Mathf.Max(0.7f,cooldown); } else { iconColor.a = Mathf.Max(0.3f,cooldown); }
	}

	private void OnTriggerEnter(Collider c) {
		if (Character.player != null && c.gameObject.Equals(Character.player.gameObject)) {
			unlocked = true;
		}
	}

	private void OnGUI() {
		if (canClick) {
			GUI.color = iconColor;
			GUI.DrawTexture(iconRect, flashIcon);
		}
	}

}
