/*
 * At Awake, when flockChildren is set, gathers each active direct child that has a FlockMember on
 * itself or below it, then has the tagged FlockManager build a Flock from them. hasFlock tells
 * whether that flock exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlockCreator : MonoBehaviour {

	public List<GameObject> flockMembers;

    public Flock flock;

    public bool flockChildren = true;

    public bool hasFlock {
        get {
            if (flock == null) return false;
            return true;
        }
    }
	// Use this for initialization
	void Awake () {
        if (flockChildren) {
            flockMembers = new List<GameObject>();
            foreach (Transform child in transform) {
                // Only direct children of this transform are looped over; inactive ones are
                // skipped.
                if (child.gameObject.active) {
                    GameObject goObj = child.gameObject;

                    // check if its a flockmember
                    FlockMember member = null;
                    // GetComponentsInChildren includes the child's own components, so a
                    // FlockMember on the child or on any descendant qualifies.
                    MonoBehaviour[] behaviours = goObj.GetComponentsInChildren<MonoBehaviour>();
                    foreach (MonoBehaviour a in behaviours) {
                        if (a is FlockMember) {
                            member = (FlockMember)a;
                            break;
                        }
                    }

                    if (member != null) {
                        flockMembers.Add(child.gameObject);
                    }
                }
            }
        }
        // When flockChildren is false, the inspector-assigned list is used as it is.
        if (flockMembers.Count > 0) {
            FlockManager flock_manager = GameObject.FindWithTag("FlockManager").GetComponent<FlockManager>();
            flock = flock_manager.AddFlock(flockMembers);
        }
	}

}
