// Stand-in for the A* Pathfinding Project's AstarPath: the scene's path service. There is no
// graph, so a scan only takes stock of the node links.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	int scans;

	void Awake() {
		active = this;
	}

	void OnDestroy() {
		if (ReferenceEquals(active, this)) active = null;
	}

	public void Scan() {
		scans++;
		int links = 0, deleted = 0;
		foreach (Pathfinding.NodeLink nl in FindObjectsOfType<Pathfinding.NodeLink>()) {
			links++;
			if (nl.deleteConnection) deleted++;
		}
		Debug.Log("AstarPath: scan " + scans + ", " + links + " node links, " + deleted + " deleted");
	}
}
