/*
 * Holds the four limb CombatColliders and toggles each one's lethal flag, so damage from each fist
 * and foot can be switched on and off separately. Every setter skips a limb left unassigned.
 */
using UnityEngine;

public class AIMeleeWeapon : Weapon
{
	public CombatCollider rightFist;
	public CombatCollider leftFist;
	
	public CombatCollider rightFoot;
	public CombatCollider leftFoot;
	
	/// <summary>
	/// SetAllUnlethal is not reached by the SetUnlethal broadcast, whose name differs.
	/// </summary>
	private void SetAllUnlethal()
	{
		// Unity's bool conversion on the component also treats destroyed colliders as missing.
		if(rightFist)
			rightFist.lethal = false;
		if(leftFist)
			leftFist.lethal = false;

		if(rightFoot)
			rightFoot.lethal = false;
		if(leftFoot)
			leftFoot.lethal = false;
	}

	private void SetLethalRightFist()
	{
		if(rightFist)
			rightFist.lethal = true;
	}
	private void SetUnlethalRightFist()
	{
		if(rightFist)
			rightFist.lethal = false;
	}
	private void SetLethalLeftFist()
	{
		if(leftFist)
			leftFist.lethal = true;
	}
	private void SetUnlethalLeftFist()
	{
		if(leftFist)
			leftFist.lethal = false;
	}
	
	private void SetLethalRightFoot()
	{
		if(rightFoot)
			rightFoot.lethal = true;
	}
	private void SetUnlethalRightFoot()
	{
		if(rightFoot)
			rightFoot.lethal = false;
	}
	private void SetLethalLeftFoot()
	{
		if(leftFoot)
			leftFoot.lethal = true;
	}
	private void SetUnlethalLeftFoot()
	{
		if(leftFoot)
			leftFoot.lethal = false;
	}
}
