/*
 * Shows a one-time hint after a chosen general event. Start waits for level and localization
 * setup, translates message with the player death penalty from Scoring as replacement text, and
 * subscribes to EventHandler. The first matching event unsubscribes, waits triggerTime seconds,
 * shows the hint through Notifications for activeTime and then removes this component.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Class for displaying notifcations just after
/// respawning.
/// </summary>
#region
public class RespawnNotification : MonoBehaviour {

    public EventHandler.EventType startAfterEvent;
    public bool useTypeWriter;
    public float activeTime = 2;
    public float triggerTime = 0;
    public string message;

    private string translatedMessage;

    private Notifications _notifications;
    private Notifications notifications {
        get {
            if (_notifications == null)
                _notifications = Hierarchy.GetComponentWithTag<Notifications>();
            return _notifications;
        }
    }

    private Translator translator;

    private IEnumerator Start() {
        yield return LevelInitialization.WaitUntilReady();
        yield return Localization.WaitForTranslator();

        translator = Localization.GetTranslator();
        Scoring s = Hierarchy.GetComponentWithTag<Scoring>("Scoring");

        translatedMessage = translator.TranslateReplace(message, new string[] { s.playerDeathPenalty.ToString() });

        EventHandler.onGeneralEvent += OnEvent;
    }

    public void OnEvent(EventHandler.EventType type, float timestamp) {
        if (type == startAfterEvent) {
            // Once started, the hint listens no more, so a second event cannot show it twice.
            EventHandler.onGeneralEvent -= OnEvent;
            StartCoroutine(WaitAndDoMessage());
        }
    }

    private IEnumerator WaitAndDoMessage() {
        yield return new WaitForSeconds(triggerTime);
        yield return notifications.DisplayMessage(
            useTypeWriter,
            false,
            activeTime,
            new string[] { translatedMessage });

        // Destroys only this component, not its game object.
        Destroy(this);
    }

    private void OnDestroy() {
        // This also unsubscribes when the component is destroyed before its event fires; removing
        // a handler that is not attached does nothing.
        EventHandler.onGeneralEvent -= OnEvent;
    }
}
#endregion
