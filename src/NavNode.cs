using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class NavNode : MonoBehaviour
{
	/// <summary>
	/// Finds links associated with this nav node for use in g.SetActive(false) manipulation.
	/// </summary>
	/// <returns>Linked nav nodes. Note: Might be outdated, do not store result!</returns>
	public List<NodeLink> findLinks()
	{
		List<NodeLink> ret = new List<NodeLink>();
		NodeLink[] all = FindObjectsOfType<NodeLink>();
		foreach ( NodeLink nl in all ) {
			// Matches links that start on this node's object or end on it.
			if ( nl.end.gameObject == gameObject || nl.gameObject == gameObject ) {
				ret.Add(nl);
			}
		}
		return ret;
	}
}
