/*
 * Watches a trigger collider for characters and, on each frame the parent Ladder is free, hands it
 * the character that has been inside longest.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for starting the ladder when a player comes close to it.
/// </summary>
#region

[RequireComponent(typeof(Collider))]
public class LadderTrigger : MonoBehaviour {

    private Ladder _ladder;
    /// <summary>
    /// Searches up the parents once and throws if no Ladder is found, so a misplaced trigger fails
    /// on first use.
    /// </summary>
    private Ladder ladder {
        get {
            if (_ladder == null) {
                _ladder = transform.GetComponentInParents<Ladder>();
                if (_ladder == null)
                    throw new System.NullReferenceException("Could not find the 'Ladder' component in the ladder object tree");
            }
            return _ladder;
        }
    }

    private List<PlayerControl> contains = new List<PlayerControl>();

    private void Awake() {
        // Forces the collider into trigger mode so that enter and exit events fire.
        collider.isTrigger = true;
    }

    private void OnTriggerEnter(Collider other) {
        PlayerControl pc = other.transform.GetComponentInParents<PlayerControl>();
        if (pc == null) return;
        if (!contains.Contains(pc))
            contains.Add(pc);
    }

    private void OnTriggerExit(Collider other) {
        PlayerControl pc = other.transform.GetComponentInParents<PlayerControl>();
        if (pc == null) return;
        if (contains.Contains(pc))
            contains.Remove(pc);
    }

    private void Update() {
        if (contains.Count <= 0 || ladder.busy) return;

        ladder.Triggered(contains[0]);
    }

    
}
#endregion
