using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Change the respawn points
/// </summary>
public class RespawnPointTrigger : TriggeredEvent {
    /// <summary>
    /// Each player gets one of these transforms at random and it is removed from the pool, so two
    /// players never share a spawn point while the list holds at least as many entries as there are
    /// players.
    /// </summary>
    public List<Transform> playerPos;

    public override void Activate()
    {
        // Get the posiitons of the list
        var positions = new List<Vector3>(playerPos.Count); // Pre-allocat
        foreach (var t in playerPos)
        {
            positions.Add(t.position);
        }

        // Change the position of each player
        var players = Hierarchy.GetComponentsWithTag<PlayerControl>("Player");
        foreach (var p in players)
        {
            // Positions and rotations are drawn from separate pools, so a player's new rotation
            // need not come from the same transform as its new position.
            p.startPos = Arrays.PickRandomAndRemove(positions);
            
        }

        // Get the rotation of the list
        var rotations = new List<Quaternion>(playerPos.Count); // Pre-allocat
        foreach (var t in playerPos)
        {
            rotations.Add(t.rotation);
        }

        // Change the rotation of each player
        var rotPlayers = Hierarchy.GetComponentsWithTag<PlayerControl>("Player");
        foreach (var p in rotPlayers)
        {
            p.startRot = Arrays.PickRandomAndRemove(rotations);
            
        }

    }

    public override void Deactivate()
    {
    }
}
