/*
 * Idle behavior: the AI stands with its eyes active. When patrol is on, it walks back and forth
 * between its starting position and one randomly chosen unreserved PatrolSpot within patrolRange.
 * Awake reserves that spot and wraps the start position in a waypoint object, which OnSafeDestroy
 * removes. Patrol alternates a random wait with a walk; StopPatrol, ResumePatrol and Exit halt or
 * restart it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIIdle : MonoBehaviour, AIStateScript
{
	private AIObject					ai;
	
	public  AIState     				implementsState { get { return AIState.idle; } }
	
	public  bool						patrol				= false;
	public  float						patrolRange			= 20.0f;
	
	private PatrolSpot					patrolSpot;
	private Navigator					ownSpot;
	private int							spotIndex			= 0;
	
	public  float						minimumWaitTime		= 2.0f;
	public  float						maximumWaitTime		= 5.0f;
	/// <summary>
	/// Only the first wait is scaled: with the defaults it lasts 0.4 to 1 second, and later waits 2
	/// to 5.
	/// </summary>
	public  float						initialWaitTimeFactor = 0.2f;
	private float						waitTimeFactor		= 1.0f;
	
	private List<Navigator> 			patrolSpots			= new List<Navigator>();
	
	private Navigator currentNavigator
	{
		get
		{
			return patrolSpots[spotIndex];
		}
	}
	
	private void Awake()
	{
		ai = GetComponent<AIObject>();
		
		waitTimeFactor = initialWaitTimeFactor;
		
		if (patrol)
		{
			List<PatrolSpot> spots = new List<PatrolSpot>();
			
			// find  patrol spot
			List<PatrolSpot> allSpots = Hierarchy.GetComponentsWithTag<PatrolSpot>("PatrolSpot");
			foreach (PatrolSpot s in allSpots)
			{
				if (!s.reserved)
				{
					float distSqr = Vector3.SqrMagnitude(transform.position - s.transform.position);
					// Compares squared distances, so with patrolRange 20 a spot qualifies below
					// 400.
					if (distSqr < patrolRange * patrolRange)
					{
						spots.Add(s);
					}
				}
			}
			
			if (spots.Count > 0)
			{
				patrolSpot = Arrays.PickRandom(spots);
				patrolSpot.reserved = true;
			}
			
			if (patrolSpot != null)
			{
				ownSpot = SimpleWaypoint.Create(transform, name + "'s original spot");
				patrolSpots.Add(ownSpot);
				patrolSpots.Add(patrolSpot);
				
				// The list is [start, patrol spot]; moving spotIndex from 0 to 1 sends the first
				// walk to the patrol spot.
				SelectNextPatrolSpot();
			}
		}

		// With no spot found, patrol is switched off, so Enter, Exit and the gizmo skip patrol
		// handling.
		if (patrolSpots.Count == 0)
		{
			patrol = false;
		}
	}

	public void Enter()
	{
		ai.eyes.isActive = true;
		
		foreach(Renderer r in ai.renderers)
		{
			r.enabled = true;
		}
		
		ai.movement.Freeze();
		
		if (ai.anim != null)
		{
			ai.anim.CrossFade("stand", ai.props.GetFadeInTime("stand"));
		}
		
		if (patrol)
		{	
			StopCoroutine("Patrol");
			StartCoroutine("Patrol");
		}
	}
	
	private IEnumerator Patrol()
	{
		while (true)
		{
			float waitTime = Random.Range( minimumWaitTime, maximumWaitTime ) * waitTimeFactor;
			waitTimeFactor = 1.0f;
			
			yield return new WaitForSeconds(waitTime);
			yield return StartCoroutine( "WalkToNextSpot");
			
			SelectNextPatrolSpot();
		}
	}
	
	private void SelectNextPatrolSpot()
	{
		spotIndex++;
		// Wraps the index, so with two entries it alternates 1, 0, 1.
		spotIndex %= patrolSpots.Count;
	}
	
	private IEnumerator WalkToNextSpot()
	{
		// The AI looks toward the next spot for two seconds before walking there.
		ai.navigation.FocusOn(currentNavigator.connectedGameObject);
		yield return new WaitForSeconds(2.0f);
		ai.navigation.FocusOff();
		
		yield return ai.movement.SetWaypoint(currentNavigator, AIMoveType.walk);
	}
	
	public void StopPatrol()
	{
		if (patrol)
		{
			StopCoroutine("Patrol");
			StopCoroutine("WalkToNextSpot");
			
			ai.movement.moveType = AIMoveType.stand;
		}
	}
	
	public void ResumePatrol()
	{
		// Only restarts in the idle state, so a call after a state change does nothing.
		if (ai.state != AIState.idle)
		{
			return;
		}
		if (patrol)
		{
			StartCoroutine("Patrol");
		}
	}
	
	public void Exit()
	{
		if (patrol)
		{
			StopPatrol();
			ai.navigation.FocusOff();
			
			ai.movement.moveType = AIMoveType.stand;
		}
	}
	
	private void OnDrawGizmos()
	{
		if (!patrol || patrolSpot == null)
		{
			return;
		}
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, patrolSpot.transform.position);
	}

	private void OnSafeDestroy()
	{
		if (ownSpot != null)
		{
			Hierarchy.SafeDestroy(ownSpot.connectedGameObject);
		}
	}
}
