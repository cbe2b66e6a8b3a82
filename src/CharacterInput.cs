using UnityEngine;

/// <summary>
/// Where a character's controls come from. PlayerControl and WeaponControl read it through the
/// same calls as Unity's Input, so a human (CharacterInputPlayer) and the companion AI
/// (CharacterInputAI) can drive a character alike. The base gives no input at all.
/// </summary>
public class CharacterInput : MonoBehaviour {

	public virtual float GetAxis (string axisName)
	{
		return 0f;
	}

	public virtual float GetAxisRaw (string axisName)
	{
		return 0f;
	}

	public virtual bool GetButton (string button)
	{
		return false;
	}

	public virtual bool GetButtonDown (string button)
	{
		return false;
	}

	public virtual bool GetButtonUp (string button)
	{
		return false;
	}

	/// <summary>
	/// A world-space direction to move in, for inputs that steer directly instead of by axes.
	/// </summary>
	public virtual Vector3 GetMoveVector ()
	{
		return Vector3.zero;
	}
}
