/*
 * Plays a random impact sound, chosen by weapon type, at a hit point. Start copies the inspector
 * list of sets into a dictionary, so OnImpact finds no set before Start has run. A weapon type
 * with no set, or a sound name with no clip, plays nothing.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class WeaponImpactSet {
	
	public WeaponType weaponType = WeaponType.melee;
	public string[] associatedImpactSounds;
	
}

public class WeaponImpact : MonoBehaviour {
	
	private Transform _trans;
	
	public List<WeaponImpactSet> impactSets = new List<WeaponImpactSet>();
	
	private Dictionary<WeaponType, WeaponImpactSet> impactDictionary = new Dictionary<WeaponType, WeaponImpactSet>();
	
	private Transform trans {
		get {
			if(_trans == null) {
				_trans = transform;
			}
			return _trans;
		}
	}
	
	void Start () {
		foreach(WeaponImpactSet set in impactSets) {
			// A weapon type listed twice makes Add throw, so each type needs exactly one set.
			impactDictionary.Add(set.weaponType,set);
		}
	}
	
	public void OnImpact (WeaponType weaponType) {
		OnImpact(weaponType,trans.position);
	}
	
	public void OnImpact (WeaponType weaponType, Vector3 impactPoint) {
		if(!impactDictionary.ContainsKey(weaponType)) {
			return;
		}
		
		WeaponImpactSet set = impactDictionary[weaponType];
		
		string impactSound = set.associatedImpactSounds.PickRandom();
		
		ManagedClip mc = ManagedAudio.GetClip(impactSound);
		
		if(mc != null) {
			mc.PlayOnce(impactPoint);
		}
		
	}
}
