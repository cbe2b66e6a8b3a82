/*
 * Activates or deactivates its TriggeredEvents, after delay seconds, once every listed wave has
 * started or ended, as chosen by startMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveEvent : MonoBehaviour {
	
	public enum StartEvent {waveEnds, waveStarts};

	public int[] wavesToMonitor;
	public StartEvent startMode = StartEvent.waveStarts;
	public TriggerAction action;
	public float delay;
	private bool triggered;
	public TriggeredEvent[] triggeredEvents;
	private List<int> _wavesToMonitor = new List<int>();

	public void OnWaveStarted( WaveManager.WaveInformation waveInfo) {
		OnWaveEvent( waveInfo, StartEvent.waveStarts );
	}

	public void OnWaveCompleted( WaveManager.WaveInformation waveInfo ) {
		OnWaveEvent( waveInfo, StartEvent.waveEnds );
	}

	void OnWaveEvent( WaveManager.WaveInformation waveInfo, StartEvent startEvent ) {
		if ( triggered ) {return;}
		// The list is filled from wavesToMonitor on first use; if the array is empty, the list
		// stays empty and nothing ever fires.
		if ( _wavesToMonitor.Count == 0 ) {
			foreach( int i in wavesToMonitor ) {
				_wavesToMonitor.Add(i);
			}
		}
		if( startMode == startEvent && _wavesToMonitor.Contains( waveInfo.number ) ) {
			// Each match removes one entry. With waves {2, 3} and waveEnds, the events fire after
			// both waves complete, in either order; a duplicated number needs two matching events.
			_wavesToMonitor.Remove( waveInfo.number );
			if( _wavesToMonitor.Count == 0 ) {
				Activate ();
			}
		}
	}

	void Activate() {
		// Set at once rather than after the delay, so further wave events are ignored while the
		// delay runs.
		triggered = true;
		StartCoroutine( ActivateImpl() );
	}

	protected IEnumerator ActivateImpl() {
		yield return new WaitForSeconds( delay );

		if ( action == TriggerAction.activate ) {
			foreach( TriggeredEvent tr in triggeredEvents ) {
				tr.Activate();
			}
		} else if ( action == TriggerAction.deactivate ) {
			foreach( TriggeredEvent tr in triggeredEvents ) {
				tr.Deactivate();
			}
		}
	}
}
