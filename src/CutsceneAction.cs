/*
 * Cutscene calls init on every action in its Start, start when the action's turn comes, and update
 * each frame until the action sets done. An action can end inside start for an instant step, or
 * later from update or a callback. The assert helpers log an error that names the subclass when a
 * lookup or reference is null, and return the value unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// Base-Class for implementing cutscene events. 
/// Implement start(), update(), init()...
/// 
/// </summary>
[System.Serializable]
public class CutsceneAction : MonoBehaviour
{
    /// <summary>
    /// Set to false by Cutscene.play before each run. Cutscene reads it after start and before each
    /// update.
    /// </summary>
    public bool done = false;
    public string editorNote = "";
    public Color editorColor = Color.white;

    public CutsceneAction()
    {
    }

    public virtual void init()
    {
    }

    public virtual void start(Cutscene owner)
    {
    }

    public virtual void update(Cutscene owner)
    {
    }

    protected GameObject assert(String gameObjectName)
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go == null)
            Debug.LogError(this.GetType().Name + ": GameObject not found! " + gameObjectName);
        return go;
    }

    protected GameObject assert(GameObject go)
    {
        if (go == null)
            Debug.LogError(this.GetType().Name + ": GameObject is null! ");
        return go;
    }

    protected object assert(object o)
    {
        if (o == null)
            Debug.LogError(this.GetType().Name + ": Object is null! ");
        return o;
    }

}
