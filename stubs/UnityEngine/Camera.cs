// Stand-in for the Unity engine's Camera: a perspective projection from its transform over the
// whole screen; no rendering.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Vertical, in degrees, as the engine's default.
		internal float fieldOfView = 60f;
		internal const float nearClipPlane = 0.3f;

		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main {
			get {
				foreach (Object o in Engine.findObjects(typeof(Camera))) {
					Camera c = (Camera)o;
					if (c.enabled) return c;
				}
				return null;
			}
		}

		float tanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		static float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>x and y in 0..1 from the bottom left, z the distance along the camera's forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = local.z;
			if (z == 0) z = 1e-6f;
			float t = tanHalf;
			return new Vector3(
				0.5f + 0.5f * local.x / (z * t * aspect),
				0.5f + 0.5f * local.y / (z * t),
				local.z);
		}

		/// <summary>Pixels from the bottom left, z the distance along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		/// <summary>A ray from the near plane through the given screen pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			float t = tanHalf;
			Vector3 local = new Vector3(
				(position.x / Screen.width * 2 - 1) * t * aspect,
				(position.y / Screen.height * 2 - 1) * t,
				1);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}
}
