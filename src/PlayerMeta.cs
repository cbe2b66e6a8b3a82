/*
 * Holds a set of input gates. Each gate records which components block it and counts as allowed
 * only while no blockers are recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMeta : MonoBehaviour
{
	// to block inputs
	[System.Serializable]
	public class Allower {
		List<MonoBehaviour> callers = new List<MonoBehaviour>();

		public void Allow( MonoBehaviour caller )
		{
			// first caller to block blocks rest until all allow it again
			if( callers.Contains( caller ) ) callers.Remove( caller );
		}
		
		public void Block( MonoBehaviour caller )
		{
			// Duplicates are kept, and Allow removes one entry per call. After Block(a) twice and
			// Allow(a) once, one entry remains and the gate stays blocked.
			callers.Add( caller );
		}

		public bool allowed { get { return callers.Count == 0; } }
	}

	public Allower allowMovement = new Allower();
	public Allower allowJump = new Allower();
	public Allower allowPushback = new Allower();
	public Allower allowRotate = new Allower();
	public Allower allowAttack = new Allower();
	public Allower allowWeaponSelect = new Allower();
	public Allower allowCharacterSwitch = new Allower();

	public Allower allowBlock = new Allower();

	public Allower allowInput = new Allower();
	public Allower allowRotation = new Allower();
	public Allower allowZoom = new Allower();
}
