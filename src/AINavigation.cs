using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves an agent along an A* path over the walk mesh toward targetNavigator, adds external forces,
/// avoids obstacles, turns to face the travel direction or focus, and snaps to the ground each
/// frame.
/// </summary>
[AddComponentMenu("AI/AINavigation")]
public class AINavigation : NavigatorBase, FlockMember
{  
	public LayerMask surfaceLayers;
	public NavigationMesh navigationMesh;
	
	public bool useCustomRotation;
	
	/// <summary>
	/// Counter rather than flag: every true set must be matched by a false set before rotation
	/// unblocks, so nested callers do not release each other's block.
	/// </summary>
	private int _blockRotation;
	
	private int _blockForces;
	
	#region Settings
	public float baseSpeed = 6;
	
	public float baseTurnSpeed = 3;
	
	public float moveThreshold = 0.01f;
	
	public float slowDistance = 1;
	
	public float groundRaycastDistance = 5;
	
	public float minStuckDistance = 0.3f;
	
	public float minStuckSpeed = 0.02f;
	
	public int lookAheadAmount = 3;
	#endregion
	#region DebugVariables
	public bool drawPathfindingGizmos;
	
	public bool debug;
	
	NavigationPolygon targetPolygon;
	
	List<AStarNode> path;
	
	Line currentLine;
	
	int nodeStore;
	#endregion
	
	protected string _currentSurfaceTag;
	
	public PersonalLog log;
	
	public static AStar aStar = new AStar();
	
	/// <summary>
	/// Setting true increments and false decrements, never below zero; two true sets then one false
	/// set leave rotation blocked.
	/// </summary>
	public bool blockRotation 
	{
		get
		{
			return _blockRotation != 0;
		}
		set
		{
			// Mathf.Max keeps a stray extra false from driving the count negative, which would
			// make a later true set a no-op.
			_blockRotation = Mathf.Max(0, _blockRotation + (value ? 1 : -1));
		}
	}
	
	public bool blockForces
	{
		get
		{
			return _blockForces != 0;
		}
		set
		{
			// Same nesting rule as blockRotation: forces stay ignored until every true set has
			// been undone.
			_blockForces = Mathf.Max(0, _blockForces + (value ? 1 : -1));
		}
	}
	
	public string currentSurfaceTag
	{
		get
		{
			return _currentSurfaceTag;
		}
	}
	
	/// <summary>
	/// True once more than 10 consecutive frames had barely any movement while still farther than
	/// minStuckDistance from the line end.
	/// </summary>
	public bool stuck
	{
		get
		{
			return stuckCounter > 10;
		}
	}
	
	Vector3 externalForce;
	
	private float currentSpeed,currentTurnSpeed;
	
	public bool ground = true;
	
	public bool lerpRotation = true;
	
	private float distanceToLineEnd;
	
	private int stuckCounter;
	
	public bool directlySetTransform = true;
	
	private Vector3 velocityVector;
	
	private Vector3 _actualVelocity;
	
	public Vector3 desiredVelocity 
	{
		get
		{
			return velocityVector;
		}
	}
	
	public Vector3 actualVelocity
	{
		get
		{
			return _actualVelocity;
		}
	}
	
	public float obstacleLookAhead = 3;
	
	public Vector3 obstacleRayDetectOffset = Vector3.up * 0.25f;
	
	private Vector3 prevWaypoint = Vector3.zero;
	
	public float influenceRadius = 2.5f;
	
	public float influenceRange
	{
		get
		{
			return influenceRadius;
		}
	}
	
	private Navigator target;
	
	public Navigator targetNavigator
	{
		get
		{
			return target;
		}
		set
		{
			if (value != null)
			{
				// Assigning any non-null target reactivates the navigator; assigning null leaves
				// isActive as it was.
				isActive = true;
			}
			
			target = value;
		}
	}
	
	private bool _targetReachable = true;
	
	Quaternion _customRotation;
	
	bool _removeFromFlock;
	
	public bool removeFromFlock
	{
		get
		{
			return _removeFromFlock;
		}
		set
		{
			// Ignores the value, so once set this stays true; assigning false does not clear it.
			_removeFromFlock = true;
		}
	}
	
	bool _blocked;
	
