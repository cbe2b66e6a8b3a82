/*
 * Returns the inspector-set multiplier for a weapon type; WeaponType.none and any type without its
 * own case give 1.
 */
using UnityEngine;

public class CharacterDamageModifier : MonoBehaviour {
	public float modifier_melee = 1;
	public float modifier_firearm = 1;
	public float modifier_explosion = 1;
	
	public float GetModifierForDamageType(WeaponType weaponType)
	{
		switch (weaponType)
		{
		case WeaponType.none:
			return 1;
		case WeaponType.melee:
			return modifier_melee;
		case WeaponType.firearm:
			return modifier_firearm;
		case WeaponType.explosion:
			return modifier_explosion;
		default:
			return 1;
		}
	}
}
