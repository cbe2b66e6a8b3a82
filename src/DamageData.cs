/*
 * Holds the details of one hit, all set by the constructor: weapon type, amount, the culprit
 * object and the culprit's interactor type.
 */
using UnityEngine;

public class DamageData
{
	public WeaponType weaponType;
	public float amount;
	public GameObject culprit;
	public InteractorType attackerType;

	public DamageData(WeaponType type, float amount, GameObject culprit, InteractorType culpritType)
    {
		weaponType = type;
		this.amount = amount;
		this.culprit = culprit;
		attackerType = culpritType;
	}
}
