/*
 * Passes a named message on to the weapon and all of its children, and it is not an error if
 * nothing receives it.
 */
using UnityEngine;

public class ForwardToWeapon : MonoBehaviour
{
	public Weapon weapon;	
	
	void SendToWeapon(string message)
	{
		weapon.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
