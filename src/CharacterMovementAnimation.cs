/*
 * Picks a movement animation every frame from how far this object's local position moved since the
 * previous frame, and plays it through the character's movementAnimations. Start caches the
 * starting position, decides whether jumps are handled here, shows the idle animation and launches
 * CheckState. CheckState loops forever: it measures the displacement, classifies speed and
 * direction, then takes its name from a hold count, a one-shot forced name or FindAnimation. The
 * animation is only touched when that name differs from the last one, or when movementAnimations
 * reports a mode change since this component last asked.
 */
using UnityEngine;
using System.Collections;

public class CharacterMovementAnimation : MonoBehaviour {
	// Convenient separation of movement animation
	public enum MovementType { none, idle, walk, run };
	public enum HorizontalDirection { none, forward, backward, right, left };
	public enum VerticalDirection { none, up, down	};

	protected MovementType currentType;
	protected HorizontalDirection currentDirectionH;
	protected VerticalDirection currentDirectionV;

	public MovementType movementType { get { return currentType; } }
	public HorizontalDirection horizontalDirection { get { return currentDirectionH; } }
	public VerticalDirection verticalDirection { get { return currentDirectionV; } }

	protected Character character;

	protected Transform _trans;
	protected Transform trans {
		get {
			if (_trans == null) { _trans = transform; }
			return _trans;
		}
	}

	protected AudioSource sndsrc_move;

	public string walkAnimation;
	public string walkBackAnimation;
	public string runAnimation;
	public string runBackAnimation;
	public string strafeLeftAnimation;
	public string strafeRightAnimation;
	public string idleAnimation;
	public string jumpUpAnimation;
	public string fallDownAnimation;

	/// <summary>
	/// Raw displacement over one frame, not yet divided by time; FindType divides by Time.deltaTime
	/// to turn it into a speed.
	/// </summary>
	protected Vector3 velocityVector;
	public Vector3 velocity { get { return velocityVector; } }

	protected string currentAnimation = string.Empty;

	/// <summary>
	/// Speed cutoffs in units per second: below idleThreshold is idle, below walkThreshold is walk,
	/// anything else is run.
	/// </summary>
	public float idleThreshold = 0.1f;
	public float walkThreshold = 2f;
	/// <summary>
	/// Cutoff for the dot product between facing and horizontal move direction, used to tell
	/// forward or backward from sideways.
	/// </summary>
	public float strafeThreshold = 0.7f;

	protected Vector3 pos;

	[HideInInspector] public bool allowStrafe = true;
	public bool forceForwardAnimation = false;

	protected string forcedAnimation = string.Empty;

	private Vector3 moveDirection = Vector3.forward;

	/// <summary>
	/// Counted down by one on each enabled CheckState pass.
	/// </summary>
	private int holdFrames = 0;
	private bool hasJump = false;

	// Set to true to make jump animations be handled by this script; set to false to do it manually
	public bool manageJump {
		get {
			return hasJump;
		}
		set {
			hasJump = value;
		}
	}

	// Use this for initialization
	void Start() {
		character = GetComponentInChildren<Character>();
		pos = trans.localPosition;
		// Jumps are handled here only when both jump names are set; manageJump can change this
		// later.
		hasJump = !string.IsNullOrEmpty(jumpUpAnimation) && !string.IsNullOrEmpty(fallDownAnimation);

		// Get default on the screen ASAP so fight animations aren't messy
		character.movementAnimations.CrossFade(idleAnimation);
		StartCoroutine("CheckState");
	}

	private void ResetAll() {
		gameObject.GetComponentInChildren<Animation>().Stop();
	}

	// Prevent the CheckState coroutine from doing anything for *frames* frames
	public void Hold(int frames) {
		// While frames remain, CheckState picks an empty name, so the current animation is blended
		// down to zero weight rather than frozen.
		holdFrames = frames;
	}

	IEnumerator CheckState() {
		// Akin to LateUpdate, without the worries about execution order
		while (true) {
			// Mathy stuffs
			Vector3 newPos = trans.localPosition;

			velocityVector = newPos - pos;

			currentType = FindType();
			currentDirectionH = FindDirectionHorizontal();
			currentDirectionV = FindDirectionVertical();

			string correctAnimation = string.Empty;
			// When disabled, the name stays empty and hold frames are not counted down.
			if(enabled)
			{
				if (holdFrames > 0) {
					holdFrames--;
				}
				else if (forcedAnimation != string.Empty) {
					correctAnimation = forcedAnimation;
					forcedAnimation = string.Empty;
				}
				else {
					correctAnimation = FindAnimation();
				}
			}

			// See if we need to change the animation
			if (correctAnimation != currentAnimation
			    || character.movementAnimations.Changed(this)) {
				// A name whose state lookup comes back null is treated as no animation.
				if (character.movementAnimations[correctAnimation] == null) {
					correctAnimation = string.Empty;
				}

				// An empty name fades the previous animation to zero weight instead of stopping
				// it.
				if (correctAnimation == string.Empty) {
					if (!string.IsNullOrEmpty(currentAnimation))
						character.movementAnimations.Blend(currentAnimation, 0f);
				}
				else {
					character.movementAnimations.CrossFade(correctAnimation);
				}

				currentAnimation = correctAnimation;
			}

			pos = newPos;

			yield return null;
		}
	}
	
