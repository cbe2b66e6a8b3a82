/*
 * Passes every query straight to Unity's Input class, so axes and buttons come from the configured
 * input devices.
 */
using UnityEngine;

public class CharacterInputPlayer : CharacterInput {

	public override float GetAxis (string axisName)
	{
		return Input.GetAxis(axisName);
	}
	
	public override float GetAxisRaw (string axisName)
	{
		return Input.GetAxisRaw(axisName);
	}
	
	public override bool GetButtonDown (string button)
	{
		return Input.GetButtonDown(button);
	}
	
	public override bool GetButtonUp (string button)
	{
		return Input.GetButtonUp(button);
	}
	
	public override bool GetButton (string button)
	{
		return Input.GetButton(button);
	}
	
	/// <summary>
	/// Supplies no path-driven movement, unlike the AI version.
	/// </summary>
	public override Vector3 GetMoveVector ()
	{
		return Vector3.zero;
	}
}
