/*
 * Creates navigator waypoints snapped down onto the Surface layer. Create by position parents them
 * under one shared Waypoints root and registers them as static nodes. Create by transform instead
 * registers a navigator and keeps its parent matching the given transform's parent. Relocate moves
 * a static waypoint and reports whether the new spot is usable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleWaypoint : MonoBehaviour
{
	public static Transform waypointRoot
	{
		get
		{
			//THANKS UNITY!
			if (_root) { }
			else _root = null;

			// A destroyed Unity object is falsy while the field still references it; clearing the
			// field lets this check build a fresh root.
			if (_root == null)
			{
				var go = new GameObject("Waypoints");
				_root = go.transform;
			}
			return _root;
		}
	}
	private static Transform _root = null;

	void Start()
	{

	}

	public static Navigator Create(Vector3 position)
	{
		return Create(position, "Simple Waypoint");
	}

	public static Navigator Create(Transform t, string name)
	{
		GameObject newwaypoint = new GameObject(name);
		Vector3 pt = t.position;
		RaycastHit hi;
		// Casts down from 100 units above, up to 1000 units, against Surface only; on a hit y
		// snaps to ground height (source y 5, ground 2 gives 2), otherwise the source y is kept.
		if (Physics.Raycast(t.position + Vector3.up * 100, -Vector3.up, out hi, 1000, Physical.GetLayer("Surface")))
		{
			pt.y = hi.point.y;
		}
		newwaypoint.transform.position = pt;
		// The coroutine runs each frame until either transform is destroyed and copies only the
		// parent, not the position.
		Coroutines.Run(MonitorWaypoint(newwaypoint.transform, t));
		NavigatorBase nav = newwaypoint.AddComponent<NavigatorBase>();
		NavigationMesh.RegisterNavigator(nav);
		return nav;
	}
	static IEnumerator MonitorWaypoint(Transform src, Transform tgt)
	{
		while (src && tgt) {
			if (src.parent != tgt.parent)
				src.parent = tgt.parent;
			yield return null;
		}
	}
	public static Navigator Create(Vector3 position, string name)
	{
		GameObject newwaypoint = new GameObject(name);

		newwaypoint.transform.parent = waypointRoot;
		RaycastHit hi;
		if (Physics.Raycast(position + Vector3.up * 100, -Vector3.up, out hi, 1000, Physical.GetLayer("Surface")))
		{
			position.y = hi.point.y;
		}
		newwaypoint.transform.position = position;
		NavigatorBase nav = newwaypoint.AddComponent<NavigatorBase>();
		NavigationMesh.RegisterStatic(nav);
		return nav;
	}

	public static bool Relocate(Navigator n, Vector3 position)
	{
		if (n.ownerMesh != null)
			n.ownerMesh.UnregisterStatic(n);

		n.connectedTransform.position = position;
		NavigationMesh.RegisterStatic(n);
		// Here y is not snapped. True only when the waypoint landed in a polygon and the downward
		// ray finds no Obstacle-layer collider.
		return(n.currentPolygon != null && !Physics.Raycast(position + Vector3.up * 100,
														   -Vector3.up, 1000,
														   Physical.GetLayer("Obstacle")));
	}
}
