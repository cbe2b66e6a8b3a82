/*
 * Holds every flock and runs each one's separation pass in Update. The list overload builds a new
 * flock; the Flock overload adds one only when absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlockManager : MonoBehaviour {
    private List<Flock> flocks  = new List<Flock>();

	public FlockManager () {
	}

    public Flock AddFlock(List<GameObject> obs) {
        Flock newFlock = new Flock();
        flocks.Add(newFlock);
        foreach (GameObject o in obs) {
            FlockMember f = (FlockMember)o.GetComponentInChildren(typeof(FlockMember));
            // AddMember registers newFlock with this manager again; the Contains check keeps it
            // from being listed twice.
            newFlock.AddMember(f);
        }
        return newFlock;
    }

    public void AddFlock(Flock f) {
        if (!flocks.Contains(f)) {
            flocks.Add(f);
        }
    }

    void Update() {
        foreach (Flock f in flocks) {
            f.DoUpdate();
        }
    }
}
