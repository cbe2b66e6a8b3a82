/*
 * Drives a non-player character by answering the CharacterInput queries from navigation and combat
 * state instead of from devices. Start links the character to its buddy and launches two
 * coroutines. One records a last safe position every 0.2 s while the character stands on a
 * navigation polygon. The other re-evaluates attackers every 0.5 s, and either starts an Attack
 * coroutine or lowers the weapon and follows the buddy. Update blends the forward vector and snaps
 * the character back to the last safe position when it leaves the mesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterInputAI : CharacterInput {
	
	private AINavigation _navigation;
	private PlayerToggling _toggling;

	[HideInInspector]
	public CharacterInputAI buddy;

	private PlayerWeapon myFirearm;

	private List<PatrolSpot> patrolSpots;

	private AINavigation navigation {
		get {
			if ( _navigation == null )
			{
				_navigation = GetComponent<AINavigation>();
			}
			return _navigation;
		}
	}
	
	private PlayerToggling toggling
	{
		get
		{
			if ( _toggling == null )
			{
				_toggling = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
			}
			return _toggling;
		}
	}
	
	/// <summary>
	/// When true, Update does nothing and the targeting coroutine only raises the weapon when a new
	/// target appears.
	/// </summary>
	public bool isActiveChar {
		get {
			return toggling.IsActiveChar(control);
		}
	}
	
	public Navigator lastKnownLocation {
		get;
		private set;
	}
	
	private Vector3 _lastSafePosition = Vector3.zero;
	/// <summary>
	/// Each assignment also moves the lastKnownLocation waypoint, creating it on the first set. A
	/// buddy with no enemy target follows that waypoint.
	/// </summary>
	private Vector3 lastSafePosition{
		get {
			return _lastSafePosition;
		}
		set {
			_lastSafePosition = value;
			if ( lastKnownLocation == null ) {
				lastKnownLocation = SimpleWaypoint.Create(transform, gameObject.name+"'s Last Known Position");
			}
			SimpleWaypoint.Relocate(lastKnownLocation, lastSafePosition);
		}
	}
	
	protected Transform _trans;	
	protected Transform trans
	{
		get
		{
			if (_trans==null)
			{
				_trans = transform;
			}
			return _trans;
		}
	}
	
	public Vector3 forward {
		get;
		private set;
	}
	
	public Vector3 right {
		get;
		private set;
	}
	
	public float distanceToTarget;
	private bool _closeEnough = false;
	/// <summary>
	/// Hysteresis on the squared horizontal distance to the navigation target: the flag turns on
	/// below min and off only beyond max. With no enemy target and the default follow distances,
	/// the character stops within 3 units and does not move again until its goal is more than 10
	/// away. With an enemy target the band is 1 to 2. No navigation target counts as in position.
	/// </summary>
	private bool inPosition {
		get {
			if ( navigation.targetNavigator == null) {
				return true;
			}
			
			
			Vector3 thisFlattenedPosition = Math.FlattenY(trans.position);
			Vector3 targetPosition = Math.FlattenY(navigation.targetNavigator.connectedGameObject.transform.position);
			float distance = (thisFlattenedPosition - targetPosition).sqrMagnitude;
			// Holds the squared distance, not the distance.
			distanceToTarget = distance;
			float min = (target == null) ? minimumFollowDistance : 1.0f;
			float max = (target == null) ? maximumFollowDistance : 2.0f;
			if ( _closeEnough == false ) {
				if ( distance < (min*min) ) {
					// This guy's close enough
					_closeEnough = true;
				}
			}
			else if ( _closeEnough == true ) {
				if ( distance > (max*max) ) {
					_closeEnough = false;
				}
			}
			return _closeEnough;
		}
	}
	
	private float axisHorizontal = 0.0f;
	private float axisVertical = 0.0f;
	
	private PlayerControl _control;
	
	private PlayerControl control {
		get {
			if ( _control == null ) {
				_control = GetComponent<PlayerControl>();
			}
			return _control;
		}
	}
	
	private WeaponControl _weaponControl;
	
	private WeaponControl weaponControl {
		get {
			if ( _weaponControl == null ) {
				_weaponControl = GetComponent<WeaponControl>();
			}
			return _weaponControl;
		}
	}
	
	
	private PlayerEyesAndRange _eyes;
	
	private PlayerEyesAndRange eyes {
		get {
			if ( _eyes == null ) {
				_eyes = GetComponent<PlayerEyesAndRange>();
			}
			return _eyes;
		}
	}
	
	private AITargetPicker _targetPicker;
	private AITargetPicker targetPicker {
		get {
			if ( _targetPicker == null ) {
				_targetPicker = Hierarchy.GetComponentWithTag<AITargetPicker>("EnemyTargetPicker");
			}
			return _targetPicker;
		}
	}
	
	private List<AIObject> attackers {
		get {
			return targetPicker.GetAttackersFor(eyes);
		}
	}
	
	private bool buddyUnderAttack {
		get {
			if ( buddy == null ) {
				hijIsInGevaar = false;
				return false;
			}
			hijIsInGevaar = buddy.underAttack;
			return buddy.underAttack;
		}
	}
	
	public bool ikBenInGevaar = false;
	public bool hijIsInGevaar = false;
	
	/// <summary>
	/// Queries the target picker on every read and also stores the result in ikBenInGevaar.
	/// </summary>
	public bool underAttack {
		get {
			ikBenInGevaar = attackers.Count > 0;
			return ikBenInGevaar;
		}
	}
	
	private bool shouldAttack {
		get {
			return underAttack || buddyUnderAttack;
		}
	}
	
	/// <summary>
	/// Nearest attacker by squared distance, skipping null entries; null when there are no
	/// attackers.
	/// </summary>
	public AIObject GetClosestAttacker() {
		AIObject closest = null;
		if ( underAttack == false ) {
			return closest;
		}
		float closestDistance = float.PositiveInfinity;
		foreach ( AIObject attacker in attackers ) {
			if ( attacker == null ) {
				continue;
			}
			float distance = (attacker.transform.position - trans.position).sqrMagnitude;
			if ( distance < closestDistance ) {
				closestDistance = distance;
				closest = attacker;
			}
		}
		return closest;
	}
	
	public AIObject target;
	public AIObject lastTarget;
	
	private AIObject primaryTarget;
	private AIObject secondaryTarget;
	
	/// <summary>
	/// Cover spots count only within 20 units of the buddy; targets count only within 15 horizontal
	/// units.
	/// </summary>
	private readonly float coverRange = 20.0f;
	private readonly float fireRange = 15.0f;
	
	public float minimumFollowDistance = 3.0f;
	public float maximumFollowDistance = 10.0f;

	private void Awake() {
		// If several weapons are firearms, the last one in the list becomes myFirearm.
		foreach ( PlayerWeapon pw in weaponControl.weapons ) {
			if ( pw.weaponType == WeaponType.firearm ) {
				myFirearm = pw;
			}
		}
		
		patrolSpots = Hierarchy.GetComponentsWithTag<PatrolSpot>();
	}

	private void Start() {
		lastSafePosition = trans.position;
		navigation.SetSpeeds(1f, 1f);
		// With companions allowed, buddy becomes the other of the main character and the
		// companion; otherwise it is left as it is.
		if ( toggling.allowCompanion ) {
			if ( toggling.mainCharacter == control ) {
				buddy = toggling.companion.GetComponent<CharacterInputAI>();
			}
			else if ( toggling.companion == control ) {
				buddy = toggling.mainCharacter.GetComponent<CharacterInputAI>();
			}
		}
		StartCoroutine("CheckValidPosition");
		StartCoroutine("DetermineMostImportantAttacker");
	}
	
	// Find out if the player has walked off the edge.  ...this happens.
	private System.Collections.IEnumerator CheckValidPosition() {
		while ( true ) {
			NavigationPolygon polygon = navigation.currentPolygon;
			
			if ( polygon != null ) {
				lastSafePosition = trans.position;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public void Enable(Navigator target) {
		navigation.targetNavigator = target;
		navigation.enabled = true;
		navigation.FocusOn(target.connectedGameObject);
		this.target = null;
		lastTarget = null;
	}
	
	public void Disable() {
		navigation.targetNavigator = null;
		navigation.enabled = false;
		navigation.FocusOff();
		target = null;
		lastTarget = null;
	}
	
	/// <summary>
	/// Only the Horizontal and Vertical axes carry values; every other axis reads zero and every
	/// button reads false.
	/// </summary>
	public override float GetAxis (string axisName)
	{
		if (axisName=="Horizontal")
		{
			return axisHorizontal;
		}
		
		if (axisName=="Vertical")
		{
			return axisVertical;
		}
		
		return 0.0f;
	}
	
	public override float GetAxisRaw (string axisName)
	{
		return 0.0f;
	}
	
	public override bool GetButtonDown (string button)
	{
		return false;
	}
	
	public override bool GetButtonUp (string button)
	{
		return false;
	}
	
	public override bool GetButton (string button)
	{
		return false;
	}
	
	/// <summary>
	/// Moves along the navigation path until inPosition reports arrival; an unreachable target
	/// gives no movement.
	/// </summary>
	public override Vector3 GetMoveVector ()
	{
		if ( !inPosition && navigation.targetReachable ) {
			return navigation.travelDirection;
		}
		return Vector3.zero;
	}
	
	private void Update() {
		if ( isActiveChar ) {
			return;
		}
		UpdateAxes();
		// Emergency
		if ( navigation.currentPolygon == null ) {
			// Uses the position last recorded on a polygon, which starts as the position set in
			// Start.
			trans.position = lastSafePosition;
		}
	}
	
	private System.Collections.IEnumerator DetermineMostImportantAttacker() {
		yield return null;
		while ( true ) {
			
			// When neither side is attacked, primaryTarget and secondaryTarget keep their values
			// from the previous pass.
			if ( underAttack ) {
				primaryTarget = GetClosestAttacker();
				// Without a buddy (no companion allowed) there is no secondary target.
				secondaryTarget = buddy != null ? buddy.GetClosestAttacker() : null;
			}
			else if ( buddyUnderAttack ) {
				primaryTarget = buddy.GetClosestAttacker();
				secondaryTarget = GetClosestAttacker();
			}
			
			target = DetermineBestTarget();
			
			// While the player controls this character, a newly appearing target only raises a
			// lowered weapon. Clearing target ends any running Attack loop, which needs
			// this.target to match, and the check repeats on the next frame instead of after 0.5
			// s.
			if ( isActiveChar ) {
				if ( lastTarget == null && target != null ) {
					if ( weaponControl.weaponState == WeaponReadyState.lowered ) {
						weaponControl.ForceWeaponReadiness(WeaponReadyState.raised);
					}
				}
				lastTarget = target;
				target = null;
				yield return null;
				continue;
			}
			
			// Acts when the target changed, when both are null (so every idle pass reissues
			// lower-and-follow), or when the same target has died.
			if ( target != lastTarget ||
				( target == null && lastTarget == null ) ||
				( target == lastTarget && target != null && target.state == AIState.dead)
			) {
				if ( target == null || target.state == AIState.dead ) {
					// Neither one is in danger, lower their weapons and avoid.
					Lower();
					navigation.FocusOff();
					if ( buddy != null ) {
						navigation.FocusOn(buddy.gameObject);
						navigation.targetNavigator = buddy.lastKnownLocation;
					}
				}
				else {
					// With no previous target, focus is cleared here so Attack's wait for a null
					// focus can finish. With a previous target, the old Attack clears focus itself
					// once this.target no longer matches it.
					if ( lastTarget == null ) {
						navigation.FocusOff();
					}
					StartCoroutine(Attack(target));
				}
				lastTarget = target;
			}
			
			yield return new WaitForSeconds(0.5f);
		}		
	}
	
	/// <summary>
	/// Primary wins if it is within fire range of this character or its buddy; otherwise secondary,
	/// under the same test; otherwise null.
	/// </summary>
	private AIObject DetermineBestTarget() {
		if ( primaryTarget != null ) {
			if ( TargetInRange(primaryTarget, trans.position) || (buddy != null && TargetInRange(primaryTarget, buddy.trans.position))) {
				return primaryTarget;
			}
		}
		
		if ( secondaryTarget != null ) {
			if ( TargetInRange(secondaryTarget, trans.position) || (buddy != null && TargetInRange(secondaryTarget, buddy.trans.position))) {
				return secondaryTarget;
			}
		}
		
		return null;
	}
	
	private bool TargetInRange(AIObject targ, Vector3 fromPosition) {
		// Compares the squared horizontal distance with 225, so height is ignored: a target 12
		// units away and 20 units above gives 144 and is in range.
		return ((Math.FlattenY(targ.transform.position - fromPosition)).sqrMagnitude < (fireRange*fireRange));
	}
	
	/// <summary>
	/// target is the parameter and this.target is the field chosen by the targeting coroutine. The
	/// loop runs only while both match and the focus still points at this target.
	/// </summary>
	private System.Collections.IEnumerator Attack(AIObject target) {
		// wait till focus goes away
		while ( navigation.focus != null ) {
			yield return null;
		}
		if ( target == null ) {
			yield break;
		}
		navigation.FocusOn(target.gameObject);
		// We chose to attack, not because we were fired at
		Reposition();
		
		// Repositions every 3 s and fires every frame during a 0.5 s burst, then pauses 1 s, so a
		// burst starts about every 1.5 s.
		Timer positionTimer = new Timer(3);
		Timer burstTimer = new Timer(0.5f);
		
		while ( this.target == target && navigation.focus == target.transform) {
			if ( target.state == AIState.dead ) {
				target = null;
				break;
			}
			if ( positionTimer.expired ) {
				Reposition();
				positionTimer = new Timer(3);
			}
			
			if ( !burstTimer.expired ) {
				ReadyWeapon();
				if ( weaponControl.weaponState == WeaponReadyState.raised ) {
					Shoot();
				}
			}
			else {
				yield return new WaitForSeconds(1.0f);
				burstTimer = new Timer(0.5f);
			}
			yield return null;
			
		}
		
		navigation.FocusOff();
	}
	
	private void Reposition() {
		// With no usable spot, the previous navigation target is kept.
		PatrolSpot spot = GetSpot();
		
		if ( spot != null ) {
			navigation.targetNavigator = spot;
		}
	}
	
	private void ReadyWeapon() {
		// Ready mah GUN
		if ( weaponControl.currentWeapon.ammunition <= 0 ) {
			if ( weaponControl.weaponState != WeaponReadyState.lowered ) {
				weaponControl.ForceWeaponReadiness(WeaponReadyState.lowered);
			}
		}
		else {
			if ( weaponControl.currentWeapon != myFirearm ) {
				weaponControl.SelectWeapon(myFirearm);
			}
			if ( weaponControl.weaponState != WeaponReadyState.raised ) {
				weaponControl.ForceWeaponReadiness(WeaponReadyState.raised);
			}
		}
	}
	
	private void Shoot() {
		if ( target != null && weaponControl.currentWeapon.ammunition > 0 ) {
			weaponControl.Attack();
		}
	}
	
	private void Lower() {
		if ( weaponControl.weaponState != WeaponReadyState.lowered ) {
			weaponControl.ForceWeaponReadiness(WeaponReadyState.lowered);
		}
	}
	
	private void UpdateAxes() {
		if ( target != null ) {
			// With a target, forward blends toward the unnormalized flat direction to it;
			// otherwise it blends toward the normalized travel direction, and right is updated
			// only in that branch. At 60 fps the blend factor is about 5/60 ≈ 0.083 per frame.
			Vector3 dir = (Math.FlattenY(target.transform.position - trans.position));
			forward = Vector3.Lerp(forward, dir, Time.deltaTime*5.0f);
		}
		else {
			forward = Vector3.Slerp(forward, navigation.travelDirection.normalized, Time.deltaTime*5.0f);
			right = Vector3.Cross(control.myForward, Vector3.up);
		}
	}
	
	/// <summary>
	/// A spot qualifies if it lies on a polygon within 20 units of the buddy, its polygon shares no
	/// blockLayers bit with this character's travelLayers, and A* finds a path to it. One
	/// qualifying spot is picked at random, or null when none qualify.
	/// </summary>
	private PatrolSpot GetSpot() {
		List<PatrolSpot> potentialSpots = new List<PatrolSpot>();
		foreach ( PatrolSpot spot in patrolSpots ) {
			if ( spot.currentPolygon != null ) {
				float distance = (buddy.trans.position - spot.transform.position).sqrMagnitude;
				if ( distance < (coverRange * coverRange) ) {
					// See if it's on our navmesh layer and...
					if ( (spot.currentPolygon.blockLayers & navigation.travelLayers) > 0 ) {
						continue;
					}
					if ( AINavigation.aStar.GetPath(navigation.currentPolygon,spot.currentPolygon, navigation) == null ) {
						continue;
					}
					potentialSpots.Add(spot);
				}
			}
		}
		if ( potentialSpots.Count > 0 ) {
			return Arrays.PickRandom(potentialSpots);
		}
		return null;
	}
	
	void OnDrawGizmos () {
		DrawGizmos (0.4f);
	}
	
	void OnDrawGizmosSelected () {
		DrawGizmos (1f);
	}
	
	/// <summary>
	/// Alpha is 0.4 normally and 1 when selected. The travel circle and line are drawn only while
	/// the component is enabled.
	/// </summary>
	void DrawGizmos (float alpha) {
		Gizmos.color = Color.green*alpha;
		GizmosUtils.DrawRingXZ (lastSafePosition, 0.5f, 0.7f);
		if ( lastKnownLocation != null ) {
			Gizmos.color = Color.red;
			Gizmos.DrawSphere (lastKnownLocation.position, 0.3f);
		}
		
		if ( enabled == false ) {
			return;
		}
		
		Gizmos.color = Color.green*alpha;
		GizmosUtils.DrawCircleXZ (transform.position, 5);
		Vector3 linePosition = transform.position + navigation.travelDirection.normalized*5;
		Gizmos.DrawLine(transform.position, linePosition);
	}
}
