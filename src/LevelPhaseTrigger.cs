/*
 * Turns a trigger collider into a switch for level phases. The first player-controlled character
 * to enter sets every phase in unlocks running and stops every phase in deactivates. The switch
 * rearms when a PLAYER_DEATH event arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPhaseTrigger : MonoBehaviour
{
    bool active = false;
    public List<LevelPhase> unlocks;
    public List<LevelPhase> deactivates;
    public bool oneTime = true;
    public bool playerOnly = true;
    public float triggerDelay = 5f;

    void Awake()
    {
        EventHandler.onGeneralEvent += OnGeneralEvent;
        // Forced here so entry events arrive even if the collider was set up as solid.
        collider.isTrigger = true;
    }

    void OnTriggerEnter(Collider target)
    {
        if (active || target == null)
            return;
        PlayerControl control = target.GetComponent<PlayerControl>();

        if (control == null)
            return;
        // With playerOnly set, AI-driven characters are ignored and only player mode passes.
        if (playerOnly && control.playerControlMode == PlayerControlMode.ai)
            return;
        active = true;
        SetLevelPhase();
    }

    public void OnGeneralEvent(EventHandler.EventType type, float timestamp)
    {
        if (type == EventHandler.EventType.PLAYER_DEATH)
            active = false;
    }

    void SetLevelPhase()
    {
        foreach (LevelPhase lp in unlocks)
            lp.running = true;
        foreach (LevelPhase lp in deactivates)
            lp.running = false;
    }
}
