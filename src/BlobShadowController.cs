/*
 * Keeps a blob shadow under a character. Each LateUpdate it centres itself horizontally between
 * named limbs, can snap to a fixed offset from its grandparent, and can face straight down.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlobShadowController : MonoBehaviour {
	
	private Transform trans;
	
	public bool forceWorldUp = false;
    public bool relativePos = false;
	public Vector3 myRelativePos = new Vector3(0, 6, 0);
	
	public string[] stayBetween = new string[]{"FootL", "FootR"};
	private List<Transform> transforms = new List<Transform>();
	
	private void Awake(){
		trans = transform;
		// Limb names are resolved once, through a LimbLookup found among the parents.
		LimbLookup lookup = Hierarchy.GetComponentInParents<LimbLookup>(trans);
		foreach(string limbName in stayBetween){
			transforms.Add(lookup.GetLimb(limbName));
		}
	}
	
	private void LateUpdate (){
		if(transforms.Count > 0){
			//find middle position between transforms
			Vector3 result = Vector3.zero;
			foreach(Transform t in transforms){
				result += t.position;
			}
			// Only X and Z follow the limbs: feet at x 1 and x 3 put the shadow at x 2 while its
			// height stays the same.
			result /= transforms.Count;
			trans.position = new Vector3(result.x, trans.position.y, result.z);
		}
		
        // This runs after the averaging, so it overrides it, height included.
        if(relativePos){
			trans.position = trans.parent.parent.position + myRelativePos;
		}
		
		if(forceWorldUp){
			trans.forward = -Vector3.up;
		}
	}
}
