/*
 * Moves a sniper between cover spots while it is hostile. Start collects CoverSpots on meshes
 * connected to the AI's mesh and within sleepRange. Each Run pass calls FindSpot, which releases
 * the held spot, sorts the list with CoverSpotSorter and reserves the best free spot. With a spot,
 * the AI runs there and fights until the target is no longer in front of the spot's normal.
 * Without one, it fires a four-shot burst if the target is within 15 units, or otherwise shoots in
 * place for 10 seconds. Exit releases the reservation that other snipers read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sorting order: unreserved spots first, then spots other than the current one, then spots whose
/// normal faces away from the target or points upward, then the spots nearest this AI.
/// </summary>
public class CoverSpotSorter : IComparer<CoverSpot>
{
	private Vector3	target;
	private Vector3	me;
	
	private float	minAngle;
	
	private CoverSpot	current;
	
	public CoverSpotSorter(Vector3 myPos, Vector3 targetPos, float minimumAngle, CoverSpot cur)
	{
		minAngle	= minimumAngle;
		
		target		= targetPos;
		me			= myPos;
		current		= cur;
	}
	
	public int Compare(CoverSpot a, CoverSpot b)
	{
		if (a.reserved != b.reserved)
		{
			// A negative result sorts a first; reserved spots sink to the end, so spots[0] is free
			// whenever any spot is.
			return a.reserved ? 1 : -1;
		}
		if (a == current || b == current)
		{
			// The previous spot ranks behind every other unreserved spot, so relocating picks a
			// different one when one exists.
			return a == current ? 1 : -1;
		}
		
		Vector3		targetA			= a.position - target;
		Vector3		targetB			= b.position - target;
		
		float		targetMagA		= targetA.magnitude;
		float		targetMagB		= targetB.magnitude;
		
		// targetA points from the target to the spot, so a positive dot means the normal faces
		// away from the target. With minAngle 0.1, normals up to about 84 degrees off that
		// direction pass; normals within 60 degrees of vertical always pass.
		bool		aGood			= Vector3.Dot(a.normal, Vector3.up) >= 0.5f || Vector3.Dot(a.normal, targetA / targetMagA) >= minAngle; // compare with vertical ones to save run-time checks for them
		bool		bGood			= Vector3.Dot(b.normal, Vector3.up) >= 0.5f || Vector3.Dot(b.normal, targetB / targetMagB) >= minAngle;
		
		if (aGood != bGood)
		{
			return aGood ? -1 : 1;
		}
		
		targetMagA = Vector3.Distance(me, a.position);
		targetMagB = Vector3.Distance(me, b.position);
		
		return targetMagA.CompareTo(targetMagB);
	}
}

public class AIHostileSniperMovement : MonoBehaviour, AIStateScript
{
	public float				coverAngle			= 0.1f;
	public float				reachedDistance		= 0.1f;
	
	/// <summary>
	/// Non-null only while this AI holds the spot's reservation; each path that clears it also sets
	/// reserved to false.
	/// </summary>
	public CoverSpot			currentSpot			{ get; private set; }
	
	private AIObject			ai;
	
	private List<CoverSpot>		spots;
	
	public AIState     implementsState
	{
		get { return AIState.hostile; }
	}
	
	protected Transform _trans = null;
	
	protected Transform trans
	{
		get
		{
			if (_trans == null)
			{
				_trans = transform;
			}
			
			return _trans;
		}
	}
	
	private float distanceToPlayer
	{
		get
		{
			// Zero with no current target, which FindSpot reads as closer than 15 units.
			return fromTarget.magnitude;
		}
	}
	
	private Vector3 fromTarget
	{
		get
		{
			if (ai.currentTarget == null)
			{
				return Vector3.zero;
			}
			
			return trans.position - ai.currentTarget.transform.position;
		}
	}
	
	private void Awake()
	{
		ai							= GetComponent<AIObject>();
		
		spots						= new List<CoverSpot>();
	}
	
	/// <summary>
	/// Waits one frame, so navigation meshes and currentMesh are set up before the spots
	/// are collected.
	/// </summary>
	private IEnumerator Start()
	{
		yield return null;
		
		foreach(NavigationMesh mesh in NavigationMesh.allMeshes)
		{
			foreach(Navigator nav in mesh.staticObjects)
			{
				CoverSpot spot = nav as CoverSpot;
				
				if (spot == null)
				{
					continue;
				}
				
				if (NavigationMesh.AreConnected(ai.navigation.currentMesh, mesh) && Vector3.Distance(spot.position, trans.position) < ai.sleepRange)
				{
					spots.Add(spot);
				}
			}
		}
	}
	
	private void FindSpot()
	{
		// Within 15 units the spot is dropped and freed for others.
		if (distanceToPlayer < 15.0f && currentSpot != null)
		{
			currentSpot.reserved = false;
			currentSpot = null;
			return;
		}
		
		CoverSpot	last = currentSpot;
		
		if (currentSpot != null)
		{
			currentSpot.reserved = false;
			currentSpot = null;
		}
		
		if (spots.Count == 0)
		{
			return;
		}
		
		// Needs ai.currentTarget to be non-null; fromTarget tolerates null, but this line does not.
		CoverSpotSorter comparer = new CoverSpotSorter(trans.position, ai.currentTarget.transform.position, coverAngle, last);
		spots.Sort(comparer);
		
		// If the player keeps moving, we don't want to move on to an occupied cover spot.
		
		if (spots[0].reserved) // check if spot is legal
		{
			return;
		}
		
		spots[0].reserved = true;
		currentSpot	= spots[0];
	}
	
	private IEnumerator WhileCoverIsGood()
	{
		Vector3 dir;
		
		do
		{
			yield return new WaitForSeconds(0.5f);
			// Checked every half second. Cover holds while the direction from the target to the AI
			// has a dot above coverAngle with the spot's normal, e.g. above 0.1; this needs
			// currentSpot to stay set.
			dir = fromTarget.normalized;
		}
		while (Vector3.Dot(dir, currentSpot.normal) > coverAngle);
	}
	
	private bool playerTooClose
	{
		get
		{
			if (ai.currentTarget == null)
			{
				return false;
			}
			
			if ((trans.position - ai.currentTarget.transform.position).magnitude < 15.0f)
			{
				return true;
			}
			
			return false;
		}
	}
	
	private IEnumerator GoToSpotAndShoot()
	{
		if (ai.combat.takingHit)
		{
			while(ai.combat.takingHit)
			{
				yield return null;
			}
		}
		
		ai.navigation.FocusOff();
		
		ai.movement.moveType = AIMoveType.run;
		yield return ai.movement.SetWaypoint(currentSpot, AIMoveType.run);
		
		ai.navigation.FocusOn(target.connectedGameObject);
		ai.combat.StartFighting(target);
		
		ai.movement.moveType = AIMoveType.crouch; // doesn't change anim, just crouch pos for attack
		yield return StartCoroutine(WhileCoverIsGood());
		
		ai.combat.StopFighting();
	}
	
	private IEnumerator JustShoot()
	{
		ai.movement.moveType = AIMoveType.stand;
		ai.navigation.FocusOn(target.connectedGameObject);
		ai.combat.StartFighting(target);
		yield return new WaitForSeconds(10.0f);
		ai.combat.StopFighting();
	}
	
	private IEnumerator FireAway()
	{
		ai.movement.moveType = AIMoveType.stand;
		ai.navigation.FocusOn(target.connectedGameObject);
		
		AIHostileSniperCombat combat = (AIHostileSniperCombat) ai.combat;
		// Yields until the four-shot burst finishes; the cast throws unless ai.combat is an
		// AIHostileSniperCombat.
		yield return combat.StartShootingRepeatedly(target);
		
		combat.StopFighting();
	}
	
	private IEnumerator Run()
	{
		while (true)
		{
			FindSpot();
			if (currentSpot != null)
			{
				// Each branch is awaited before FindSpot runs again, so cover is reconsidered only
				// once the cover goes bad, the burst ends or the 10-second shooting ends.
				yield return StartCoroutine(GoToSpotAndShoot());
			}
			else if (playerTooClose)
			{
				yield return StartCoroutine(FireAway());
			}
			else
			{
				yield return StartCoroutine(JustShoot());
			}
		}
	}
	
	Navigator target;
	public void Enter()
	{
		// Resolved once per Enter from ai.currentTarget, which must be non-null. The coroutines
		// keep this navigator even if the AI's current target changes later.
		target = (Navigator) ai.currentTarget.GetComponent(typeof(Navigator));
		
		ai.eyes.isActive = false;
		
		foreach(Renderer r in ai.renderers)
		{
			r.enabled = true;
		}
		
		StartCoroutine("Run");
	}
	
	public void Exit()
	{
		StopAllCoroutines();
		ai.combat.StopFighting();
		if (currentSpot != null)
		{
			currentSpot.reserved = false;
			currentSpot = null;
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		if (ai == null || ai.currentTarget == null || currentSpot == null)
		{
			return;
		}
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(currentSpot.transform.position, currentSpot.transform.position + fromTarget.normalized);
	}
}
