using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

[RequireComponent(typeof(Seeker))]
public class PathWalker : AIPath
{
	public Animator anim;
	[Tooltip("Name of the state in animation")]
	public string walkState="walk";
	[Tooltip("Name of the state in animation")]
	public string idleState="idle";

	public string TEMPTARGETSNAME { get {return "PathWalker_GOTO_"+this.gameObject.name;}}
	public string state {
		set {
			setState (value);
		}
	}

	/// <summary>
	/// Returns false rather than throwing when the animator is missing or cannot be queried.
	/// </summary>
	public bool isState(string stateName)
	{
		try
		{
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
			return state.IsName (stateName);
		}
		catch
		{
			return false;
		}
	}

	public void setState(string stateName)
	{
		if (anim == null) {
			anim = GetComponentInChildren<Animator> ();
		}
		if (anim == null) {
			Debug.Log ("PathWalker.setState: Anim missing and could not be found automatically.");
			return;
		}
		Debug.Log(gameObject.name + "->setState:" + stateName);
		// Calling setState turns off the animator's automatic fall back to idle, so a state set
		// here stays until changed again.
		autoReturnToIdle = false; // with this, we prevent auto return to Idle
		anim.CrossFade (stateName, 0.0f);
		anim.Play (stateName);
	}

	/// <summary>
	/// If there is a parameter "returnToIdle" in animations this specifies if it is set to true currently. false otherwise (if parameter not set)
	/// Set this to false to prevent the animation from going from to idle after completion automatically.
	/// </summary>
	/// <value><c>true</c> if automatic idle on completion; otherwise, <c>false</c>.</value>
	public bool autoReturnToIdle
	{
		get {
			if (Utils.hasParameter(anim, "returnToIdle"))
				return anim.GetBool ("returnToIdle");
			return false;
		}
		set {
			if (Utils.hasParameter(anim, "returnToIdle"))
				anim.SetBool ("returnToIdle", value);
		}
	}

	protected override void Start ()
	{
		base.Start ();
		setState (idleState);
		// A speed of exactly 150 is replaced by 2; any other inspector value is left as it is.
		if (this.speed == 150)
			this.speed = 2;
	}

	public bool isWalking
	{ get {
			return isState (this.walkState);
		}
	}
	
	public bool isIdle
	{ get {
			return isState (this.idleState);
		}
	}

	private Vector3 oldPos = Vector3.zero;
	private int standingSince = 1;
	private int walkingSince = 0;
    /// <summary>
    /// Movement is judged from position change, not from the path state: each frame nudges
    /// standingSince or walkingSince by one, clamped to 0..100.
    /// </summary>
    public override void Update()
    {
        if (this.controller == null || this.controller.enabled)
		{
			base.Update();
		}
		Vector3 curPos = transform.position;
		if (Vector3.Distance(curPos, oldPos) <= 0.01f)
		{
			standingSince = Mathf.Min (standingSince+1, 100);
			walkingSince = Mathf.Max (walkingSince-1, 0);
		}
		else
		{
			standingSince = Mathf.Max (standingSince-1, 0);
			walkingSince = Mathf.Min (walkingSince+1, 100);
		}
		oldPos = curPos;
		// Switching needs more than 5 frames of the opposite movement, so a single still or
		// jittery frame does not flip the animation.
		if (isWalking && standingSince > 5)
		{
			setState (idleState);
			walkingSince = 0;
		}
		if (isIdle && walkingSince > 5)
		{
			setState (walkState);
			standingSince = 0;
		}
    }
    
    public void goToMousePosition(Utils.Callback customCallBack=null)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
			goToPosition (hit.point, customCallBack);
        }
    }

	public Utils.Callback travelCompleteCustomCallBack;

	public override void OnTargetReached ()
	{
		base.OnTargetReached ();
		// Only the helper object made by goToPosition, recognised by TEMPTARGETSNAME, is
		// destroyed; a target supplied from elsewhere survives.
		if (target != null) {
			// destroy target?
			if (target.gameObject.name.Equals (TEMPTARGETSNAME)) {
				GameObject.Destroy (target.gameObject);
			}
		}
		target = null;
		setState (idleState);
		walkingSince = 0;
		// Set far past the 100 clamp so the walker counts as standing and the idle check keeps
		// holding until real movement wears it down.
		standingSince = 99999;
		// The callback is cleared before it runs, so it fires at most once per goToPosition and may
		// start the next trip with a callback of its own.
		Utils.Callback callBack = travelCompleteCustomCallBack;
		travelCompleteCustomCallBack = null;
		if (callBack != null) {
			callBack ();
		}
	}

	public override void OnPathComplete (Path _p)
	{
		base.OnPathComplete (_p);
	}

    public virtual void goToPosition(Vector3 position,Utils.Callback customCallBack=null)
    {
		canMove = true;
		// An existing target is reused and only moved, so repeated calls create at most one helper
		// object.
		if (target == null) {
			GameObject go = new GameObject ();
			go.name = TEMPTARGETSNAME;
			go.transform.position = this.gameObject.transform.position;
			target = go.transform;
		}
		target.position = position;
		travelCompleteCustomCallBack = customCallBack;
		Debug.Log ("PathWalker got to position " + position);
		setState (walkState);
		// Same trick the other way: the walk state is held even while the path is still being
		// searched and the body has not moved yet.
		walkingSince = 99999;
		standingSince = 0;
		SearchPath ();
    }

    public virtual void lookAt(Transform targetPoint,float duration=1f)
    {
		// Stops path movement while the y-axis turn plays; the next goToPosition sets canMove
		// again.
		canMove = false;
		iTween.LookTo (this.gameObject, iTween.Hash ("looktarget", targetPoint, "time", duration, "axis", "y"));
    }

    
}