	public bool destinationReached
	{
		get
		{
			if (target == null) return true;
			
			Vector3 dif = cachedTransform.position - targetNavigator.position;
			dif.y = 0;
			
			// Ground-plane distance only; with slowDistance 1, a target 0.8 away horizontally but
			// 3 above still counts as reached.
			return dif.sqrMagnitude <= slowDistance * slowDistance;
		}
	}
	
	public bool destinationReachedAbsolute
	{
		get
		{
			if (target == null) return true;
			
			Vector3 dif = cachedTransform.position - targetNavigator.position;
			dif.y = 0;
			
			return dif.sqrMagnitude <= 0.1f * 0.1f;
		}
	}
	
	public bool destinationBlocked
	{
		get
		{
			return _blocked;
		}
	}
		
	void OnNavMeshUpdated()
	{
		// Clearing this forces GetVelocity to fetch a new path on the next frame, since the target
		// polygon no longer matches.
		targetPolygon = null;
	}
	
	private void Start()
	{
		navigationMesh = NavigationMesh.RegisterNavigator(this);
		
		if (currentPolygon == null)
		{
			Debug.LogWarning("Enemy outside mesh!", gameObject);
		}
		
		log = new PersonalLog("navigation: " + this.gameObject.name);
	}
	
	#region CustomRotation
	public void SetCustomRotation(Vector3 lookVector)
	{
		_customRotation = Quaternion.LookRotation(lookVector);
	}

	public void SetCustomRotation(Quaternion quat)
	{
		_customRotation = quat;
	}
	#endregion CustomRotation
	#region SpeedSetting
	
	/// <summary>
	/// Percentages scale the base values; 0.5 with baseSpeed 6 gives 3 units per second.
	/// </summary>
	public void SetSpeeds(float speedPercentage, float turnPercentage)
	{
		currentSpeed = baseSpeed * speedPercentage;
		
		currentTurnSpeed = baseTurnSpeed * turnPercentage;
	}
	#endregion
	
	public bool targetReachable
	{
		get
		{
			return _targetReachable && target != null;
		}
	}
	
	#region velocityhandling
	/// <summary>
	/// Returns this frame's displacement, not a per-second velocity; direction receives the unit
	/// heading, or the external-force heading when there is no path.
	/// </summary>
	private Vector3 GetVelocity(out Vector3 direction)
	{
		if (target != null)
		{
			// Paths are recomputed only when the target changes polygon, not every frame; a target
			// outside the mesh, or this agent off it, keeps the old path until both are on it.
			if (target.currentPolygon != targetPolygon && target.currentPolygon != null && currentPolygon != null)
			{
				targetPolygon = target.currentPolygon;
				
				path = aStar.GetPath(currentPolygon, targetPolygon, this);
			}
			
			if (target.currentPolygon == null)
			{
				_targetReachable = false;
			}
			
			if (target.currentPolygon != null)
			{
				_targetReachable = true;
			}
			
			//if the path is null - we're trying to pathfind from a non-navigable area
			
			if (path != null)
			{
				// If this agent has left the path, the last known index is reused so it steers
				// back instead of restarting from index 0.
				int currentNode = path.IndexOf(currentPolygon);
				
				if (currentNode < 0)
				{
					currentNode = nodeStore;
				}
				
				nodeStore = currentNode;
				
				// Clamped to the final index; with 5 nodes at index 3 and lookAheadAmount 3 it
				// becomes 4.
				int lookAhead = Mathf.Min(currentNode + lookAheadAmount, path.Count-1);
				
				//recursively find lines
				currentLine = FindLine(currentNode, lookAhead);
				
				direction = currentLine.destination - currentLine.origin;
				direction.y = 0;
				
				distanceToLineEnd = direction.magnitude;
				
				// Guard before dividing to normalise; a zero-length line would produce NaN.
				if (distanceToLineEnd == 0f)
				{
					direction = Vector3.zero;
					return Vector3.zero;
				}
				
				direction /= distanceToLineEnd;
				
				// Linear slow-down inside slowDistance: 0.5 away with slowDistance 1 moves at half
				// speed.
				float slow = Mathf.Clamp01(distanceToLineEnd / slowDistance);
				
				_blocked = false;
				
				return direction * Time.deltaTime * slow * currentSpeed;
				
			}
			else
			{
				_blocked = true;
				_targetReachable = false;
			}
	
		}
		
		//stop and move away from other entities
		
		direction = externalForce.normalized;
		return Vector3.zero;
	}
	
