/*
 * Holds global settings: the audio mode, saved under "_audio" through EncryptedPrefs and applied
 * as sfx and music channel volumes; and fullscreen toggling between a fixed windowed size and the
 * native resolution. Load must run for a saved audio mode to take effect.
 */
using UnityEngine;

public class GameSettings {
	public enum AudioMode : int {
		on, off
	}
	
	public static AudioMode audioMode = AudioMode.on;
	public static Vector3 gravity = new Vector3( 0, -20, 0 );

	public static void Load() {
		// Defaults to on when nothing is saved.
		audioMode = (AudioMode)EncryptedPrefs.GetInt("_audio", (int)AudioMode.on);
		ApplyAudio();
	}

	static Resolution[] resolutions;
	static Resolution nativeResolution;
	static Resolution windowedResolution;
	static void GetResolutions() {
		resolutions = Screen.resolutions;
		windowedResolution = new Resolution();
		windowedResolution.width = 950;
		windowedResolution.height = 500;
		// The last entry of Screen.resolutions is taken as native; the windowed size is fixed at
		// 950 by 500.
		nativeResolution = resolutions[ resolutions.Length - 1 ];
		
		Debug.Log( "Resolutions acquired: " );
		for ( int i = 0; i < resolutions.Length; i++ ) {
			Resolution r = resolutions[ i ];
			Debug.Log( "Resolution[" + i + "] = (" + r.width + "x" + r.height + ")" );
		}
	}

	public static void ToggleFullScreen() {
		// Resolutions are read lazily, on the first toggle.
		if ( resolutions == null ) {
			GetResolutions();
		}
		if ( Screen.fullScreen ) {
			// Leaving fullscreen goes back to the windowed size.
			Screen.SetResolution( windowedResolution.width, windowedResolution.height, false );
		} else {
			// go fullscreen!
			Screen.SetResolution( nativeResolution.width, nativeResolution.height, true );
		}
	}
	
	public static AudioMode ToggleAudio() {
		// Goes through SetAudio so the new mode is both saved and applied.
		SetAudio( Arrays.CycleEnum( audioMode ) );
		return audioMode;
	}
	
	public static void SetAudio( AudioMode target ) {
		audioMode = target;
		EncryptedPrefs.Set( "_audio", ( (int)audioMode ).ToString() );
		ApplyAudio();
	}

	static void ApplyAudio() {
		Channel sfxChannel = Channels.GetChannel("sfx");
		Channel musicChannel = Channels.GetChannel("music");
		// on sets both channels to volume 1, and off sets both to 0.
		switch( audioMode ) {
			case AudioMode.on:	
				Channels.SetVolumeForChannel( sfxChannel, 1 );
				Channels.SetVolumeForChannel( musicChannel, 1 );
				break;
			case AudioMode.off:	
				Channels.SetVolumeForChannel( sfxChannel, 0 );
				Channels.SetVolumeForChannel( musicChannel, 0 );
				break;
		}
	}
}
