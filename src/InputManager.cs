/*
 * Base for input components: subclasses detect input and call the protected callOn methods, which
 * raise static events shared by every listener. pause sets the static paused flag for half a
 * second through a coroutine run on the first InputManager found in the scene.
 */
using UnityEngine;
using System.Collections;

public abstract class InputManager : MonoBehaviour {

	public static bool verbose = false;
	/// <summary>
	/// Static, so one pause blocks every subclass instance that checks it until startPauseTimeout
	/// clears it.
	/// </summary>
	protected  static bool paused = false;
	
	public static event Utils.Callback onConfirm;
	public static event Utils.Callback onEscape;
	public static event Utils.Callback onScreenshot;
	public static event Utils.Callback onPrevious;
	public static event Utils.Callback onNext;
	
	//temporarily disables user input for a short time (like gamesaving / loading)
	public static void pause(){
		InputManager manager = FindObjectOfType<InputManager>();
		
		if (manager==null){
			Debug.LogWarning("InputManager not found, cannot pause input!");
			return;
		}
		
		manager.StartCoroutine(manager.startPauseTimeout());
	}
	protected IEnumerator startPauseTimeout (){
		paused = true;
		yield return new WaitForSeconds(0.5f);
		paused = false;
	}
	
	protected void callOnConfirm(){
		// An event with no subscribers is null, so each call checks before invoking.
		if (onConfirm!=null){
			if (verbose) Debug.Log("Input: onConfirm");
			onConfirm.Invoke();
		}
	}
	
	protected void callOnEscape(){
		if (onEscape!=null){
			if (verbose) Debug.Log("Input: onEscape");
			onEscape.Invoke ();
		}
	}
	
	protected void callOnScreenshot(){
		if (onScreenshot!=null){
			if (verbose) Debug.Log("Input: onScreenshot");
			onScreenshot.Invoke ();
		}
	}

	protected void callOnPrevious()
	{
		if (onPrevious != null)
		{
			if (verbose) Debug.Log("Input: onPrevious");
			onPrevious.Invoke();
		}
	}

	protected void callOnNext()
	{
		if (onNext != null)
		{
			if (verbose) Debug.Log("Input: onNext");
			onNext.Invoke();
		}
	}
}
