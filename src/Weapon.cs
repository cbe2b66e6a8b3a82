/*
 * Base weapon component: it finds its owning CharacterStatus in the parent hierarchy when first
 * needed, and builds damage records from weaponType and damage. Subclasses override the draw,
 * holster, raise and lower hooks, which do nothing here.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public WeaponType weaponType;
	
	public float damage = 10;	// base damage
	
	private CharacterStatus _ownerStatus;
	
	// Find the owner of this weapon
	protected CharacterStatus ownerStatus {
		
		get 
		{
			// The parent search repeats on each access until an owner is found.
			if(!_ownerStatus)
			{
				_ownerStatus = 
					Hierarchy.GetComponentInParents<CharacterStatus>(
						this.transform);
			}
			
			return _ownerStatus;
		}
		
	}

	public virtual void DoDamage(CharacterStatus stat)
	{
		// Without an owner, the damage source is this object and its type is hazard.
		stat.Damage(new DamageData(this.weaponType, 
			this.damage, (ownerStatus? 
				ownerStatus.gameObject : this.gameObject), 
			ownerStatus? 
				ownerStatus.interactorType : InteractorType.hazard));
	}
	
	protected virtual void OnDeath()
	{
		var colliders = GetComponentsInChildren<Collider>();
		
		foreach (var collider in colliders)
		{
			collider.enabled = false;
		}
	}
	
	public virtual void OnHolsterWeapon(){}
	
	public virtual void OnDrawWeapon(){}
	
	public virtual void OnRaiseWeapon(){}
	
	public virtual void OnLowerWeapon(){}
}
