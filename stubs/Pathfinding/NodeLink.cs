// Stand-in for the A* Pathfinding Project's NodeLink: a link from this object to `end`, which
// a scan would add, or remove when deleteConnection is set. Here it only holds that data.
using UnityEngine;

namespace Pathfinding
{
	public class NodeLink : MonoBehaviour
	{
		public Transform end;
		public bool deleteConnection;
	}
}
