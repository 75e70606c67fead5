using UnityEngine;

public static class Utils {
	public delegate void Callback();

	public static Vector2 copy(this Vector2 v) {
		return new Vector2(v.x, v.y);
	}

	public static Vector3 copy(this Vector3 v) {
		return new Vector3(v.x, v.y, v.z);
	}

	public static Quaternion copy(this Quaternion q) {
		return new Quaternion(q.x, q.y, q.z, q.w);
	}

	/// <summary>
	/// Plays the clip on a temporary object at the given transform, removed when the clip ends.
	/// attach: the sound object becomes a child of "at" and follows it (and ends with it); false
	/// leaves it where it started, so it outlives the transform (a hit on a target that may die).
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, Transform at, bool attach = true) {
		GameObject go = new GameObject("Sound " + clip.name);
		go.transform.position = at.position;
		if (attach) {
			go.transform.SetParent(at, true);
		}
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		Object.Destroy(go, clip.length);
		return source;
	}

	/// <summary>
	/// Enables the camera on target; exclusive disables every other camera, so it becomes the main one.
	/// </summary>
	public static void switchCam(GameObject target, bool exclusive) {
		Camera cam = target.GetComponent<Camera>();
		if (exclusive) {
			foreach (Camera other in Object.FindObjectsOfType<Camera>()) {
				if (other != cam) {
					other.enabled = false;
				}
			}
		}
		cam.enabled = true;
	}

	public static bool hasParameter(Animator animator, string name) {
		if (animator == null) return false;
		foreach (AnimatorControllerParameter p in animator.parameters) {
			if (p.name == name) return true;
		}
		return false;
	}
}