	/// <summary>
	/// When a ray along the move vector hits an Obstacle nearer than the current line's end, steer
	/// toward one of the hit face's waypoints; otherwise clamp the move to the mesh.
	/// </summary>
	Vector3 PerformObstacleAvoidance(Vector3 moveVector, Vector3 direction)
	{
		//Raycast in the direction of travel. If we hit something, we get normal information.
		
		RaycastHit hit;
		
		//if we hit obstacle.
		if(Physics.Raycast(cachedTransform.position + obstacleRayDetectOffset, moveVector, out hit, obstacleLookAhead, (int)Physical.GetLayer("Obstacle")))
		{	
			if (currentLine != null && hit.distance < currentLine.length) {
				//we are going to collide. what is the obstacle?
				Obstacle o = hit.transform.GetComponent<Obstacle>();
				
				// Both are set on every branch below: from the face, or from prevWaypoint if
				// anything fails.
				Vector3 A,B; // face waypoints.
				Face f = null;
				
				try
				{
					f = o.GetFace(hit.normal);
					f.GetWaypoints(out A, out B, influenceRange);
				}
				catch (Exception exception)
				{
					Debug.DrawLine(cachedTransform.position, cachedTransform.position + (moveVector.normalized * 10), Color.red);
					
					if (o == null)
					{
						Debug.Log(hit.transform.gameObject + " has no Obstacle!!", hit.transform.gameObject);
					}
					else
					if (f == null)
					{
						Debug.Log(hit.transform.gameObject + " could not find face!!: " + hit.normal, hit.transform.gameObject);
					}
					else
					{
						Debug.Log("obscure obstacle error: " + hit.transform.gameObject.name + "\n" + exception, o.gameObject);
					}
					
					// Falling back to the previous waypoint keeps the agent heading where it was
					// going last frame.
					A = prevWaypoint;
					B = prevWaypoint;
				}
				
				Vector3 dest, except;
				// Stick with last frame's waypoint so the agent does not flip between the two
				// sides of an obstacle; otherwise pick the one nearer the line's end.
				if (A == prevWaypoint)
				{
					dest = A; except = B;
				}
				else
				if (B == prevWaypoint)
				{
					dest = B; except = A;
				}
				else
				if (Vector3.Distance(A, currentLine.destination) < Vector3.Distance(B, currentLine.destination))
				{
					dest = A; except = B;
				}
				else
				{
					dest = B; except = A;
				}
				
				// If the mesh would cut the move short, the chosen side is off-mesh, so use the
				// other waypoint.
				Vector3 toDest = (dest - cachedTransform.position).normalized * currentSpeed * Time.deltaTime;
				if (navigationMesh.ClampMoveVector(this, toDest, true, travelLayers) != toDest)
				{
					dest = except;
				}
				
				moveVector = (dest - cachedTransform.position);
				prevWaypoint = dest;
				return moveVector.normalized * currentSpeed * Time.deltaTime;
			}
		}
			
		// Reset so the next obstacle hit chooses fresh by distance rather than sticking to an old
		// waypoint.
		prevWaypoint = Vector3.zero;
		//if we're not going to hit anything, return the calculated movevector.
		return navigationMesh.ClampMoveVector(this, moveVector, true, travelLayers);
	}
	
	
	#endregion
	
	void OnSafeDestroy()
	{
		navigationMesh.UnregisterNavigator(this);
	}
	
	protected Vector3 _facing = Vector3.zero;
	
	public Vector3 facing
	{
		get
		{
			return _facing;
		}
	}
	
	Vector3 _travelDirection = Vector3.zero;
	
	public Vector3 travelDirection
	{
		get
		{
			return _travelDirection;
		}
	}
	
	#region updatehandling
	
