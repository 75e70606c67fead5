/*
 * Base for UI elements that use an EventTrigger. The first GuiPlus to start creates a single named
 * GameObject holding __GUIPlusCollector, which sets objectUnderCursor each frame. addTrigger lets
 * subclasses hook a callback to an event type. GUIElementIsEnabled tells the collector whether the
 * element counts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(EventTrigger))]
public class GuiPlus : MonoBehaviour
{
    public static GuiPlus objectUnderCursor = null;

    public GuiPlus()
    {
    }

    public string pointerName = "touch";

    public virtual void Start()
    {
        // Looked up by name, so later instances reuse the one updater instead of adding another
        // collector.
        GameObject go = GameObject.Find("__GUIPLUS-UPDATER__");
        if (go == null)
        {
            go = new GameObject("__GUIPLUS-UPDATER__");
            go.AddComponent<__GUIPlusCollector>();
        }
    }

    protected void addTrigger(EventTriggerType eventID, UnityEngine.Events.UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.callback.AddListener(callback.Invoke);
        entry.eventID = eventID;
        EventTrigger trigger = this.GetComponent<EventTrigger>();
        if (trigger == null)
            trigger = this.gameObject.AddComponent<EventTrigger>();

        trigger.triggers.Add(entry);
    }

    internal bool GUIElementIsEnabled()
    {
        // Only a Button's interactable flag is checked; any other element always counts as
        // enabled.
        if (gameObject.GetComponent<Button>() != null)
        {
            return gameObject.GetComponent<Button>().interactable;
        }
        return true;
    }

    public virtual void Update()
    { 
    
    }

    public virtual void OnDisable()
    { 
    
    }



}
