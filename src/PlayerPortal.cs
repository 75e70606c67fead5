/*
 * Sends the player to an entry point, in this scene or another, when the portal is clicked or the
 * player walks into its trigger collider. A click walks the player to the portal position plus
 * offset. With useCollisionTrigger on, entry is left to OnTriggerEnter; otherwise arriving within
 * triggerRange enters the portal. Entering stores entryPoint and then either jumps within the
 * scene or loads the named scene.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PlayerPortal : Touchable
{
    [Tooltip("Name of Scene to travel when portal reached. (Optional, skip for in-scene travel.)")]
    public string scene;
    [Tooltip("Name of Entry point to travel to. (In this or another scene.)")]
    public string entryPoint = string.Empty;

    public PlayerPortal()
    {
        this.pointerName = "portal";
    }

    void Start()
    {
    }

    [Tooltip("Distance allowed between portal and character to decide if the character enters the portal now.")]
    public float triggerRange = 1.0f;
    public bool useCollisionTrigger = true;
    [Tooltip("Marks the point the player walks to when the portal is clicked.")]
    public Vector3 offset = Vector3.zero;
    /// <summary>
    /// Recomputed on each read, so a moved portal moves its walk target too.
    /// </summary>
    protected Vector3 targetCoordinates { get {return this.transform.position + offset;} }

    public void OnTriggerEnter(Collider other)
    {
        if (useCollisionTrigger && Character.player!=null && other.gameObject == Character.player.gameObject)
        {
            Debug.Log("Trigger: " + other.ToString());
            this.onEnterPortal();
        }
    }

    public override void onClick()
    {
        Character.player.goToPosition(targetCoordinates, new Utils.Callback(onEndOfPath));
    }

    protected void onEndOfPath()
    {
        // With the collider trigger on, arrival is handled by OnTriggerEnter, so the path callback
        // does nothing.
        if (useCollisionTrigger)
            return;
        if (Character.player == null)
        {
            Debug.LogWarning("PlayerPortal: No player object available.");
            return;
        }
        // With triggerRange 1, a player stopping 1.5 units away only logs a warning and stays
        // where it is.
        if (Vector3.Distance(Character.player.transform.localPosition, this.targetCoordinates) > triggerRange)
        {
            Debug.LogWarning("PlayerPortal: Player too far: " + Vector3.Distance(Character.player.transform.localPosition, this.targetCoordinates) + " > " + triggerRange);
            return;
        }
        this.onEnterPortal();
    }

    public void onEnterPortal()
    {
        Debug.Log("PlayerPortal: Enter portal: " + this.scene + "::" + this.entryPoint);
        // Set first so the value is in place whichever branch follows.
        Character.nextEntryPoint = this.entryPoint;
        // An empty scene name or the active scene's own name means in-scene travel, so no level is
        // loaded.
        if (scene.Length == 0 || SceneManager.GetActiveScene().name.Equals(this.scene))
            Character.player.jumpToEntryPoint();
        else
            SaveGame.LoadLevel(this.scene, true);
    }
}
