using UnityEngine;

/// <summary>
/// Something a trigger or a wave event can switch: TriggerEventOnTrigger and WaveEvent call
/// Activate or Deactivate as their TriggerAction says. The base does nothing.
/// </summary>
public class TriggeredEvent : MonoBehaviour {

	public virtual void Activate() {
	}

	public virtual void Deactivate() {
	}
}
