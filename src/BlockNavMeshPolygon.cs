/*
 * Sets block-layer bits on the navigation-mesh polygon under this object in Start, and can clear
 * them again. Every navigator is told about the change one second after the last edit. The polygon
 * is looked up once, at first use, from the object's position at that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockNavMeshPolygon : MonoBehaviour {
	
	public int[] blockLayers = new int[]{ 1, 2 };
	
	private NavigationPolygon _poly;
	private NavigationPolygon poly{
		get{
			if(_poly == null){
				_poly = NavigationMesh.FindPolygonForPoint(transform.position);
			}
			return _poly;
		}
	}
	
	private void Start(){
		Block();
	}
	
	public void Unblock(){
		poly.blockLayers = 0;
		NotifyNavigators();
	}
	
	public void Block(){
		if(blockLayers.Length <= 0){
			return;
		}
		
		// The layers are OR-ed into one mask, so { 1, 2 } gives 3. An empty array leaves both the
		// polygon and the navigators untouched.
		int result = blockLayers[0];
		for(int i=1; i<blockLayers.Length; i++){
			result |= blockLayers[i];
		}
		
		poly.blockLayers = result;
		NotifyNavigators();
	}
	
	private void NotifyNavigators(){
		// Stopping by name before starting restarts the one-second wait, so several edits within a
		// second send a single notification.
		StopCoroutine("DoNotify");
		StartCoroutine("DoNotify");
	}
	
	private IEnumerator DoNotify(){
		yield return new WaitForSeconds(1f);
		List<GameObject> allNavigators = NavigationMesh.GetAllNavigators();
		if(allNavigators.Count > 0){
			foreach(GameObject go in allNavigators){
				if(go != null){
					// DontRequireReceiver lets navigators without an OnNavMeshUpdated handler
					// ignore the message.
					go.BroadcastMessage("OnNavMeshUpdated", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	private void OnDrawGizmos(){
		if(poly == null){
			return;
		}
	
		List<PolygonEdge> edges = new List<PolygonEdge>();
		for(int i = 0; i < poly.privateEdges.Count; i++){
			PolygonEdge edge = poly.GetEdge(i);
			edges.Add(edge);
		}
		
		foreach(PolygonEdge edge in edges){
			if(edge.used){
				Gizmos.DrawLine(edge.from.position, edge.to.position);
			}
		}
	}
}
