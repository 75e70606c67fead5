using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CameraTrigger : MonoBehaviour
{
	public Camera cameraTarget;
	
	protected static Camera lastTriggered;
	/// <summary>
	/// Static so it outlives scene loads; Update clears it while a save is loading unless a level
	/// was entered from elsewhere.
	/// </summary>
	protected static bool scheduleAutoSave = false;

	public static bool waitForAutoSave { get { return scheduleAutoSave; } }
	
	void Start() {
		if (cameraTarget == null) {
			cameraTarget = GetComponentInParent<Camera>();
		}
		if (cameraTarget == null) {
			cameraTarget = GetComponentInChildren<Camera>();
		}
		if (cameraTarget == null) {
			Debug.LogError(name + " has no Camera Target set and there was no camera found in parent or children. Component is disabled now.");
			enabled = false;
			return;
		}
	}

	void OnTriggerEnter(Collider other) {
		try {
			// A collider without a Character makes GetComponent return null; the empty catch turns
			// that into "not the player" instead of an exception.
			if (other.GetComponent<Character>().isPlayer) {
				checkTrigger();	
			}			
		}
		catch {}
	}
	
	protected void checkTrigger()
	{
		if ( !enabled ) return;

		Debug.Log("Camera Trigger: Switching to camera " + cameraTarget.name);
		
		// Switch Camera if the player character enters trigger range
		if ( cameraTarget != lastTriggered ) {
			lastTriggered = cameraTarget;
			Utils.switchCam(cameraTarget.gameObject, true);
			if ( Game.mode == Game.Mode.InGame ) {
				scheduleAutoSave = true;
				Debug.Log("Camera Trigger scheduled autosave.");
			}
			else Debug.Log("Camera Trigger skipped autosave scheduling as Game.mode is not InGame, but " + Game.mode + ".");
		}
	}

    public void OnDestroy() {
		// must, so that camera re-switch works, else the camera trigger wont work anymore after this scene is unloaded.
		lastTriggered = null;
		Debug.Log("CameraTrigger.destroyed");
    }

	public void Update() {
		if (SaveGame.isLoading && !SaveGame.levelEnteredFrom) {
			scheduleAutoSave = false;
		}
		else if (scheduleAutoSave && !SaveGame.isLoading) {
			// The save is deferred, not dropped: it is retried every frame until the player has
			// stopped walking.
			if (
				Character.player != null && 
				!Character.player.isWalking // if player is walking, postpone autosave until player has finished walking
			)
			{
				scheduleAutoSave = false;
				Debug.Log("Autosave");
				SaveGame.save("auto", false);
			}
		}
	}
}
