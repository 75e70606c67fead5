/*
 * Shows one inventory item icon, looked up by itemKey, only while that item is carried; Update
 * syncs visibility each frame and plays a short slide-in whenever the icon appears. Starting a
 * drag publishes this renderer in the static dragging field, which the pointer code reads to draw
 * the icon and route the drop. A click inspects the item and queues a mail, and the cached item is
 * looked up again after a savegame is read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryItemRenderer : GuiPlus {
	
	public string itemKey = string.Empty;
	protected Vector2 anchoredPosition = Vector2.zero;
	protected Inventory.Item itemCache;
	protected AnimationCurve yAnimation;
	protected float yAnimationStart = float.PositiveInfinity;
	/// <summary>
	/// Shared by all renderers, so at most one item is dragged at a time; cleared on EndDrag.
	/// </summary>
	public static InventoryItemRenderer dragging = null;
	public Inventory.Item item { get { return itemCache; } }
	
	private bool _showItem = true;
	
	public InventoryItemRenderer() {
		pointerName = "touch";
	}
	
	public void setAnchoredPosition(float x, float y){
		anchoredPosition = new Vector2(x,y);
		this.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
	}

	// Use this for initialization
	public override void Start () {
		base.Start();
		SaveGame.onSaveGameEvent += onSaveGameEvent;

        itemCache = Inventory.Item.byKey(itemKey);

		addTrigger(EventTriggerType.BeginDrag, onBeginDrag);
		addTrigger(EventTriggerType.EndDrag, onEndDrag);

		addTrigger(EventTriggerType.PointerClick, onClick);
		// _showItem starts true, so this assignment passes the setter's early exit and really
		// disables the graphics.
		showItem = false;
	}
	
	protected void onBeginDrag(BaseEventData bed){
        // Drags and clicks are ignored while the player character is walking.
        if (Character.player != null && Character.player.isWalking) return;
        dragging = this;
	}
	
	protected void onClick(BaseEventData bed){
        if (Character.player != null && Character.player.isWalking) return;
        item.inspect(); 
		
		SaveGame.current.add(new Mail("over", string.Empty, "inventory." + itemKey ));
	}
	
	protected void onEndDrag(BaseEventData bed){
		dragging = null;
	}
	
	public void onDropItem(string itemKey){
		 
		// Combination rules live on the enclosing InventoryRenderer, so the drop is forwarded
		// there with the dragged key first.
		InventoryRenderer ir = transform.GetComponentInParent<InventoryRenderer>();
		
		if(ir == null){
			Debug.LogError("InventoryRenderer missing in parent of "+gameObject.name);
			return;
		}
		
		ir.tryCombine(itemKey, this.itemKey);
	
	}

	void OnDestroy(){
		SaveGame.onSaveGameEvent -= onSaveGameEvent;
	}

	private void onSaveGameEvent(SaveGame savegame, bool read){
		if(read){
			itemCache = Inventory.Item.byKey(itemKey);
		}
	}
	
	public bool showItem{
		get{
			return _showItem;
		}
		set{
			// Update assigns this every frame; the early exit keeps the slide-in from restarting
			// each time.
			if (_showItem==value) return;
			
			Graphic[] gs = GetComponents<Graphic>();
			foreach(Graphic g in gs){
				g.enabled = value;
			}
			
			Selectable[] ss = GetComponents<Selectable>();
			foreach(Selectable s in ss){
				s.enabled = value;
			}
			
			_showItem = value;
			
			if (value){
				yAnimationStart = Time.time;
				// Offset curve starts 15 pixels above the anchored position and eases down to 0 at
				// 0.5 seconds; Update applies it until t passes the last key.
				yAnimation = new AnimationCurve();
				yAnimation.AddKey(0,15f);
				yAnimation.AddKey(0.5f,0f);
				Keyframe newKey = yAnimation[1];
				newKey.inTangent = 1;
				newKey.outTangent = 0;
				yAnimation.MoveKey(1, newKey);
			}
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();

        if (itemCache == null) {
            showItem = false;
        } else {
            showItem = itemCache.currentlyCarrying;
        }

		if (yAnimation != null && yAnimation.keys.Length > 1){
			float t = Time.time - yAnimationStart;
			Vector2 newPos = Utils.copy(anchoredPosition);
			newPos.y += yAnimation.Evaluate(t);
			GetComponent<RectTransform>().anchoredPosition = newPos;
			
			if (yAnimation.keys[yAnimation.length-1].time<t){
				yAnimation=null;
			}
		}
	}
	
	public Texture getTexture(){
        Image image = GetComponent<Image>();

        try
        {
            // A missing Image or sprite throws here and falls through to return null.
            return image.sprite.texture;
        } catch { }
		
		return null;
	}
	
	public Vector2 iconSize { 
		get{ 
			return GetComponent<RectTransform>().sizeDelta; 
		}  
	}
}
