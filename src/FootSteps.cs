/*
 * Plays a random footstep for the surface under the character, chosen by the tag that a
 * SurfaceTagGetter in a parent reports, and spawns that surface's impact prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FootSteps : MonoBehaviour
{
	private SurfaceTagGetter surface;
	
	public List<SoundSet> soundSets = new List<SoundSet>(2);
	
	public GameObject stepDustPrefab;
	
	private SoundSet currentSoundSet;
	private string currentSurfaceTag;
	
	private IEnumerator Start() {
		// Waits one frame before looking up the surface getter; PlayFootstep relies on surface and
		// currentSoundSet being set here.
		yield return null;
		surface = Hierarchy.GetComponentInParents<SurfaceTagGetter>(transform);
		currentSurfaceTag = surface.currentSurfaceTag;
		GetSoundSet(currentSurfaceTag);
	}
	
	private bool allowFootsteps = true;
	
	private void DisableFootsteps () {
		allowFootsteps = false;
	}
	
	private void EnableFootsteps () {
		allowFootsteps = true;
	}
	
	public void PlayFootstep() {
		if ( soundSets.Count == 0 || allowFootsteps == false ) {
			return;
		}
		string surfaceTag = surface.currentSurfaceTag;
		// Airborne steps play nothing and keep the previous sound set.
		if ( surfaceTag == "notgrounded" ) {
			return;
		}
		if ( surfaceTag != currentSurfaceTag ) {
			GetSoundSet(surfaceTag);
		}
		
		if ( currentSoundSet.impactPrefab != null ) {
			Instantiate(currentSoundSet.impactPrefab, transform.position, transform.rotation);
		}
		
		currentSurfaceTag = surfaceTag;
		string footstep = currentSoundSet.soundIDs.PickRandom();
		// Lookup or playback failures are swallowed, so a missing clip only silences that step.
		try {
			ManagedClip clip = ManagedAudio.GetClip(footstep);
			clip.PlayOnce(gameObject);
		}
		catch {
		}
	}
	
	private void DoNothing() {}
	
	private void GetSoundSet(string tag) {
		// Look for the proper sound set
		foreach ( SoundSet set in soundSets ) {
			if ( set.surfaceTag == tag ) {
				currentSoundSet = set;
				return;
			}
		}
		// Tags without a matching set fall back to the first set; PlayFootstep's count check keeps
		// this index valid.
		currentSoundSet = soundSets[0];
	}
}
