/*
 * CharacterSoundCollection hands out clip names in random order without repeats, gated by a
 * cooldown and a play chance, and returns an empty string when nothing should play.
 * CharacterSounds routes attack, death and hurt requests through the CharacterVoice it fetches in
 * Start, which ignores empty names.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterSoundCollection {
	public List<string> soundClips = new List<string>();
	private Timer timer;
	public float playOdds = 1.0f;
	public float coolDown = 0.5f;
	
	private List<string> available = new List<string>();
	private List<string> used = new List<string>();
	
	public string GetClipName() {
		// No clip while the cooldown runs; before the first clip there is no cooldown.
		if ( timer ) {
			return string.Empty;
		}
		// With playOdds 0.25, about three calls in four return empty; the default of 1.0 never
		// fails. The cooldown starts only once a clip is chosen.
		if ( Random.value > playOdds ) {
			return string.Empty;
		}
		timer = new Timer(coolDown);
		// Each pick leaves available for used, and available is refilled only when empty, so no clip
		// repeats before all have played.
		if ( available.Count == 0 ) {
			foreach ( string clip in soundClips ) {
				available.Add(clip);
				// Removing the refilled clips keeps used limited to the clips drawn since the last
				// refill.
				if ( used.Contains(clip) ) {
					used.Remove(clip);
				}
			}
		}
		string clipName = available.PickRandomAndRemove();
		used.Add(clipName);
		return clipName;
	}
	
}


public class CharacterSounds : MonoBehaviour {
	
	public CharacterSoundCollection attackSounds;
	public CharacterSoundCollection deathSounds;
	public CharacterSoundCollection hurtSounds;
	public CharacterSoundCollection weaponSounds;
	public CharacterSoundCollection jumpSounds;
	public CharacterSoundCollection impactSounds;
	public CharacterSoundCollection blockSounds;
	
	private Timer hurtTimer;
	
	public float minimumTimeBetweenHurt = 0.3f;
	public float maximumTimeBetweenHurt = 0.5f;
	public bool soundsEnabled = true;
	
	public CharacterVoice voice;
		
	public void PlayAttackSound() {
		voice.PlayVoice(attackSounds.GetClipName());
	}
	
	public void PlayDeathSound() {
		voice.PlayVoice(deathSounds.GetClipName());
	}
	
	public void PlayHurtSound() {
		voice.PlayVoice(hurtSounds.GetClipName());
	}
	
	public void PlayJumpSound() {
	}
	
	public void PlayWeaponSound() {
	}
	
	public void PlayImpactSound() {
	}
	
	public void PlayBlockSound() {
	}
	
	private void Start() {
		voice = GetComponent<CharacterVoice>();
	}
	
	/// <summary>
	/// Plays one random ID at the character's position with the given chance. Any exception from
	/// lookup or playback is caught and logged as a missing sound.
	/// </summary>
	public void PlayRandomFromList(List<string> sounds, float odds) {
		if ( soundsEnabled == false ) {
			return;
		}
		if ( sounds.Count > 0 ) {
			if ( Random.value < odds ) {
				string soundID = sounds.PickRandom();
				try {
					ManagedClip toPlay = ManagedAudio.GetClip(soundID);
					toPlay.PlayOnce(transform.position);
				}
				catch {
					Debug.Log("Sound '"+soundID+"' was not found");
				}
			}
		}
	}
}
