/*
 * Cannon weapon that damages every living character whose collider is in a given list, and
 * switches its impact collider between lethal and harmless.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonWeapon : Weapon
{
    public CombatCollider cannonImpact;

    public void DoDamageInRange(List<Collider> targets)
    {
        foreach(Collider c in targets)
        {
            // Colliders that belong to no CharacterStatus are skipped, as are characters already
            // at zero health.
            CharacterStatus pStatus = Hierarchy.GetComponentInParents<CharacterStatus>(c.transform);
            if (pStatus != null && pStatus.health > 0)
                DoDamage(pStatus);
        }
    }
    
    public void SetLethalCollider()
    {
        cannonImpact.lethal = true;
    }
    
    public void SetUnlethalCollider()
    {
        cannonImpact.lethal = false;
    }
}
