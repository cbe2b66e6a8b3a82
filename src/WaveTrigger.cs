using UnityEngine;

/// <summary>
/// A trigger area for a Triggers wave condition: once switched on (at level start), a hero walking
/// into it marks it triggered. The condition clears the mark each time its wave starts.
/// </summary>
[AddComponentMenu("Waves and Spawning/Wave Trigger")]
public class WaveTrigger : MonoBehaviour
{
	public bool triggered = false;
	private bool on = false;

	void Awake()
	{
		Collider c = GetComponent<Collider>();
		if (c != null)
		{
			c.isTrigger = true;
		}
	}

	/// <summary>
	/// Starts watching for heroes, with nothing triggered yet.
	/// </summary>
	public void On()
	{
		on = true;
		triggered = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (on && other.gameObject.tag == "Player")
		{
			triggered = true;
		}
	}
}
