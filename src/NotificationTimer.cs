/*
 * Displays notification messages a set number of seconds after a chosen general event. It
 * subscribes only once the level is ready and the translator exists. It shows the messages and
 * then removes itself, and OnDestroy unsubscribes the handler.
 */
using UnityEngine;
using System.Collections;

public class NotificationTimer : MonoBehaviour
{
    Notifications _notifications;
    Notifications notifications {
        get {
            if (_notifications == null)
                _notifications = Hierarchy.GetComponentWithTag<Notifications>();
            return _notifications;
        }
    }

    public EventHandler.EventType startAfterEvent;
    public bool useTypeWriter = false;
    public bool useUserLayout = false;
    public float triggerTime = 0;
    public string[] messages;
    public float activeTime = 2;

    IEnumerator Start()
    {
        yield return LevelInitialization.WaitUntilReady();
        yield return Localization.WaitForTranslator();
        EventHandler.onGeneralEvent += OnEvent;
    }


    public void OnEvent(EventHandler.EventType type, float timestamp)
    {
        if (type == startAfterEvent)
        {
            StartCoroutine(WaitAndDoMessage());
        }
    }

    IEnumerator WaitAndDoMessage()
    {
        // triggerTime counts from the event, not from the start of the level.
        yield return new WaitForSeconds(triggerTime);
        yield return notifications.DisplayMessage(useTypeWriter, useUserLayout, activeTime, messages);
        // Destroying the component runs OnDestroy, which removes the event handler.
        Destroy(this);
    }

    void OnDestroy()
    {
        EventHandler.onGeneralEvent -= OnEvent;
    }
}
