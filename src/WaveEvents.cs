/*
 * Subscribes to the WaveManager found by tag and forwards each wave start and completion to every
 * WaveEvent found among its children.
 */
using UnityEngine;

public class WaveEvents : MonoBehaviour {

	private WaveEvent[] events;
	private WaveManager waves;

	void Awake() {
		// Children added after Awake are not included.
		events = GetComponentsInChildren<WaveEvent>();
		waves = GameObject.FindWithTag("WaveManager").GetComponent<WaveManager>();
		waves.SubscribeToWaveUpdates( this.gameObject );

	}

	void OnWaveStarted( WaveManager.WaveInformation wave) {
		foreach( WaveEvent e in events ) {
			e.OnWaveStarted( wave );
		}
	}

	void OnWaveCompleted( WaveManager.WaveInformation wave) {
		foreach( WaveEvent e in events ) {
			e.OnWaveCompleted( wave );
		}
	}
}
