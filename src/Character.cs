using UnityEngine;

// The general idea behind this is pretty simple.
// This is an aggregate script, it represents one character.
// Characters are also empty gameObjects.  Another object can be parented under them.
// All of the other scripts that are composed for a character like Health, anim stuff, AI, blah blah
// get attached to subdirectories of the model.  Any scripts left behind in the root character folder
// are because they have to be there for accessibility, render speed, and ease-of-use purposes.

// As a rule of thumb, if it doesn't need to be where it is, it should be moved the '/model' directory
// The Character aggregate script for a set of world objects is a part of the character group.
public class Character : MonoBehaviour {
	public bool debugMe = false;
	
	private CharacterMovementAnimation _movementAnimation;
	private CharacterController _controller;
	private AnimationProperties _properties;
	private Transform _trans;
	
	// We want access to these defined animations
	public CharacterAnimationSets movementAnimations;
	public CharacterAnimationSets torsoAnimations;
	
	// Easy accessors - for optimization/memory/accessibility/encapsulation/coding standards/blah
	public CharacterMovementAnimation movementAnimation {
		get {
			if ( _movementAnimation == null ) {
				_movementAnimation = GetComponentInChildren<CharacterMovementAnimation>();
			}
			return _movementAnimation;
		}
	}
	
	public CharacterController controller {
		get {
			if ( _controller == null ) {
				_controller = GetComponentInChildren<CharacterController>();
			}
			return _controller;
		}
	}
	
	public AnimationProperties properties {
		get {
			if ( _properties == null ) {
				_properties = GetComponentInChildren<AnimationProperties>();
			}
			return _properties;
		}
	}
	
	private Transform trans {
		get {
			if ( _trans == null ) {
				_trans = transform;
			}
			return _trans;
		}
	}
	
	private WeaponControl _weaponControl;
	
	public WeaponControl weaponControl {
		get {
			if ( _weaponControl == null ) {
				_weaponControl = GetComponent<WeaponControl>();
			}
			return _weaponControl;
		}
	}
		
	// Created for the falling leniency...basically the character can jump in the air
	private Timer leniencyTimer;
	public bool hasJumped = false;
	public bool _grounded = false;		// For debugging
	public bool _falling = false;		// For debugging
	
	// grounded checks the CC, and resets the "hasJumped" bool
	public bool grounded {
		get {
			// Reading grounded has a side effect: touching ground clears hasJumped.
			bool value = controller.isGrounded;
			if ( value ) {
				hasJumped = false;
			}
			return value;
		}
	}
	
	// groundedForJump returns the inverse of falling, with the leniency
	public bool groundedForJump {
		get {
			return !falling;
		}
	}
	
	// falling includes this buffer.
	public float fallingLeniency = 1.0f;
	public bool falling {
		get {
			_grounded = grounded;
			// Every grounded read restarts the leniency window, so falling turns true only after
			// fallingLeniency seconds off the ground.
			if ( grounded ) {
				leniencyTimer = new Timer(fallingLeniency);
				_falling = false;
				return false;
			}
			// Before any grounded read there is no timer, which counts as expired.
			_falling = !leniencyTimer;
			return _falling;
		}
	}
	
	public void Broadcast ( string message ) {
		Broadcast(message, null);
	}
	
	public void Broadcast ( string message , object arg ) {
		// Skips the broadcast when the GameObject has been destroyed.
		if ( gameObject == true ) {
			gameObject.BroadcastMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

}