	private void Update()
	{
		//movement
		Vector3 direction;
		
		Vector3 moveVector = GetVelocity(out direction);
		
		velocityVector = moveVector;
		
		// External forces are added before avoidance, so pushes from allies are also steered
		// around obstacles.
		_actualVelocity = (blockForces ? Vector3.zero : externalForce) + moveVector;
		
		_actualVelocity = PerformObstacleAvoidance(_actualVelocity, direction);
		
		_travelDirection = _actualVelocity;
		
		//finally clamp the move vector to the max speed! after everything is done.
		_actualVelocity = Math.ClampVector(_actualVelocity, currentSpeed * Time.deltaTime);
		
		//try to prevent standard constant and constant stuttering.
		if (_actualVelocity.magnitude < moveThreshold)
		{
			_actualVelocity = Vector3.zero;
		}
		
		if (directlySetTransform)
		{	
			//movement
			cachedTransform.position += _actualVelocity;
		}
		
		// Focus overrides the path heading for turning only; movement has already been applied.
		if (focus != null)
		{
			//focus takes override
			direction = focus.position - cachedTransform.position;
			direction.y = 0;
			direction = direction.normalized;
		}
		
		if (useCustomRotation && !blockRotation)
		{
			if (directlySetTransform)
			{
				//set rotation to custom rotation
				cachedTransform.rotation = _customRotation;
			}
		}
		else
		if (direction != Vector3.zero && !blockRotation)
		{
			if (lerpRotation)
			{
				//facing direction
				_facing = Vector3.Lerp(cachedTransform.forward, direction, Time.deltaTime * currentTurnSpeed);
			}
			else
			{
				_facing = direction;
			}
			
			if (directlySetTransform)
			{
				cachedTransform.forward = _facing;
			}
		
		}
		
		//ground it
		
		if (ground)
		{
			Ground();
		}
		
		// Forces are per frame: callers must reapply them every frame before Update runs.
		externalForce = Vector3.zero;
		
		// Compared against the current line length, not the true distance to the target.
		if (distanceToLineEnd > minStuckDistance && _actualVelocity.magnitude < minStuckSpeed)
		{
			stuckCounter++;
		}
		else
		{
			stuckCounter = 0;
		}
	}	
	
	private void Ground()
	{
		//ground it		
		RaycastHit hit;
		
		//raycast from the ground up
		if (Physics.Raycast(cachedTransform.position + Vector3.up * groundRaycastDistance, -Vector3.up, out hit, 100, (int)surfaceLayers))
		{
			//raise this up!
			
			Vector3 newPos = cachedTransform.position;
			newPos.y = hit.point.y;
			
			Vector3 dif =  newPos - cachedTransform.position;
			
			cachedTransform.position += dif;
			
			_currentSurfaceTag = hit.transform.gameObject.tag;
		}
	}
	
