/*
 * Plays one voice clip at a time on this object, cleaning up the previous clip's source first. The
 * pitch is fixed per character and, with randomPitch, is drawn once in Start between minPitch and
 * maxPitch.
 */
using UnityEngine;

public class CharacterVoice : MonoBehaviour {
	public bool randomPitch = false;
	public float voicePitch = 1.0f;
	public float minPitch = 0.8f;
	public float maxPitch = 1.2f;
	
	ManagedClip currentClip;
	AudioSource currentSource;
	
	private void Start() {
		if ( randomPitch ) {
			voicePitch = Random.Range(minPitch,maxPitch);
		}
	}
	
	public void PlayVoice ( string clipID ) {
		// Empty names, which CharacterSoundCollection returns during its cooldown, play nothing
		// and leave the current clip running.
		if ( clipID == string.Empty ) {
			return;
		}
		if ( currentClip != null ) {
			currentClip.CleanUp(currentSource);
		}
		
		ManagedClip clip = ManagedAudio.GetClip(clipID);
		AudioSource source = clip.PlayOnce(gameObject);
		source.pitch = voicePitch;
		
		currentClip = clip;
		currentSource = source;
	}
}
