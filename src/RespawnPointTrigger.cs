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
        // Get the transforms of the list
        var positions = new List<Transform>(playerPos);

        // Change the position and rotation of each player, both from the same transform
        var players = Hierarchy.GetComponentsWithTag<PlayerControl>("Player");
        foreach (var p in players)
        {
            Transform t = Arrays.PickRandomAndRemove(positions);
            p.startPos = t.position;
            p.startRot = t.rotation;
        }

    }

    public override void Deactivate()
    {
    }
}