	/// <summary>
	/// Handles the final one-polygon step: go straight if the ray crosses cur, otherwise aim
	/// through the shared edge toward the next polygon.
	/// </summary>
	Line FindLastStep(NavigationPolygon cur, NavigationPolygon last, bool lookingAtLastNode)
	{
		//Essentially what we do is raycast from the agent to the current polygon target position
		Line targetRay = null;
		
		if (lookingAtLastNode)
		{
			targetRay = new Line(cachedTransform.position, target.position);
		}
		else
		{
			targetRay = new Line(cachedTransform.position, last.playerPosition);
		}
		
		//This bit checks whether this ray intersects the polygon we're at the moment.
		
		//if it does, then just return it
		PolygonEdge edge = cur.GetEdgeIntersect(targetRay, this);
		
		if (edge != null)
		{
			return targetRay;
		}
		
		//next what we do is get the neighbour edge - this should be the edge that redirects us to the target, since it's just a step
		
		PolygonEdge neighbour = NavigationPolygon.GetNeighbourEdge(cur, last);
		
		//get along this edge where the intersect occurs.
		
		float dist = neighbour.GetEdgeIntersect(targetRay);
		
		// Keeps the aim point 10% clear of each edge end, so on an edge from (0,0,0) to (10,0,0)
		// an intersect at 0.02 becomes (1,0,0).
		dist = Mathf.Clamp(dist, 0.1f, 0.9f);
		
		Vector3 targetPos = neighbour.from.position + (neighbour.to.position - neighbour.from.position) * dist;
		
		return new Line(cachedTransform.position, targetPos);
		
	}
	
	
	/// <summary>
	/// Tries the farthest straight line to path[lookAhead]; if it leaves the polygon chain, retries
	/// one node closer until reaching the single step.
	/// </summary>
	Line FindLine(int currentNode, int lookAhead)
	{		
		NavigationPolygon cur = (NavigationPolygon)path[currentNode];
				
		NavigationPolygon last = (NavigationPolygon)path[lookAhead];
		
		bool lookingAtLastNode = (lookAhead == path.Count-1);
		
		bool behind = lookAhead <= currentNode;
		
		//First check by finding out if we simplify.
		
		if (lookAhead == currentNode + 1)
		{
			return FindLastStep(cur, last, lookingAtLastNode);
		}
		else
		if (behind) //if we're going behind just evaluate the line from this current AI to the target.
		{
			return new Line(cachedTransform.position, lookingAtLastNode ? target.position : cur.playerPosition);
		}		
		
		//The thing with this is, you need to reanalyze this at the next turn. i.e., you need to look at the current segment and the next.
		Line data = new Line(cachedTransform.position, lookingAtLastNode ? target.position : last.playerPosition);
		
		//next we check to make sure the lines are consistent with each other.
		//this is because the line intersect with the navmesh box could change - it doesn't mean the polygon's changed
		//visually, but it means the actual straight line path's changed. thanks triangles.
		
		while (cur != last)
		{	
			PolygonEdge prevEdge = cur.GetEdgeIntersect(data, this);
			
			if (prevEdge == null)
			{
				// Recursion ends because lookAhead drops until it is currentNode + 1, which
				// FindLastStep handles.
				return FindLine(currentNode, lookAhead - 1);
			}
			
			cur = prevEdge.polygon; //the polygon on the other side.
		}
		
		return data;
	}
	#endregion
	
	
	public Transform focus {get; private set;}
	
	public void FocusOn(GameObject go)
	{
		// Disabled navigators ignore focus requests, so a focus set while disabled is lost, not
		// queued.
		if (!this.enabled)
		{
			return;
		}
		
		focus = go.transform;
	}
	
	public void FocusOn()
	{
		if (!this.enabled)
		{
			return;
		}
		
		if (target != null)
		{
			focus = target.connectedTransform;
		}
	}
	
	public void FocusOff()
	{
		focus = null;
	}
	
	#region movementapis
	public void ApplyQueueForce(Vector3 force)
	{
		force.y = 0;
		
		externalForce += force;
	}
	
	public void ApplyRepulseForce(Vector3 force)
	{
		force.y = 0;
		
		externalForce += force;
	}
	#endregion
	
	#region Gizmos
	void OnDrawGizmos()
	{
		if (targetNavigator != null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawCube(targetNavigator.position, Vector3.one * 0.4f);
		}
		
		if (!this.enabled)
		{
			return;
		}
		
		
		if (!drawPathfindingGizmos)
		{
			return;
		}
		
		Gizmos.color = Color.yellow;
		
		if (path == null)
		{
			if (Application.isPlaying)
			{
				Gizmos.DrawSphere(cachedTransform.position, 0.5f); //debug it out.
			}
			return;
		}
		
		for (int i = 0; i < path.Count - 1; i++)
		{
			int next = i + 1;
			
			
			Gizmos.DrawLine((path[i] as NavigationPolygon).playerPosition, (path[next] as NavigationPolygon).playerPosition);
		}
		
		if (currentLine == null)
		{
			return;
		}
		
		Gizmos.color = Color.red;
		
		Gizmos.DrawLine(currentLine.origin, currentLine.destination);
		
		Gizmos.color = Color.cyan;
		
		if (focus == null)
		{
			Gizmos.DrawLine(cachedTransform.position, cachedTransform.position + _facing);
		}
		else
		if (focus != null)
		{
			Gizmos.DrawLine(cachedTransform.position - cachedTransform.right * 0.1f, focus.position);
			Gizmos.DrawLine(cachedTransform.position , focus.position);
			Gizmos.DrawLine(cachedTransform.position + cachedTransform.right * 0.1f, focus.position);
			
			GizmosUtils.DrawCircleXZ(focus.position, 1f);
		}
		
	}
	#endregion
}
