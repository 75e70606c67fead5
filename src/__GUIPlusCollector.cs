// Determines the enabled GuiPlus element currently under the mouse cursor.

using UnityEngine;

using UnityEngine.EventSystems;
using System.Collections.Generic;



/// <summary>
/// Lives on the single updater object that GuiPlus creates. Each frame it raycasts from the mouse
/// position through all EventSystem raycasters.
/// </summary>
public class __GUIPlusCollector : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        if (EventSystem.current == null)
            return;
        try
        {
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition; 
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);
            // RaycastAll returns the hits sorted nearest first, and the first enabled GuiPlus
            // wins. Hits without a GuiPlus, or with a disabled one, are passed over.
            if (results.Count > 0)
            {
                foreach (RaycastResult r in results)
                {
                    GuiPlus guiplus = r.gameObject.GetComponent<GuiPlus>();
                    if (guiplus == null)
                        continue;
                    if (!guiplus.GUIElementIsEnabled())
                        continue;
                    GuiPlus.objectUnderCursor = guiplus;
                    return;
                }
            }
            // Reached when nothing qualifies, so an element the cursor has left does not stay
            // selected.
            GuiPlus.objectUnderCursor = null;
        }
        catch
        {
            // An exception during the raycast also clears the selection rather than keeping the
            // old one.
            GuiPlus.objectUnderCursor = null;
        }
    }
}
