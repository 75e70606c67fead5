/*
 * Candle hotspot that opens the cave cage. Loading a save queues the intro mail through addOnce,
 * and clicking queues a candle remark. Dropping the stick while carrying it runs a cinematic: the
 * candle models are swapped, fire plays for seven seconds, the cage is replaced by cage2 and the
 * pathfinding links are reopened. At the end the walk hint of CaveTutorialTrigger is shown.
 */
using UnityEngine;
using System.Collections;

public class Hoehlenkerze : FeaturedTouchablePointOfInterest {
    public GameObject undeleteLinks;
    public GameObject cage2;
    public CaveTutorialTrigger tutorial;

    public override void Start () {
        cage2.SetActive(false);
    }

    protected override void onSaveGameEvent (SaveGame savegame, bool read) {
        base.onSaveGameEvent (savegame, read);
        if (read) {
            savegame.addOnce(new Mail("info", "", "cave.intro", -1, speaker: "Player"));
        }
    }

    public override void onClick () {
        base.onClick();
        if(!constraintsSatisfied()) {
            return;
        }

        // The speaker is set on the mail that add returns, after it has been added.
        SaveGame.current.add(new Mail("info", "", "cave.candles", -1)).speakerName = "Player";
    }

    public override void onDropItem (string invItemKey)
    {
        base.onDropItem (invItemKey);
        if(!constraintsSatisfied()) {
            return;
        }

        Debug.Log(GetType().Name+"/onDropItem: "+invItemKey);
        if(invItemKey.Equals("stick") && Inventory.Item.byKey("stick").currentlyCarrying) {
            StartCoroutine(openCageSequence());
        }
    }

    private IEnumerator openCageSequence () {
        Game.mode = Game.Mode.Cinematic;

        GameObject.Find("BeweglicheKerze").GetComponent<Renderer>().enabled = false;
        GameObject.Find("BewegteKerze").GetComponent<Renderer>().enabled = true;

        Inventory.Item.byKey("stick").drop();
        Mail m;

        m = new Mail("info", "", "cave.stick.used", -1);
        m.speakerName = "Player";
        SaveGame.current.add(m);

        while(!m.read) {
            yield return new WaitForEndOfFrame();
        }

        AudioSource aus = GetComponent<AudioSource>();
        ParticleSystem p = GameObject.Find("Feuer").GetComponent<ParticleSystem>();
        p.Play();
        aus.Play();
        // Polls the particle system's playback time each frame, then stops and clears it once 7
        // seconds are reached.
        while(p.time < 7.0f) {
            yield return new WaitForEndOfFrame();
        }
        p.Stop();
        p.Clear();

        m = new Mail("over", "", "cave.cageopen", -1);
        m.speakerName = "Player";
        SaveGame.current.add(m);

        // Leaves as soon as the mail is read or MailRenderer.waiting is true, so the cage swap
        // does not wait for the read. The next loop waits for it.
        while(!m.read && !MailRenderer.waiting) {
            yield return new WaitForEndOfFrame();
        }

        GameObject.Find("cage").SetActive(false);
        cage2.SetActive(true);

        while(!m.read) {
            yield return new WaitForEndOfFrame();
        }

        // With undeleteLinks set, its node links stop deleting their connections and the A* graph
        // is rescanned so the new paths exist. Player travel is stopped on both sides of the
        // rescan.
        Character.player.stopTraveling();
        if(undeleteLinks != null) {
            foreach(Pathfinding.NodeLink nl in undeleteLinks.GetComponents<Pathfinding.NodeLink>()) {
                nl.deleteConnection = false;
            }
            FindObjectOfType<AstarPath>().Scan();

            Character.player.stopTraveling();
        }

        GameObject.Find("Hotspot_Kerzen").SetActive(false);

        Game.mode = Game.Mode.InGame;

        new Feedback(1101).submit();
        // CaveTutorialTrigger.Update swaps this hint for the continue hint once its camera is
        // disabled.
        tutorial.tutorialWalk.show();
    }
}