	private MovementType FindType() {
		// For example, a displacement of 0.05 in a 0.02 second frame is 2.5, which is not below
		// walkThreshold 2, so it counts as run.
		float speed = velocityVector.magnitude / Time.deltaTime;

		if (speed < idleThreshold) {
			return MovementType.idle;
		}
		else if (speed < walkThreshold) {
			return MovementType.walk;
		}
		else {
			return MovementType.run;
		}
	}

	private HorizontalDirection FindDirectionHorizontal() {
		// Height is ignored; horizontal movement shorter than 0.01 counts as none.
		if (velocityVector.FlattenY().sqrMagnitude < 0.0001f) {
			return HorizontalDirection.none;
		}

		moveDirection = velocityVector.FlattenY().normalized;

		float dot = Vector3.Dot(trans.forward, moveDirection);
		// With strafing off the cutoff is -1, so every direction counts as forward except one
		// exactly opposite the facing. With 0.7, moving 45 degrees off forward gives a dot of
		// about 0.707 and stays forward, while 90 degrees gives 0 and falls through to the left or
		// right test.
		float threshold = allowStrafe ? strafeThreshold : -1f;

		if (dot > threshold) {
			return HorizontalDirection.forward;
		}

		if (dot < -threshold) {
			return HorizontalDirection.backward;
		}

		dot = Vector3.Dot(trans.right, moveDirection);

		if (dot > 0f) {
			return HorizontalDirection.right;
		}

		return HorizontalDirection.left;
	}

	private VerticalDirection FindDirectionVertical() {
		// Vertical movement under 0.01 per frame counts as none.
		if (Mathf.Abs(velocityVector.y) < 0.01f) {
			return VerticalDirection.none;
		}

		if (velocityVector.y > 0f) {
			return VerticalDirection.up;
		}

		return VerticalDirection.down;
	}

	private string FindAnimation() {
		string anim = string.Empty;

		// Idle takes priority over the grounded and airborne checks.
		if (currentType == MovementType.idle) {
			anim = idleAnimation;
		}
		else if (!character.falling && character.groundedForJump) {
			if (currentDirectionH == HorizontalDirection.forward) {
				if (currentType == MovementType.walk) {
					anim = walkAnimation;
				}
				else if (currentType == MovementType.run) {
					anim = runAnimation;
				}
			}
			else if (currentDirectionH == HorizontalDirection.backward) {
				// forceForwardAnimation plays the run animation for backward and sideways movement
				// at any non-idle speed.
				if (forceForwardAnimation) {
					anim = runAnimation;
				}
				else if (currentType == MovementType.walk) {
					anim = walkBackAnimation;
				}
				else if(currentType == MovementType.run) {
					anim = runBackAnimation;
				}
			}
			else if (currentDirectionH == HorizontalDirection.right) {
				if (forceForwardAnimation) {
					anim = runAnimation;
				}
				else if(currentType == MovementType.walk) {
					anim = strafeRightAnimation;
				}
				else if(currentType == MovementType.run) {
					anim = strafeRightAnimation;
				}
			}
			else if (currentDirectionH == HorizontalDirection.left) {
				if (forceForwardAnimation) {
					anim = runAnimation;
				}
				else if(currentType == MovementType.walk) {
					anim = strafeLeftAnimation;
				}
				else if (currentType == MovementType.run) {
					anim = strafeLeftAnimation;
				}
			}
			else {
				anim = idleAnimation;
			}
		}
		else if (hasJump) {
			if (currentDirectionV == VerticalDirection.up) {
				anim = jumpUpAnimation;
			}
			else {
				anim = fallDownAnimation;
			}
		}
		else {
			// Reached only when hasJump is false, so this gives an empty name and CheckState fades
			// out the current animation.
			anim = string.IsNullOrEmpty(fallDownAnimation) || !hasJump ? string.Empty : fallDownAnimation;
		}
		
		return anim;
	}

	/// <summary>
	/// Used on the next enabled pass with no hold left, for that single frame only; the pass after
	/// that goes back to FindAnimation.
	/// </summary>
	public void ForceAnimation(string anim) {
		forcedAnimation = anim;
	}
}
