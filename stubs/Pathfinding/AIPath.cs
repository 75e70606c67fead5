// Stand-in for the A* Pathfinding Project's AIPath: walks its object straight toward the target
// at its speed and reports the arrival. No graph search.
using UnityEngine;

namespace Pathfinding
{
	[RequireComponent(typeof(Seeker))]
	public class AIPath : MonoBehaviour
	{
		// Closer than this on the ground plane counts as arrived; the last step lands on the target.
		const float endReachedDistance = 0.01f;

		public float speed = 3;
		public bool canMove = true;
		public Transform target;
		protected CharacterController controller;

		// Set on arrival; a new path or a target out of reach again starts the next trip.
		bool arrived;

		protected virtual void Start() {
			controller = GetComponent<CharacterController>();
		}

		// Nothing to set up or tear down: the walk needs no repeating path search.
		protected virtual void OnEnable() { }

		public virtual void OnDisable() { }

		/// <summary>Moves on the ground plane (the walker keeps its height) and turns to face the way it walks.</summary>
		public virtual void Update() {
			if (!canMove || target == null) return;
			Vector3 pos = transform.position;
			Vector3 to = target.position - pos;
			to.y = 0;
			float dist = to.magnitude;
			if (dist > endReachedDistance) {
				arrived = false;
				Vector3 dir = to / dist;
				transform.position = pos + dir * Mathf.Min(speed * Time.deltaTime, dist);
				transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
				to = target.position - transform.position;
				to.y = 0;
				dist = to.magnitude;
			}
			if (dist <= endReachedDistance && !arrived) {
				arrived = true;
				OnTargetReached();
			}
		}

		public virtual void SearchPath() {
			if (target == null) {
				Debug.LogWarning("AIPath " + name + ": SearchPath without a target.");
				return;
			}
			Seeker seeker = GetComponent<Seeker>();
			if (seeker == null) return;
			seeker.StartPath(transform.position, target.position, OnPathComplete);
		}

		public virtual void OnPathComplete(Path _p) {
			if (_p.error) return;
			arrived = false;
		}

		public virtual void OnTargetReached() { }
	}
}
