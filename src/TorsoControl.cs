/*
 * Turns the character's torso each LateUpdate, while rotation is allowed, and then poses the
 * current weapon's bones. A stored facing direction comes from the move vector, or from the action
 * axis while aiming; the transform turns toward it while moving. In strafe look mode the torso
 * snaps to facing, or turns along the action axis when not aiming. WeaponControl supplies the
 * weapon and look mode through SetTargetMode. Gizmos draw the facing and, in strafe mode, the arm
 * and move directions.
 */
using UnityEngine;

public class TorsoControl : MonoBehaviour, PlayerControlInterface
{
	public PlayerWeapon currentWeapon;
	
	private Animation anim;
	
	public float leftmostRotation;
	public float rightmostRotation = 55;
	
	///<summary>
	///Deprecated.
	///</summary>
	private AnimationState walkAnimation;
	
	private Vector3 _lookDirection = Vector3.zero;
	/// <summary>
	/// Each get overwrites the cached field with control.actionForward, so the value always follows
	/// the control's current action direction.
	/// </summary>
	public Vector3 lookDirection 
	{
		get 
		{
			_lookDirection = control.actionForward;
			return _lookDirection;
		}
	}
	
	/// <summary>
	/// Any non-zero move vector counts as moving, however small.
	/// </summary>
	private bool moving { get { return control.moveVector.sqrMagnitude > 0; } }
	
	private Vector3 facing = Vector3.zero;
	
	/// <summary>
	/// Limits for the signed angle between arm forward and move direction in LookAlongActionAxis;
	/// past either limit the torso flips to face the opposite way.
	/// </summary>
	public float minAngle = -115;
	public float maxAngle = 20;
	
	private ActionAxis _actionAxis;
	
	private ActionAxis actionAxis
	{
		get 
		{
			if(_actionAxis == null)
			{
				_actionAxis = Hierarchy.GetComponentWithTag<ActionAxis>("ActionAxis");
			}
			
			return _actionAxis;
		}
	}
	
	
	private Transform _trans;
	
	private Transform trans
	{
		get 
		{
			if(_trans == null)
			{
				_trans = transform;
			}
			
			return _trans;
		}
	}
	
	private PlayerControl _control;
	
	private PlayerControl control
	{
		get 
		{
			if(_control == null)
			{
				_control = GetComponent<PlayerControl>();
			}
			
			return _control;
		}
	}
	
	// doesn't move this bone, just reports its forward vector as the aim
	// direction
	public AlignBoneWithWorldVector weaponBone;
	
	Vector3 armForward;
	Vector3 normMove;
	
	public void OnPlayerControlToggled(PlayerControlMode mode)
	{
		
	}
	
	void Start()
	{
		facing = trans.forward;
	}
	
    void SetWeapon(PlayerWeapon weapon)
    {
		currentWeapon = weapon;
    }
	
	private WeaponLookMode weaponLookMode = WeaponLookMode.free;
	
	/// <summary>
	/// WeaponControl calls this after each readiness change; the parameter shadows the field of the
	/// same name.
	/// </summary>
	public void SetTargetMode(PlayerWeapon currentWeapon, WeaponLookMode lookMode)
	{
		SetWeapon(currentWeapon);
		this.weaponLookMode = lookMode;
	}
	
