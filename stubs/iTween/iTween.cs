// Stand-in for the iTween animation plugin: each call adds a tween component that moves or turns
// its object over "time" (scaled time, driven by its Update) and at the end sends "oncomplete"
// to "oncompletetarget" (default: the tweened object), then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only three ease types exist here, while iTween has many more.
	/// </summary>
	public enum EaseType { linear, easeInOutCubic, easeOutExpo }

	enum Kind { MoveTo, MoveBy, RotateTo, RotateBy, LookTo }

	Kind kind;
	Hashtable args;
	float time = 1;
	EaseType easeType = EaseType.easeOutExpo;
	bool begun, stopped;
	float elapsed, eased;
	// Euler angles or positions from and to, or the amount for the "By" kinds.
	Vector3 from, to;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: odd number of arguments");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			object key = args[i] is string ? ((string)args[i]).ToLowerInvariant() : args[i];
			h[key] = args[i + 1];
		}
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, Kind.MoveTo); }

	public static void MoveBy(GameObject target, Hashtable args) { launch(target, args, Kind.MoveBy); }

	public static void RotateTo(GameObject target, Hashtable args) { launch(target, args, Kind.RotateTo); }

	public static void RotateBy(GameObject target, Hashtable args) { launch(target, args, Kind.RotateBy); }

	public static void LookTo(GameObject target, Hashtable args) { launch(target, args, Kind.LookTo); }

	/// <summary>Removes every tween on the object; their oncomplete is not sent.</summary>
	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.stop();
	}

	static bool moves(Kind k) { return k == Kind.MoveTo || k == Kind.MoveBy; }

	static void launch(GameObject target, Hashtable args, Kind kind) {
		// A new tween replaces a running one of the same sort (moving or turning).
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (moves(old.kind) == moves(kind)) old.stop();
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		// Keys other than those read below, such as delay or oncompleteparams, are ignored here,
		// while iTween honours them.
		t.args = args;
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("easetype")) {
			object e = args["easetype"];
			EaseType parsed;
			if (e is EaseType) t.easeType = (EaseType)e;
			else if (Enum.TryParse(Convert.ToString(e), out parsed)) t.easeType = parsed;
			else Debug.LogWarning("iTween: unknown easetype " + e);
		}
	}

	void stop() {
		stopped = true;
		Destroy(this);
	}

	float ease(float t) {
		switch (easeType) {
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
			case EaseType.easeOutExpo:
				return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			default:
				return t;
		}
	}

	Vector3 vectorArg(string key) {
		// A Transform given for the key throws InvalidCastException here, while iTween also
		// accepts a Transform for position or rotation.
		Vector3 v = args.Contains(key) ? (Vector3)args[key] : Vector3.zero;
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	static float deltaAngle(float a, float b) { return Mathf.Repeat(b - a + 180, 360) - 180; }

	// Target euler angles reached by the shortest turn on each axis.
	static Vector3 shortest(Vector3 a, Vector3 b) {
		return new Vector3(a.x + deltaAngle(a.x, b.x), a.y + deltaAngle(a.y, b.y), a.z + deltaAngle(a.z, b.z));
	}

	void begin() {
		switch (kind) {
			case Kind.MoveTo:
				from = transform.position;
				to = vectorArg("position");
				break;
			case Kind.MoveBy:
				to = vectorArg("amount");
				break;
			case Kind.RotateTo:
				from = transform.eulerAngles;
				to = shortest(from, vectorArg("rotation"));
				break;
			case Kind.RotateBy:
				// The amount counts whole turns.
				to = vectorArg("amount") * 360;
				break;
			case Kind.LookTo:
				object look = args["looktarget"];
				Vector3 point = look is Transform ? ((Transform)look).position : (Vector3)look;
				from = transform.eulerAngles;
				Vector3 dir = point - transform.position;
				Vector3 goal = dir.sqrMagnitude > 0 ? Quaternion.LookRotation(dir, Vector3.up).eulerAngles : from;
				// Only axis "y" is honoured here, while iTween also takes "x" and "z", which this
				// stub ignores.
				if (args.Contains("axis") && Convert.ToString(args["axis"]) == "y") goal = new Vector3(from.x, goal.y, from.z);
				to = shortest(from, goal);
				break;
		}
	}

	void Update() {
		if (stopped) return;
		if (!begun) {
			begun = true;
			begin();
		}
		elapsed += Time.deltaTime;
		float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		float e = t >= 1 ? 1 : ease(t);
		switch (kind) {
			case Kind.MoveTo:
				transform.position = from + (to - from) * e;
				break;
			case Kind.MoveBy:
				transform.position = transform.position + transform.rotation * (to * (e - eased));
				break;
			case Kind.RotateTo:
			case Kind.LookTo:
				transform.eulerAngles = from + (to - from) * e;
				break;
			case Kind.RotateBy:
				transform.Rotate(to * (e - eased));
				break;
		}
		eased = e;
		if (t >= 1) finish();
	}

	void finish() {
		stop();
		if (!args.Contains("oncomplete")) return;
		GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (receiver) receiver.SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
	}
}
