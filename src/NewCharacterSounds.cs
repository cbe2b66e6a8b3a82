/*
 * Plays footsteps at the foot objects and voice lines on this object. Each voice list works as a
 * shuffle bag, drawing without repeats until it is empty and then refilling.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewCharacterSounds : MonoBehaviour {
	public GameObject leftFoot;
	public GameObject rightFoot;
	private Character character;
	public string[] footstepSoundClips;
	public string[] hurtSounds;
	public string[] fallOverSounds;
	public string[] attackSounds;
	public string[] jumpSounds;
	public string[] smirkSounds;
	public float voicePitch = 1.0f;
	
	/// <summary>
	/// Keyed by the array instance, so PlayVoice must receive one of the field arrays registered in
	/// Start.
	/// </summary>
	private Dictionary<string[],List<string>> copies;
	
	private void Start() {
		MakeCopy(hurtSounds);
		MakeCopy(fallOverSounds);
		MakeCopy(attackSounds);
		MakeCopy(jumpSounds);
		MakeCopy(smirkSounds);
	}
	
	private void MakeCopy(string[] soundList) {
		if ( copies == null ) {
			copies = new Dictionary<string[], List<string>>();
		}
		List<string> copy = new List<string>();
		foreach ( string sound in soundList ) {
			copy.Add(sound);
		}
		
		copies.Add(soundList, copy);
	}
	
	public void PlayFootstepSoundLeft () {
		string footstep = footstepSoundClips.PickRandom();
		ManagedAudio.GetClip(footstep).PlayOnce(leftFoot);
	}
	
	public void PlayFootstepSoundRight () {
		string footstep = footstepSoundClips.PickRandom();
		ManagedAudio.GetClip(footstep).PlayOnce(rightFoot);
	}
	
	public void PlayHurtSound () {
		PlayVoice(hurtSounds);
	}
	
	/// <summary>
	/// Charge and attack share one bag.
	/// </summary>
	public void PlayChargeSound () {
		PlayVoice(attackSounds);
	}
	
	public void PlayAttackSound () {
		PlayVoice(attackSounds);
	}
	
	public void PlayFallOverSound () {
		PlayVoice(fallOverSounds);
	}
	
	public void PlaySmirkSound () {
		if ( Random.value <= 0.5f ) {
			PlayVoice(smirkSounds);
		}
	}
	
	public void PlayJumpSound () {
		// Jump pitch varies from 0.9 to 1.1 times voicePitch; with voicePitch 1.2 that is 1.08 to
		// 1.32.
		PlayVoice(jumpSounds, 0.9f, 1.1f);
	}
	
	protected void PlayVoice ( string[] soundList ) {
		PlayVoice(soundList, 1, 1);
	}
	
	protected void PlayVoice ( string[] soundList, float minPitch, float maxPitch ) {
		// Empty lists return before the dictionary lookup.
		if ( soundList.Length == 0 ) {
			return;
		}
		List<string> sounds = copies[soundList];
		string sound = sounds.PickRandomAndRemove();
		ManagedClip clip = ManagedAudio.GetClip(sound);
		AudioSource source = clip.PlayOnce(gameObject);
		source.pitch = voicePitch * Random.Range(minPitch, maxPitch);
		
		// Refills after the last draw, so with three sounds each plays once in every three calls.
		if ( sounds.Count == 0 ) {
			foreach ( string copy in soundList ) {
				sounds.Add(copy);
			}
		}
	}
}
