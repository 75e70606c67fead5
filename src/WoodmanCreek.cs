/*
 * Runs a creek-side woodman who stays in a "washing" state until the player clicks him or drops an
 * item on him. Either action plays dialog lines queued as mail, waits until the last line is read,
 * and then sends him back to washing, facing the river. Which dialog plays depends on a flag saved
 * by WoodwifeHouse, this class's own saved flag and the click count. Dropping a carried goldbug
 * instead runs a cinematic that ends with WoodmanHouse.comingHome set, and loading a save hides
 * this object whenever that flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

public class WoodmanCreek : FeaturedTouchablePointOfInterest
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy; syncState does nothing while it is null.
	/// </summary>
	public static WoodmanCreek instance;

	public GameObject turnToRiver;
	public Transform exitNode;
	public Transform playerSidePosition;
	public AchievementTrigger creekcave;

	/// <summary>
	/// Set before each goToPosition call and cleared by the pathDone callback; dropGoldBug polls it
	/// every frame.
	/// </summary>
	private bool waitForPath = false;

	#region Monobehaviors

	public override void Start()
	{
		instance = this;
		base.Start();

        Debug.LogWarning("starting woodman " + GetComponent<Character>());

        GetComponent<Character>().state = "washing";

		enabled = false;
	}

    public override void OnDestroy()
    {
		base.OnDestroy();
	    instance = null;
    }

	protected override void onSaveGameEvent(SaveGame savegame, bool read) {
		base.onSaveGameEvent(savegame, read);
		if (read) {
			syncState();
		}

	}
	
	public void syncState(){
        if (instance == null)
        {
            Debug.LogWarning("WoodmanCreek.instance is null");
            return;
        }
		gameObject.SetActive(!WoodmanHouse.comingHome);
	}
	#endregion

	#region Overrrides

	public override void onClick()
	{
		base.onClick();
		if (!constraintsSatisfied())
		{
			return;
		}

		StartCoroutine(runDialog(""));
	}

	private Mail say(string bodyLID)
	{
		// The speaker comes from the key's last letter, so "woodman.dlg.1.1p" goes to "Player" and
		// "woodman.dlg.1.0c" to "Woodman". The added mail is returned so callers can wait until it
		// is read.
		return SaveGame.current.add(new Mail("info", string.Empty, bodyLID, -1, null, string.Empty, bodyLID.EndsWith("p")?"Player":"Woodman"));
	}

	public static bool talkedAboutWife
	{
		get
		{
			// Kept in the save's "wooma" store, so the wife conversation plays once per save game.
			return SaveGame.current.getStore("wooma", string.Empty).getVal("aboutWife", false);
		}
		set
		{
			SaveGame.current.getStore("wooma", string.Empty).setVal("aboutWife", value);
		}
	}

	private IEnumerator runDialog(string dropitem="")
	{
		var woodman = GetComponent<Character>();
		woodman.state = woodman.idleState;
		woodman.lookAt(Character.player.transform, 1.0f);
		Mail waitfor;
		if (dropitem.Length>0)
		{
			string key =  "woodman.drop."+dropitem;
			// Items with no localized line of their own share the generic drop line.
			if(Lang.has(key))
			{
				waitfor = say(key);
			}else
			{
				waitfor = say("woodman.drop.*");
			}
		}else
		{
			// The wife conversation takes priority over the click-count branches.
			if (WoodwifeHouse.talkedAboutMan && !talkedAboutWife)
			{
				say("woodman.dlg.3.1p");
				say("woodman.dlg.3.2c");
				say("woodman.dlg.3.3p");
				say("woodman.dlg.3.4p");
				say("woodman.dlg.3.5c");
				say("woodman.dlg.3.6p");
				say("woodman.dlg.3.7c");
				say("woodman.dlg.3.8p");
				say("woodman.dlg.3.9c");
				say("woodman.dlg.3.10c");
				waitfor = say("woodman.dlg.3.11p");

				talkedAboutWife = true;
				new Feedback(1103, string.Empty, null).submit();
            }
			else

            if (clicked < 2)
			{
				
				// Plays while clicked is below 2 and also fires the creek-cave achievement
				// trigger; later clicks get the one-line reply.
				say("woodman.dlg.1.0c");
				say("woodman.dlg.1.1p");
				say("woodman.dlg.1.2c");
				say("woodman.dlg.1.3c");
				say("woodman.dlg.1.4p");
				say("woodman.dlg.1.5c");
				say("woodman.dlg.1.6p");
				say("woodman.dlg.1.7c");
				say("woodman.dlg.1.8p");
				say("woodman.dlg.1.9c");
				say("woodman.dlg.1.10c");
				waitfor = say("woodman.dlg.1.11p");

                new Feedback(1102, string.Empty, null).submit();

				creekcave.execute();
			} else
			{
				waitfor = say("woodman.dlg.2.0c");
			}
		}
		// Waits for the last queued line only, since it is the one read last.
		while (!waitfor.read)
		{
			yield return new WaitForEndOfFrame();
		}
		woodman.state = "washing";
		if (turnToRiver!=null)
		{
			woodman.lookAt(turnToRiver.transform, 2.0f);
		}
	}

	public override void onDropItem(string invItemKey)
	{
		base.onDropItem(invItemKey);		if (!constraintsSatisfied())
		{
			return;
		}
		Debug.Log("dropped: " + invItemKey);
		// A goldbug that is not being carried falls through to ordinary drop dialog.
		if (invItemKey.Equals("goldbug") && Inventory.Item.byKey("goldbug").currentlyCarrying)
		{ 
			StartCoroutine(dropGoldBug());
		}else
		{
			StartCoroutine(runDialog(invItemKey));
		}
	}

	void pathDone(){
		waitForPath=false;
	}

	private IEnumerator dropGoldBug()
	{
		// Cinematic mode holds until the woodman reaches the exit node, where InGame mode is
		// restored.
		Game.mode = Game.Mode.Cinematic;
		Inventory.Item.byKey("goldbug").drop();
		SaveGame.current.add(new Mail("info",string.Empty,"woodman.dlg.4.1c", -1, null, string.Empty, "Woodman"));
		SaveGame.current.add(new Mail("info",string.Empty,"woodman.dlg.4.2c", -1, null, string.Empty, "Woodman"));
		Mail m = SaveGame.current.add(new Mail("info",string.Empty,"woodman.dlg.4.3c", -1, null, string.Empty, "Woodman"));
		while (!m.read)
		{
			yield return new WaitForEndOfFrame();
		}
		GameObject.Find("bag").SetActive(false);

		waitForPath = true;
		// The player's walk is skipped when already within 0.5 units of the side position.
		if (Vector3.Distance(Character.player.transform.position,playerSidePosition.position) >0.5f)
		{
			Character.player.goToPosition(playerSidePosition.position, new Utils.Callback(pathDone));
			//wait until player is in position
			while(waitForPath){	yield return new WaitForEndOfFrame();}
		}	
			Character.player.lookAt(gameObject.transform, 1.0f);
			waitForPath = true;
			GetComponent<Character>().goToPosition(exitNode.position, new Utils.Callback(pathDone));
			while(waitForPath){	yield return new WaitForEndOfFrame();}
			// Once this is saved, syncState deactivates this object on the next load.
			WoodmanHouse.comingHome=true;
			Game.mode = Game.Mode.InGame;
	}
	#endregion
}
