/// <summary>
/// What a trigger does to its TriggeredEvents.
/// </summary>
public enum TriggerAction
{
	activate,
	deactivate
}
