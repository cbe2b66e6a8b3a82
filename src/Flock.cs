/*
 * Keeps members of one flock apart. FlockManager calls DoUpdate each frame, which compares every
 * pair of active members once, and Compare pushes each member away from the other when it is
 * inside that other's influence range. AddMember also registers the flock with the tagged
 * FlockManager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Flock {
	public List<FlockMember> members = new List<FlockMember>();
    private const float conflictAngle = -0.8f;
    public Flock() { 

    }

    public void AddMember(FlockMember f) {
        FlockManager manager = Hierarchy.GetComponentWithTag<FlockManager>("FlockManager");
        manager.AddFlock(this);
        members.Add(f);
    }

    private void Compare(FlockMember a, FlockMember b) {
        Vector3 diff = (b.position - a.position);
        float magnitude = diff.magnitude;
        // Two members at the same spot would divide by zero, so a fixed direction is used instead.
        Vector3 normDir = magnitude == 0 ? Vector3.forward : diff / magnitude;

        bool inA = magnitude < a.influenceRange;
        bool inB = magnitude < b.influenceRange;

        if (inA) {
            // Push strength falls off quadratically: at distance 1 with range 4 it is (1 - 0.25)^2
            // = 0.5625, and it drops to 0 at the edge of the range.
            float powA = Mathf.Pow(1 - magnitude / a.influenceRange, 2) ;
            b.ApplyRepulseForce(normDir * powA);
        }
        if (inB) {
            float powB = Mathf.Pow(1 - magnitude / b.influenceRange, 2);
            a.ApplyRepulseForce(-normDir * powB);
        }
    }

    public void DoUpdate() {
        for (int i = 0; i < members.Count; i++) {
            if (members[i].removeFromFlock) {
                members.Remove(members[i]);
                continue;
            }
            if (!members[i].isActive) continue;

            // Starting j at i + 1 visits each pair once; Compare applies the force in both
            // directions.
            for (int j = i + 1; j < members.Count; j++) {
                if (!members[j].isActive) continue;
                Compare(members[i], members[j]);
            }
        }
    }

}
