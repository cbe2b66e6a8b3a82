using UnityEngine;

/// <summary>
/// How a hero's body follows a weapon: free turns with the movement, strafe keeps facing the aim
/// so that the legs may walk sideways.
/// </summary>
public enum WeaponLookMode {
	free,
	strafe
}
