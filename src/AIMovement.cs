/*
 * Moves an AI character by driving the navigation component of its AIObject and reports progress
 * through polling coroutines. Each public API call stops any running coroutine, resets the shared
 * state (interrupt, target, desiredDistance, moveType, remaining and sometimes stuck), then starts
 * one coroutine that checks its exit condition every 0.1 seconds. Callers can yield on the
 * returned Coroutine to wait for it to finish, then read isStuck and remaining. Melee and plain
 * waypoint moves steer the navigation straight at the target. Ranged, closest and stumble moves
 * steer it at a private waypoint placed relative to the target.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

[AddComponentMenu("AI/AIMovement")]
public class AIMovement : MonoBehaviour
{
    /// <summary>
    /// Starts as stand; changes go through the moveType property so the navigation speeds follow.
    /// </summary>
    private AIMoveType _moveType = AIMoveType.stand;
    public float tolerance = 2;
    public float rerangeFactor = 0.4f;
    /// <summary>
    /// Random yaw, in degrees either side, applied to the approach direction when placing a ranged
    /// waypoint; 0 disables it.
    /// </summary>
    public float randomDirectionOffset = 25;

    /// <summary>
    /// Fractions of full move and turn speed passed to SetSpeeds while walking; running uses 1 and
    /// 1.
    /// </summary>
    public float walkSpeedFraction = .25f;
    public float walkRotationFraction = .55f;
	
	private AIObject ai;
    /// <summary>
    /// Helper navigator created in Awake; ranged, closest and stumble moves point the navigation at
    /// it while target stays the thing being kept at range.
    /// </summary>
    private Navigator waypoint;
    private Navigator target;

    [HideInInspector]
    public float remaining;
    [HideInInspector]
    public float desiredDistance;
    private float duration;
    private bool interrupt = false;
    private bool stuck = false;
    /// <summary>
    /// startPos and endPos are only read by OnDrawGizmos to draw the last placement.
    /// </summary>
    private Vector3 endPos = Vector3.zero;
    private Vector3 startPos = Vector3.zero;
    private Vector3 originalDir = Vector3.zero;


    public AIMoveType moveType
    {
        get { return _moveType; }
        // UpdateSpeed runs only when the value actually changes.
        set { if (_moveType != value) { _moveType = value; UpdateSpeed(); } }
    }

    /// <summary>
    /// Horizontal vector from this object to the target with height removed, or zero when there is
    /// no target.
    /// </summary>
    public Vector3 dirToTarget
    {
        get
        {
            if (target != null)
            {
                Vector3 dir = target.position - transform.position;
                dir.y = 0;
                return dir;
            }
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Unlike dirToTarget, this distance includes the height difference.
    /// </summary>
    public float distanceToTarget { get { return target == null ? 0 : Vector3.Distance(target.position, transform.position); } }
    public float sqrDistanceToTarget { get { return (target.position - transform.position).sqrMagnitude; } }

    private Vector3 waypointToTarget
    {
        get
        {
            Vector3 dir = target.position - waypoint.position;
            dir.y = 0;
            return dir;
        }
    }

    public bool isStuck { get { return stuck; } }

    void Awake()
    {
        ai = GetComponent<AIObject>();
        // Create a waypoint for ranged attack spots
        waypoint = SimpleWaypoint.Create(transform, "DistancePoint");
    }

    void Start()
    {
        // Needs ai.navigation, which Awake fetched. UpdateSpeed is called directly because the
        // setter would not fire for the initial stand value.
        waypoint.travelLayers = ai.navigation.travelLayers;
        UpdateSpeed();
    }

    #region Public API

    /// <summary>
    /// Move towards a given navigator at a given speed
    /// </summary>
    public Coroutine SetWaypoint(Navigator tgt, AIMoveType speed)
    {
        // Stopping all coroutines first keeps only one movement coroutine alive, and also cancels
        // a pending UpdateInterrupt, so interrupt can safely be reset to false.
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        ai.navigation.targetNavigator = tgt;
        desiredDistance = 0;
        moveType = speed;
        remaining = 0;

        // Yielding on this coroutine waits until the target is reached, blocked or within 0.4
        // units.
        return StartCoroutine("UpdateWaypoint");
    }

    public Coroutine SetMeleeTarget(Navigator tgt, float dist, AIMoveType speed)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        ai.navigation.targetNavigator = tgt;
        desiredDistance = dist;
        moveType = speed;
        remaining = 0;

        return StartCoroutine("UpdateMelee");
    }

    public Coroutine WhileInMelee(Navigator tgt, float dur)
    {
        StopAllCoroutines();

        interrupt = false;
		target = tgt;
		ai.navigation.isActive = false;
        ai.navigation.targetNavigator = tgt;
        moveType = AIMoveType.stand;
        duration = dur;
        remaining = 0;

        return StartCoroutine("WhileMelee");
    }

    public Coroutine SetRangedTarget(Navigator tgt, float dist, AIMoveType speed)
    {
        return SetRangedTarget(tgt, dist, speed, true);
    }

    public Coroutine SetRangedTarget(Navigator tgt, float dist, AIMoveType speed, bool setNewWaypoint)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        // Navigation heads for the waypoint, while target is still used to aim and place that
        // waypoint.
        ai.navigation.targetNavigator = waypoint;
        desiredDistance = dist;
        moveType = speed;
        remaining = 0;
        // stuck is cleared before placement, so a failed placement shows up in isStuck and makes
        // UpdateRanged end at once.
        stuck = false;

        if (setNewWaypoint)
        {
            SetWaypointPosition();
        }

        return StartCoroutine("UpdateRanged");
    }

    public Coroutine SetClosestTarget(Navigator tgt, float dist, AIMoveType speed, bool setNewWaypoint)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        ai.navigation.targetNavigator = waypoint;
        desiredDistance = dist;
        moveType = speed;
        remaining = 0;
        stuck = false;

        if (setNewWaypoint)
        {
            SetWaypointPosition(true);      // True here forces it to calculate a position even if the player is too close
        }

        return StartCoroutine("UpdateRanged");
    }

    public Coroutine SetRangedTargetWhileScanning(Navigator tgt, float dist, float defendDist, AIMoveType speed)
    {
        return SetRangedTargetWhileScanning(tgt, dist, defendDist, speed, true);
    }

    public Coroutine SetRangedTargetWhileScanning(Navigator tgt, float dist, float defendDist, AIMoveType speed, bool setNewWaypoint)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        ai.navigation.targetNavigator = waypoint;
        desiredDistance = dist;
        moveType = speed;
        remaining = 0;
        stuck = false;

        if (setNewWaypoint)
        {
            SetWaypointPosition();
        }

        // defendDist is handed to the coroutine as its argument.
        return StartCoroutine("UpdateRangedScanning", defendDist);
    }

    public bool DestinationReached(bool includingSlowdown)
    {
        if (includingSlowdown)
        {
            return ai.navigation.destinationReached;
        }
        return ai.navigation.destinationReachedAbsolute;
    }

    public Coroutine WhileAtRange(Navigator tgt, float dur)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
		// Timed waits turn navigation off and stand still, re-checking the range condition until
		// it fails or the time runs out.
		ai.navigation.isActive = false;
		ai.navigation.targetNavigator = tgt;
        moveType = AIMoveType.stand;
        duration = dur;
        remaining = 0;

        return StartCoroutine("WhileRanged");
    }

    public Coroutine WhileAtRangeScanning(Navigator tgt, float breakDist, float dur)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        // stuck is not cleared here, so a stuck flag left by the previous ranged move keeps
        // WhileRangedScanning waiting.
        ai.navigation.isActive = false;
        ai.navigation.targetNavigator = tgt;
        moveType = AIMoveType.stand;
        duration = dur;
        remaining = 0;

        return StartCoroutine("WhileRangedScanning", breakDist);
    }

    /// <summary>
    /// Used for making the enemy walk backwards and recover after being hit
    /// </summary>
    public Coroutine Stumble(Navigator tgt, float dist, float dur, AIMoveType speed)
    {
        StopAllCoroutines();

        interrupt = false;
        target = tgt;
        // The waypoint is placed desiredDistance from the target on this character's side, so
        // navigation carries it back from the target. It stays there for dur seconds.
        ai.navigation.targetNavigator = waypoint;
        desiredDistance = dist;
        moveType = speed;
        duration = dur;
        remaining = 0;

        SetWaypointPosition();

        return StartCoroutine("WhileStumble");
    }

    public void Freeze()
    {
        // Unlike StopAllMotion, this kills the coroutines at once and also switches navigation
        // off.
        StopAllCoroutines();

        target = null;
        ai.navigation.isActive = false;
        ai.navigation.targetNavigator = null;
        moveType = AIMoveType.stand;
        remaining = 0;
    }

    #endregion Public API

    #region Movement Coroutines

    IEnumerator UpdateWaypoint()
    {
        while (!interrupt)
        {
            float dist = dirToTarget.magnitude;

            // Stops when within 0.4 horizontal units or when navigation reports the destination
            // blocked or reached, and drops to stand speed.
            if (dist < 0.4f || ai.navigation.destinationBlocked || ai.navigation.destinationReached)
            {
                moveType = AIMoveType.stand;
                yield break;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void SetWaypointPosition()
    {
        SetWaypointPosition(false);
    }

    /// <summary>
    /// With useOwnPosition false, the waypoint goes about desiredDistance from the target, back
    /// toward this character. With true, it goes as far toward the target as this character's own
    /// mesh allows. Either way stuck is set if the clamped offset is short or relocation fails.
    /// </summary>
    private void SetWaypointPosition(bool useOwnPosition)
    {
        // movement direction
        Vector3 dir = Math.SafeNormalize(dirToTarget);

        if(target.currentMesh == null) { return; } //Navigation mesh was null/not set, return.

        if(randomDirectionOffset > 0 && !useOwnPosition)
        {
            // For example, with an offset of 25 the approach direction is turned by a random angle
            // between -25 and 25 degrees about the vertical axis.
            dir = Quaternion.Euler(0, Random.Range(-randomDirectionOffset, randomDirectionOffset), 0) * dir;
        }
		
		if (!useOwnPosition)
		{
            // -dir points from the target back toward this character. With desiredDistance 10 the
            // offset is 10 units long before the target's mesh clamps it.
            dir = target.currentMesh.ClampMoveVector(target, -dir * desiredDistance, false, ai.navigation.travelLayers);
		}
		else if (useOwnPosition)
		{
			// Asks for a point 100 units toward the target, clamped on this character's own mesh;
			// originalDir keeps the clamped result.
			originalDir = dir*100;
            dir = ai.navigation.currentMesh.ClampMoveVector(ai.navigation, originalDir, false);
			originalDir = dir;
		}
		
        // Clamping shortened the offset below 60% of the wanted range. With desiredDistance 10,
        // anything under 6 units marks the character stuck, but the waypoint is still moved.
        if (dir.magnitude < desiredDistance * .6f)
        {
            // Too close to the YOU!  Retreat!!!
            stuck = true;
        }
		
        bool relocated = true;
        
        if (!useOwnPosition)
        {
            startPos = target.position;
            endPos = startPos + dir;
            relocated = SimpleWaypoint.Relocate(waypoint, target.position + dir);
        }
        else if (useOwnPosition)
        {
            startPos = ai.navigation.position;
            endPos = startPos + dir;
            relocated = SimpleWaypoint.Relocate(waypoint, ai.navigation.position + dir);
        }

        if(!relocated)
        {
            stuck = true;
        }
    }

    void OnDrawGizmos()
    {
        // A zero startPos means no placement has happened yet, so no line is drawn.
        if (startPos != Vector3.zero)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(startPos, endPos);
        }
    }

    public bool SetWaypointPosition(Vector3 position)
    {
        // Returns false without moving the waypoint when there is no target or mesh, or when the
        // point lies on no polygon of the target's mesh.
        if (target == null || target.currentMesh == null) { return false; } //Navigation mesh was null/not set, return.

        NavigationPolygon newPlane = target.currentMesh.FindQuadForPoint(position);

        if (newPlane == null) { return false; } //Navigation mesh couldn't find our plane, return.
        
        bool relocated = SimpleWaypoint.Relocate(waypoint, position);

        if (!relocated)
        {
            stuck = true;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike SetWaypointPosition, the waypoint is only moved when the clamped offset is at least
    /// 60% of desiredDistance; otherwise stuck is set and it stays put.
    /// </summary>
    public void SetRandomWaypointPosition(float angleRange)
    {
        // movement direction
        Vector3 dir = Math.SafeNormalize(dirToTarget);

        if (target.currentMesh == null) { return; } //Navigation mesh was null/not set, return.

        if (angleRange > 0)
        {
            dir = Quaternion.Euler(0, Random.Range(-angleRange, angleRange), 0) * dir;
        }

        dir = target.currentMesh.ClampMoveVector(target, -dir * desiredDistance, false, ai.navigation.travelLayers);

        if (!(dir.magnitude < desiredDistance * .6f))
        {
            bool relocated = SimpleWaypoint.Relocate(waypoint, target.position + dir);

            if (!relocated)
            {
                stuck = true;
            }
        }
        else
        {
            stuck = true;
        }
    }

    public void SetWaypointDistance(float distance, float angleRange)
    {
        // Stores the new range first, so later waits and range checks use it too.
        desiredDistance = distance;

        // movement direction
        Vector3 dir = Math.SafeNormalize(dirToTarget);

        if (target.currentMesh == null) { return; } //Navigation mesh was null/not set, return.

        if (angleRange > 0)
        {
            dir = Quaternion.Euler(0, Random.Range(-angleRange, angleRange), 0) * dir;
        }

        dir = target.currentMesh.ClampMoveVector(target, -dir * desiredDistance, false, ai.navigation.travelLayers);

        if(!(dir.magnitude < desiredDistance * .6f))
        {
            bool relocated = SimpleWaypoint.Relocate(waypoint, target.position + dir);

            if(!relocated)
            {
                stuck = true;
            }
        }
        else
        {
            stuck = true;
        }
    }

    private bool CheckRange(bool repulse)
    {
        // Uses horizontal distance only. Returns true once closer than desiredDistance, after
        // optionally applying the repulse force along the unit direction.
        Vector3 dir = dirToTarget;
        float dist = dir.magnitude;
        if (dist > 0)
        {
            dir /= dist;
        }

        if (repulse)
        {
            // move away from destination
            Range(dir, dist);
        }

        // we want to resume normal motion if we are out of range
        return dist < desiredDistance;
    }

    private bool CheckWaypointRange()
    {
        return ai.navigation.destinationReached;
    }

    private bool CheckRangedWait()
    {
        Vector3 dir = dirToTarget;
        float dist = dir.magnitude;
        dir /= dist;

        // Band is desiredDistance times rerangeFactor to 1 + rerangeFactor; with 10 and 0.4 the
        // character waits while between 4 and 14 units away.
        bool isGreaterThanTolerance = dist > desiredDistance * rerangeFactor;
        bool isLessThanTolerance = dist < desiredDistance * (1.0f + rerangeFactor);

        // Once the target is beyond the upper edge of the band, the stuck flag is cleared.
        if (!isLessThanTolerance)
        {
            stuck = false;
        }

        // we want to resume normal motion if we are out of range
        return isGreaterThanTolerance && isLessThanTolerance;
    }

    /// <summary>
    /// Apply a "pushing" force to move this entity away from its destination
    /// </summary>
    private void Range(Vector3 dirN, float dist)
    {
        // The force grows as the gap shrinks. For example, with desiredDistance 4 and dist 2 the
        // multiplier is (1 - 0.5)^2 = 0.25, and at dist 4 or more it is 0.
        float multiplier = Mathf.Pow(1 - Mathf.Clamp01(dist / desiredDistance), 2);
        ai.navigation.ApplyRepulseForce(dirN * multiplier);
    }

    IEnumerator UpdateMelee()
    {
        // Closes in until within desiredDistance, the target becomes unreachable or an interrupt
        // arrives; repulse is zero while still out of range.
        while (CheckRange(true) == false && target.isReachable && !interrupt)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator WhileMelee()
    {
        Timer timer = new Timer(duration);

        // Holds while in range. A duration of 0 means no time limit, otherwise the timer also ends
        // the wait.
        while (CheckRange(true) == true && (duration == 0 || timer) && !interrupt)
        {
            yield return new WaitForSeconds(0.1f);
        }

        remaining = (duration == 0) ? 0 : timer.remaining;
    }

    IEnumerator UpdateRanged()
    {
        // Ends when navigation reaches the waypoint, when stuck is set, or on interrupt. If
        // placement already set stuck, the loop body never runs.
        while (CheckWaypointRange() == false && !stuck && !interrupt)
        {
            yield return new WaitForSeconds(0.1f);

            // Checked after each wait, so a navigation stall ends the move with isStuck true.
            if (ai.navigation.stuck || ai.navigation.destinationBlocked)
            {
                stuck = true;
                break;
            }
        }
    }

    IEnumerator UpdateRangedScanning(float defendDist)
    {
        while (CheckWaypointRange() == false && !stuck && !interrupt)
        {
            yield return new WaitForSeconds(0.1f);

            //within defend distance of the player
            //we want to stop movement immediately
            //start scanning for a new destination
            if (distanceToTarget < defendDist)
            {
                stuck = true;
                break;
            }

            if (ai.navigation.stuck || ai.navigation.destinationBlocked)
            {
                stuck = true;
                break;
            }
        }
    }

    IEnumerator WhileRanged()
    {
        Timer timer = new Timer(duration);

        while (CheckRangedWait() && (duration == 0 || timer) && !interrupt)
        {
            yield return new WaitForSeconds(0.1f);
        }

        remaining = (duration == 0) ? 0 : timer.remaining;
    }

    IEnumerator WhileRangedScanning(float breakDist)
    {
        Timer timer = new Timer(duration);

        // Waits while inside the band, within time and farther than breakDist, compared squared to
        // skip a square root. A set stuck flag keeps it waiting regardless, until CheckRangedWait
        // clears it because the target moved beyond the band.
        while( (CheckRangedWait() && (duration == 0 || timer) && !interrupt && Vector3.SqrMagnitude(transform.position - target.position) > breakDist * breakDist)
            || stuck)
        {
            yield return new WaitForSeconds(0.1f);
        }

        remaining = (duration == 0) ? 0 : timer.remaining;
    }

    IEnumerator WhileStumble()
    {
        Timer timer = new Timer(duration);

        // Checks every frame rather than every 0.1 seconds; it only waits out the timer while
        // navigation carries the character to the waypoint.
        while (timer && !interrupt)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Does not stop coroutines; each movement loop checks interrupt and exits on its next test.
    /// Navigation stays active but loses its target.
    /// </summary>
    public void StopAllMotion()
    {
        //Just stop everything going on
		interrupt = true;
		target = null;
		ai.navigation.targetNavigator = null;
		moveType = AIMoveType.stand;
		remaining = 0;
    }

    public void Interrupt()
    {
        // Holds interrupt true for half a second via UpdateInterrupt, so any loop testing it ends.
        // A new public call in that window cancels this through StopAllCoroutines.
        interrupt = true;
        moveType = AIMoveType.stand;
        remaining = 0;

        StartCoroutine("UpdateInterrupt");
    }

    IEnumerator UpdateInterrupt()
    {
        // Re-asserts interrupt each frame until the timer ends, then clears it so later moves can
        // run.
        Timer timer = new Timer(0.5f);

        while (timer)
        {
            interrupt = true;
            yield return null;
        }
        interrupt = false;
    }

    #endregion Movement Coroutines

    #region Movement Helpers

    void UpdateSpeed()
    {
        // Stand and any other type get zero move speed but full turn speed, so the character can
        // still face things.
        if (moveType == AIMoveType.walk) { ai.navigation.SetSpeeds(walkSpeedFraction, walkRotationFraction); }
        else if (moveType == AIMoveType.run) { ai.navigation.SetSpeeds(1, 1); }
        else { ai.navigation.SetSpeeds(0, 1); }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;

        if (waypoint != null)
        {
            // Shows where the helper waypoint currently sits when this object is selected.
            Gizmos.DrawSphere(waypoint.position, 0.4f);
        }
    }

    #endregion Movement Helpers
}
