/*
 * Runs an over-the-shoulder aim mode as a coroutine. AimImpl turns off jumping, weapon selection
 * and character switching, halves move speed, forces forward movement animations, raises look
 * sensitivity and crossfades to the ShoulderCamera with this component's distances and offsets. It
 * then waits until aiming ends and restores every setting it changed.
 */
using UnityEngine;
using System.Collections;

public class ZoomMode : MonoBehaviour {
	public float minDist = 0.79f;
	public float maxDist = 0.8f;
	public float heightOff = 1.65f;
	public float horOff = 0.4f;

	private Character _character = null;
	public Character character {
		get {
			if (_character == null) { _character = GetComponent<Character>(); }
			return _character;
		}
	}

	private ActionAxis _actionAxis = null;
	public ActionAxis actionAxis {
		get {
			if (_actionAxis == null) { _actionAxis = Hierarchy.GetComponentWithTag<ActionAxis>("ActionAxis"); }
			return _actionAxis;
		}
	}

	private GameObject _cameraSys = null;
	private GameObject cameraSys {
		get {
			if (_cameraSys == null) { _cameraSys = GameObject.FindWithTag("CameraSystem"); }
			return _cameraSys;
		}
	}

	private PlayerControl _player = null;
	private PlayerControl player {
		get {
			if (_player == null) { _player = GetComponent<PlayerControl>(); }
			return _player;
		}
	}

	public bool zoomed { get; private set; }

	public IEnumerator AimImpl() {
		// A second AimImpl started while zoomed ends at once, leaving the first one in charge.
		if (zoomed) {
			yield break;
		}

		zoomed = true;

		player._aiming = true;
		// Each Off here is keyed by this component and matched by an On with the same key after
		// the loop.
		player.allowJump.Off(this);
		player.allowWeaponSelect.Off(this);
		player.allowCharacterSwitch.Off(this);

		GetComponent<CharacterMovementAnimation>().forceForwardAnimation = true;

		// Remember settings so they can be restored afterwards
		float originalhorSensitivity = actionAxis.horizontalSensitivity;
		float originalvertSensitivity = actionAxis.verticalSensitivity;
		// Kept so the exact values come back afterwards: a move speed of 6 runs at 3 while zoomed
		// and returns to 6.
		float originalMoveSpeed = player.moveSpeed;

		player.moveSpeed = player.moveSpeed / 2f;

		player.camControl.CrossFade(cameraSys.GetComponent<ShoulderCamera>(), 0.2f, 1);

		actionAxis.horizontalSensitivity = 140f;
		actionAxis.verticalSensitivity = 140f;

		ShoulderCamera shoulderCam = cameraSys.GetComponent<ShoulderCamera>();
		shoulderCam.target = transform;
		shoulderCam.smoothCam = false;
		shoulderCam.minCamDistance = minDist;
		shoulderCam.maxCamDistance = maxDist;
		shoulderCam.heightOffset = heightOff;
		shoulderCam.horizontalOffset = horOff;

		// Stay zoomed while aiming with a raised, loaded weapon that supports zoom
		while (!player.input.GetButtonUp("Aim")
		       && character.weaponControl.currentWeapon.weaponHasZoom
		       && character.weaponControl.readyState != WeaponReadyState.lowered
		       && character.weaponControl.currentWeapon._ammunition > 0) {
			yield return null;
		}

		zoomed = false;

		player._aiming = false;
		player.allowJump.On(this);
		player.allowWeaponSelect.On(this);
		player.allowCharacterSwitch.On(this);

		GetComponent<CharacterMovementAnimation>().forceForwardAnimation = false;
		// Puts the animation speed multiplier back to 1.
		GetComponent<AnimationProperties>().MultiplyAllSpeed(1f);

		player.camControl.CrossFade((CameraScript)null, 0.2f, 1);

		actionAxis.horizontalSensitivity = originalhorSensitivity;
		actionAxis.verticalSensitivity = originalvertSensitivity;
		player.moveSpeed = originalMoveSpeed;
	}
}
