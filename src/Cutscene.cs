/*
 * Plays the CutsceneAction components on its GameObject one at a time, in their component order.
 * play switches Game.mode to Cinematic and starts the first action. Update then polls the current
 * action each frame, calling its update until done is set and then starting the next. Actions that
 * finish inside start are skipped past at once by recursion. After the last action, the saved game
 * mode is restored and continueToLevel, if set, is loaded.
 */
using UnityEngine;


public class Cutscene : MonoBehaviour
{

    /// <summary>
    /// Index into GetComponents&lt;CutsceneAction&gt;(); -1 means not running, which is what
    /// finished reports.
    /// </summary>
    private int currentPos = -1;
    private CutsceneAction _currentAction = null;
    public bool autoPlay = false;
    /// <summary>
    /// Saved by play and restored by stop.
    /// </summary>
    protected Game.Mode oldGameMode;

    public string continueToLevel = "";

    public Cutscene()
    {
    }

    public CutsceneAction currentAction
    {
        get { return this._currentAction; }
    }

    void Start()
    {
        foreach (CutsceneAction act in GetComponents<CutsceneAction>())
        {
            act.init();
        }
        if (autoPlay)
            play();
    }

    private void startNextAction()
    {
        currentPos++;
        // The component list is fetched anew on each step, so adding or removing action components
        // changes what comes next.
        if (currentPos < 0 || currentPos >= GetComponents<CutsceneAction>().Length)
        {
            _currentAction = null;
            currentPos = -1;
            stop();
        }
        else
        {
            _currentAction = GetComponents<CutsceneAction>()[currentPos];
            Debug.Log("Start CutsceneAction " + this.currentAction.GetType().Name);
            this._currentAction.start(this);
            // Chained straight away, so, for example, three instant actions in a row all run
            // within one frame.
            if (this._currentAction.done)
            {
                this.startNextAction();
            }
        }
    }

    private void markAllUndone()
    {
        foreach (CutsceneAction act in GetComponents<CutsceneAction>())
        {
            act.done = false;
        }
    }

    public void play()
    {
        try
        {
            if (this.gameObject == null)
                throw new System.Exception("...");
        }
        catch
        {
            Debug.LogError("Cutscene is not attached to a GameObject! Do not use 'new', but use gameObject.AddComponent<Cutscene>() to create the object!");
        }
        currentPos = -1;
        // Clears done flags left from an earlier run; otherwise an action still marked done would
        // be skipped right after its start.
        markAllUndone();
        oldGameMode = Game.mode;
        Game.mode = Game.Mode.Cinematic;
        this.startNextAction();
    }

    private void stop()
    {
        Game.mode = oldGameMode;
        if (continueToLevel.Length > 0)
            SaveGame.LoadLevel(continueToLevel, true);
    }

    public bool finished
    {
        // True before the first play and after the last action ends; currentPos is 0 or more while
        // an action runs.
        get { return this.currentPos < 0; }
    }

    void Update()
    {
        if (currentAction == null)
            return;
        if (currentAction.done)
        {
            startNextAction();
        }
        else
        {
            currentAction.update(this);
        }
    }

}
