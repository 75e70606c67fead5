/*
 * Drives the mouse cursor and clicks: each frame it checks loading, item dragging, UI under the
 * cursor and game mode, in that priority order, to pick the cursor and route clicks and drops. In
 * InGame mode it raycasts from the main camera for Touchable components, clicking each of them or
 * dropping the dragged item on those that accept drops, and raises confirm. The static current
 * property installs the chosen PointerData as the hardware cursor, while OnGUI draws the dragged
 * item's icon, and on mobile the pointer texture, at the mouse position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MouseInput : InputManager {
	
	public MouseInput() {
		Debug.Log("MouseInput created");
	}

	private static PointerData _currentPointer = null;
	public static Vector2 pos2D = new Vector2(-1,-1);
	/// <summary>
	/// Keeps the dragged renderer after the drag ends so the mouse-up frame can still deliver the
	/// drop; cleared on release over UI and at the end of every InGame frame.
	/// </summary>
	InventoryItemRenderer wasDragging;
	
	public GameObject touchedObject;
	
	private float alpha = 1f;
	
	//tests touchables in mouse position, optionally returning only touchables with canDrop==true
	List<Touchable> updateTouched(bool onlyDropables = false){
		List<Touchable> result = new List<Touchable>();
		
		
		if (Camera.main != null){
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 200000)) {
				Touchable[] touchables = hit.transform.gameObject.GetComponents<Touchable>();
				if (touchables!=null && touchables.Length > 0){
				
					bool playerIsWalking = Character.player == null ? false : Character.player.isWalking;
					
					foreach(Touchable input in touchables){
	                	if (input.enabled && input.canClick){
							// While the player walks, touchables flagged ignoreWhileWalking are
							// excluded.
							if (playerIsWalking? !input.ignoreWhileWalking : true){
								if (onlyDropables ? input.canDrop : true ){
									result.Add(input);
								}
							}
						}
					}
					// touchedObject is the hit object only when at least one touchable passed the
					// filters, otherwise null.
					if (result.Count == 0){
						touchedObject = null;
					} else {
						touchedObject = hit.transform.gameObject;
					}
				} else {
					touchedObject = null;
				}
			} else {
				touchedObject = null;
			}
		} else {
			touchedObject = null;
		}
		return result;
	}

    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);

        Color[] rpixels = result.GetPixels(0);

        float incX = (1.0f / targetWidth);
        float incY = (1.0f / targetHeight);

        // Nearest-neighbor sampling walks the target row by row; e.g. target width 64, source
        // width 128, px 70 reads source x = round(6/64*128) = 12 in target row 1, scaled to the
        // source height.
        for (int px = 0; px < rpixels.Length; px++)
            rpixels[px] = source.GetPixel(Mathf.RoundToInt(incX * ((float)px % targetWidth) * source.width), Mathf.RoundToInt(incY * Mathf.Floor(px/ targetWidth) * source.height));

        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }
	
	// Update is called once per frame
	void Update () {
	
		if (paused) return;
		
		if (SaveGame.isLoading){
			current = Game.props.getPointerByName("loading", string.Empty);
            return;
        }
		if (InventoryItemRenderer.dragging != null){
			current = Game.props.getPointerByName("drag", string.Empty);
			wasDragging = InventoryItemRenderer.dragging;
			if (GuiPlus.objectUnderCursor != null)
			{
				alpha = 1;
			}
			else if (updateTouched(true).Count > 0)
			{
				alpha = 1;
			}
			else
			{
				alpha = 0.5f;
			}
		} else if (GuiPlus.objectUnderCursor != null){
		
			current = Game.props.getPointerByName(GuiPlus.objectUnderCursor.pointerName, string.Empty);
			
			if(Input.GetMouseButtonUp(0)){
				if (wasDragging==null){
					callOnConfirm();
				} else {
					InventoryItemRenderer rend = GuiPlus.objectUnderCursor.GetComponent<InventoryItemRenderer>();

					// Dropping an item on its own icon does nothing.
					if (rend != null && !wasDragging.itemKey.Equals(rend.itemKey)) {
						rend.onDropItem(wasDragging.itemKey);
					}
				}
				wasDragging=null;
			}
		
		} else if (Game.mode!=Game.Mode.InGame){
			if(Game.props!=null){
				if (Game.mode == Game.Mode.Cinematic){
					current = Game.props.getPointerByName("cutscene", string.Empty);
				} else if (Game.mode == Game.Mode.InGameZoom){
					current = Game.props.getPointerByName("confirm", string.Empty);
				} else {
					current = Game.props.getPointerByName(string.Empty, string.Empty);	
				}
			}
						
			if (Input.GetMouseButtonUp(0)){
				callOnConfirm();
			}
		} else {

			List<Touchable> touchables = updateTouched();

			// Space confirms here in InGame mode; a mouse release that ends a drag does not
			// confirm.
			if((wasDragging == null && Input.GetMouseButtonUp(0) ) || ( Input.GetKeyUp(KeyCode.Space))){
				callOnConfirm();
			}

			if(Game.props!=null){
				if (touchables.Count > 0){
					Touchable touch = touchables[0];
					// The cursor follows the first touchable, using its '.disabled' pointer
					// variant when its pointer is disabled, with the plain name passed as the
					// second argument.
					current = Game.props.getPointerByName(touch.pointerName + (touch.pointerEnabled ? string.Empty : ".disabled"), touch.pointerName);
				} else {
					current = Game.props.getPointerByName(string.Empty, string.Empty);
				}
			}
			
			
			if (touchables.Count > 0 && Input.GetMouseButtonUp(0)){
				if (wasDragging == null){
					foreach(Touchable touch in touchables){
						if (touch.enabled){
							touch.onClick();
						}
					}
				} else {
					foreach(Touchable touch in touchables){
						if (touch.enabled && touch.canDrop){
							touch.onDropItem(wasDragging.itemKey);
						}
					}
				}
			}
			wasDragging=null;
		}
	}
	
	public static PointerData current{
		set{
			// Skipping unchanged values avoids calling SetCursor every frame.
			if (_currentPointer == value) return;
			_currentPointer = value;
			// Null, or an unnamed pointer on mobile, restores the default system cursor.
			if (value==null || (value.name.Length == 0 && Application.isMobilePlatform)){
				Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			} else {
				Cursor.SetCursor(value.texture, value.hotspot, CursorMode.Auto);
			}
		}
		get{
			return _currentPointer;
		}
	}

	void OnGUI() {
		pos2D.x = Input.mousePosition.x;
		// Input.mousePosition has y pointing up and GUI y points down, hence the flip.
		pos2D.y = Screen.height - Input.mousePosition.y;
		
		Vector2 iconSize;

        if (InventoryItemRenderer.dragging != null)
        {
            iconSize = InventoryItemRenderer.dragging.iconSize;

            if (Application.isMobilePlatform)
            {
                // On mobile the icon is drawn at double size, e.g. 32x32 becomes 64x64, centered
                // on the touch point.
                iconSize.Set(iconSize.x * 2, iconSize.y * 2);
            }

            Rect r = new Rect(pos2D.x - iconSize.x / 2f, pos2D.y - iconSize.y / 2f, iconSize.x, iconSize.y);

            GUI.color = new Color(1, 1, 1, alpha);

            GUI.DrawTexture(r, InventoryItemRenderer.dragging.getTexture());
            GUI.color = Color.white;
        }
        else if (Application.isMobilePlatform && _currentPointer != null)
        {
            iconSize = new Vector2(_currentPointer.texture.width, _currentPointer.texture.height);
            iconSize.Set(iconSize.x * 2, iconSize.y * 2);
            Rect v = new Rect(pos2D.x - _currentPointer.hotspot.x, pos2D.y - _currentPointer.hotspot.y, iconSize.x, iconSize.y);
            GUI.color = Color.white;
            GUI.DrawTexture(v, _currentPointer.texture);
        }
	}
}

[System.Serializable]
public class PointerData{
	public Texture2D texture;
	public string name = string.Empty;
	public Vector2 hotspot = Vector2.zero;
}
