using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so this component has no behaviour.
/// </summary>
public class EnemyMeleeWeapon : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