	private void LateUpdate()
	{
		// Without rotation permission the whole frame is skipped, including the weapon bone
		// updates below.
		if(!control.allowRotation)
		{
			return;
		}
	
		if(Vector3.SqrMagnitude(control.moveVector) > 0)
		{
			// With no movement, facing keeps its last value, so the character holds its previous
			// heading.
			this.facing = Math.FlattenY(control.moveVector).normalized;
		}
		
		
		// This runs after the move check, so aiming overrides the movement direction.
		if(control.aiming)
		{
			this.facing = Math.FlattenY(actionAxis.forward).normalized;
		}
		
		Vector3 facing = this.facing;
		
		// Interpolate between current facing direction and new dir, if 
		// character is moving:
		if(moving == true)
		{
			// The interpolation factor is deltaTime * 10; at 60 fps that is about 0.167, covering
			// roughly a sixth of the remaining turn each frame.
			this.trans.forward = Vector3.Slerp(
				trans.forward, facing, Time.deltaTime * 10);
		}
		
		// If in strafe look mode, the lower body does not follow the upper
		// body's direction:
		if(this.weaponLookMode == WeaponLookMode.strafe)
		{

			// Strafe snaps straight to facing, replacing the Slerp result from above; the zero
			// check keeps forward from being set to a zero vector.
			if(facing != Vector3.zero)
			{
				this.trans.forward = facing;
			}
			
			// Free aim should turn to look along camera direction, 
			// unless character is aiming a weapon:
			if(!control.aiming)
				LookAlongActionAxis();
		}
		
		if(this.currentWeapon != null)
		{
			if(this.currentWeapon.alignedBones != null)
			{
				foreach(var bone in this.currentWeapon.alignedBones)
				{
					// Bones update after the torso has turned, so they aim from this frame's final
					// orientation.
					bone.ForceUpdate(lookDirection);
				}
			}
			this.currentWeapon.boneFollower.ForceUpdate();
		}
		
		
		
	}
	
	private void LookAlongActionAxis()
	{
		// Arm forward comes from weaponBone when one is assigned, otherwise from the torso's own
		// forward.
		this.armForward = Math.FlattenY(weaponBone == null? 
			this.transform.forward : this.weaponBone.forward).normalized;
		
		var mv = Math.FlattenY(control.moveVector).normalized;
		// normMove is only replaced when there is movement, so it keeps the last non-zero move
		// direction.
		if(mv.magnitude > 0)
		{
			this.normMove = Math.FlattenY(control.moveVector).normalized;
		}
		
		
		var angle = Math.SignedAngle(armForward, normMove);
		
		if(moving && weaponBone != null)
		{
			if(angle < minAngle)
			{
				trans.forward = -trans.forward;
			}
			else if(angle > 35 && angle < maxAngle)
			{
				trans.forward = Math.FlattenY(control.actionForward).normalized;
			}
			
			else if (angle > maxAngle)
			{
				trans.forward = -trans.forward;
			}
		}
		else
		{
			// When standing still or without a weapon bone, the torso faces the action direction
			// directly, unless that direction is zero.
			var actionForward = 
				Math.FlattenY(control.actionForward).normalized;
				
			if(actionForward != Vector3.zero)
			{
				trans.forward = actionForward;
			}
		}
	}
	
	private void OnDrawGizmos()
	{
		DrawGizmos(0.2f);
	}
	
	private void OnDrawGizmosSelected()
	{
		DrawGizmos(1);
	}
	
	/// <summary>
	/// Alpha scales every colour: 0.2 when unselected, 1 when selected.
	/// </summary>
	private void DrawGizmos(float alpha)
	{
		Gizmos.color = Color.green * alpha;
		
		// Ten spheres spaced 0.3 apart along facing, the last centred 2.7 units out.
		for(int i = 0; i < 10; i++)
		{
			var p = this.trans.position + this.facing.normalized * (i * 0.3f);
			Gizmos.DrawSphere(p, 0.3f);
		}
		
		if(this.weaponLookMode == WeaponLookMode.strafe)
		{
			
			Gizmos.color = Color.white * alpha;
			GizmosUtils.DrawCircleXZ(this.trans.position, 1);
			
			Gizmos.color = Color.green * alpha;
			
			Gizmos.DrawLine(this.trans.position, 
				this.trans.position + this.armForward);
			
			Gizmos.DrawSphere(this.trans.position + this.armForward, 0.05f);
			
			Gizmos.color = Color.magenta * alpha;
			Gizmos.DrawLine(this.trans.position, 
				this.trans.position + this.normMove);
			Gizmos.DrawSphere(this.trans.position + this.normMove, 0.05f);
			
		}
	}
}
