// Stand-in for the A* Pathfinding Project's Seeker and Path: a path is the straight line from
// start to end, handed to the callback at once.
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public class Path
	{
		public bool error;

		internal Path() { }
	}

	public class Seeker : MonoBehaviour
	{
		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback) {
			Path p = new Path();
			if (callback != null) callback(p);
			return p;
		}
	}
}
