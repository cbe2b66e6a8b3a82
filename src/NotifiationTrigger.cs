/*
 * Shows a set of notification messages when something with a PlayerControl enters this trigger,
 * optionally only for the player-controlled one. After the messages finish, it either removes
 * itself or blocks new entries for triggerDelay seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class NotifiationTrigger : MonoBehaviour
{
    ManagedClip popupClip;

    Notifications _notifications;
    Notifications notifications
    {
        get {
            if (_notifications == null)
                _notifications = Hierarchy.GetComponentWithTag<Notifications>();
            return _notifications;
        }
    }

    public bool oneTime = true;
    public bool playerOnly = true;

    public bool useTypeWriter = false;
    public string[] messages;

    public float triggerDelay = 5;
    public float activeTime = 2;
    bool active = false;
    Timer triggerTimer;

    void Awake()
    {
        collider.isTrigger = true;    
    }

    void OnTriggerEnter(Collider target)
    {
        // Entries are ignored while messages are showing or while the cooldown timer still runs.
        if (triggerTimer || active || target == null) return;
        var controls = target.GetComponent<PlayerControl>();
        if (controls == null) return;
        if (playerOnly && controls.playerControlMode == PlayerControlMode.ai) return;

        active = true;
        StartCoroutine(DoMessage());
    }


    IEnumerator DoMessage()
    {
        yield return notifications.DisplayMessage(useTypeWriter, false, activeTime, messages);
        active = false;
        // Only this component is removed; the GameObject and its collider remain.
        if (oneTime) Destroy(this);
        else triggerTimer = new Timer(triggerDelay);
    }
}
