using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// HOLMES VISION CODE KINDA LIVES HERE - with HolmesVisionEnemy

public class PlayerMeleeTargeting : MonoBehaviour {

	Transform _playerTrans;
	Transform playerTrans {
		get {
			if( _playerTrans == null ) _playerTrans = Hierarchy.GetComponentInParents<Player>( transform ).transform;
			return _playerTrans;
		}
	}
	AITargetPicker picker;

	Transform chosenTarget;
	public float targetRange = 5f;
	List<Transform> enemiesInRange = new List<Transform>();

	void GetEnemiesInRange()
	{
		// The list is rebuilt on every call, with dead or destroyed hostiles left out.
		enemiesInRange.Clear();

		var list = picker.allHostiles;
		foreach( var enemy in list )
		{
			if( enemy == null ) continue;
			if( enemy.state == AIState.dead ) continue;

			var sqrDist = Vector3.SqrMagnitude( playerTrans.position - enemy.transform.position );
			// Squared distances are compared to avoid a square root; with targetRange 5, anything
			// under 25 counts as in range.
			if( sqrDist < targetRange * targetRange )
				enemiesInRange.Add( enemy.transform );
		}
	}

	public Transform bestTarget {
		get {
			// this could be a lot more sophisticated (eliminate targets behind things, etc.)
			var playerForward = Math.FlattenY( playerTrans.forward ).normalized;

			Transform target = null;
			// Starting at -1 lets even an enemy straight behind win when it is the only one, so a
			// target is returned whenever a non-null enemy is in range.
			float maxDot = -1f;

			foreach( var trans in enemiesInRange )
			{
				if( trans == null ) continue;

				var toTrans = Math.FlattenY( trans.position - playerTrans.position ).normalized;
				// Both vectors are flattened and normalized, so the dot is the cosine of the
				// horizontal angle, and the most frontal enemy wins whatever its distance.
				var dot = Vector3.Dot( playerForward, toTrans );
				if( dot > maxDot )
				{
					maxDot = dot;
					target = trans;
				}
			}

			return target;
		}
	}

	// HOLMES VISION CODE KINDA LIVES HERE
	public Transform holmesTarget {
		get {
			// this could be a lot more sophisticated (eliminate targets behind things, etc.)
			var playerForward = Math.FlattenY( playerTrans.forward ).normalized;
			
			Transform target = null;
			float maxDot = -1f;
			
			foreach( var trans in enemiesInRange )
			{
				var enemy = trans == null ? null : trans.GetComponent<HolmesVisionEnemy>();
				// Only enemies with a HolmesVisionEnemy component whose useHolmesVision is set can
				// be chosen.
				if( enemy == null || enemy.useHolmesVision == false ) continue;

				var toTrans = Math.FlattenY( trans.position - playerTrans.position ).normalized;
				var dot = Vector3.Dot( playerForward, toTrans );
				if( dot > maxDot )
				{
					maxDot = dot;
					target = trans;
				}
			}
			
			return target;
		}
	}

	void Awake() {
		// Disabling the component does not stop coroutines, so targeting runs only between
		// StartTargeting and StopTargeting.
		enabled = false; // turns on when you go into zoom mode
		picker = Hierarchy.GetComponentWithTag<AITargetPicker>( "EnemyTargetPicker" );
	}
	
	public void StartTargeting()
	{
		StartCoroutine( "GetTarget" );
	}

	public void StopTargeting()
	{
		StopCoroutine( "GetTarget" );
	}

	IEnumerator GetTarget()
	{
		while( true )
		{	
			GetEnemiesInRange();

			// find the enemy closest to being in front of the player and keep choosing it
			if( enemiesInRange.Count > 0 )
			{
				Transform newTarget = bestTarget;
				
				// wait 0.2 seconds to make sure we're not bouncing around target choices
				if( chosenTarget != null && newTarget != chosenTarget )
				{
					// A switch of target is accepted only if the same new best is still best 0.2
					// seconds later, which stops flicker between enemies at similar angles.
					yield return new WaitForSeconds( 0.2f );
					
					Transform updatedTarget = bestTarget;
					if( updatedTarget == newTarget )
					{
						// bestTarget is read again here, so the stored target is the best at this
						// moment rather than the candidate just confirmed.
						chosenTarget = bestTarget;
					}
				} 
				else
				{
					chosenTarget = bestTarget; // defaults to this first time
				}
			}

			yield return null;
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		GizmosUtils.DrawRingXZ( playerTrans.position, 2f, targetRange );

		Gizmos.color = Color.green;
		Gizmos.DrawLine( playerTrans.position, playerTrans.position + playerTrans.forward.normalized * targetRange );

		if( enemiesInRange.Count > 0 )
		{
			Gizmos.color = Color.green;
			foreach( Transform t in enemiesInRange )
			{
				if( t == null ) continue;
				GizmosUtils.DrawRingXZ( t.position, 0.7f, 0.9f );
			}
		}

		if( chosenTarget != null )
		{
			Gizmos.color = Color.red;
			GizmosUtils.DrawRingXZ( chosenTarget.position, 0.7f, 0.9f );
		}
	}

}
