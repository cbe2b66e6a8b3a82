/*
 * Serves as the front end of the in-game HUD. Game code reports character switches, weapons, ammo,
 * health, score and hits, and the HUD forwards each report to its panel components or fades its
 * own icons. activeCharacter, set by SwitchChar, decides whether weapon changes also flash the
 * weapon name. Hit flashes and weapon-name fades run as coroutines on this component.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HUD : MonoBehaviour {
	Translator _translator;
	/// <summary>
	/// Fetched on first use and then cached.
	/// </summary>
	Translator translator {
		get {
			if( _translator == null ) {
				_translator = Localization.GetTranslator ();
			}
			return _translator;
		}
	}

	public enum Character {
		Unknown,
		Sherlock,
		Watson
	}

	public enum Weapon {
		Unknown,
		Fists,
		Firearm
	}

	TextGenerator _textGenerator;
	TextGenerator textGenerator {
		get {
			if( _textGenerator == null ) {
				_textGenerator = Hierarchy.GetComponentWithTag<TextGenerator>();
			}
			return _textGenerator;
		}
	}
	
	public Camera hudCam;
	public HUDIcon weapon_crosshair;
	public HUDIcon weapon_name;
	public HUDIcon hitFlash;
	public HUDIcon score_text;
	public HUDIcon score_field;
	public HUDIcon accuracy_text;
	public HUDIcon accuracy_field;

	public Texture2D hitDirTexture;
	
	public HUDPortraits portraits;
	public HUDHealthBars healthBars;
	public HUDWeapons weapons;
	public HUDScoring scoring;

	Character activeCharacter;

	public void SetCrosshair( Texture2D texture, float alpha ) {
		weapon_crosshair.texture = texture;
		weapon_crosshair.alpha = alpha;
	}

	public void SetCrosshair( float alpha ) {
		weapon_crosshair.alpha = alpha;
	}

	public float GetCrosshairAlpha() {
		return weapon_crosshair.alpha;
	}

	public Coroutine HitFlash( float time, float fadeInTime, float fadeOutTime, Transform t, Vector3 enemy ) {
		// The indicator is placed at the world point of the HUD camera's viewport centre.
		HUDHitIndicator.Create( t, enemy, hudCam.ViewportToWorldPoint( new Vector3( .5f, .5f, 0 ) ), hitDirTexture );

		return StartCoroutine(DoHitFlash( time, fadeInTime, fadeOutTime ));
	}
	
	/// <summary>
	/// Fades the flash in to alpha .5, holds it for time seconds, then fades it back to 0; each
	/// step is yielded, so they run one after another.
	/// </summary>
	IEnumerator DoHitFlash( float time, float fadeInTime, float fadeOutTime ) {
		yield return StartCoroutine( FadeHit( 0, .5f, fadeInTime ) );
		yield return new WaitForSeconds(time);
		yield return StartCoroutine( FadeHit( .5f, 0, fadeOutTime ) );
	}
	
	IEnumerator FadeHit( float from, float to, float time ) {
		hitFlash.alpha = from;
		Timer t = new Timer( time );
		while( t ) {
			hitFlash.alpha = Mathf.Lerp( from, to, t.progress );
			yield return null;
		}
		// Sets the exact end alpha, since the last lerp step may stop short of it.
		hitFlash.alpha = to;
	}

	public void UpdateHolstered ( Character character, PlayerWeapon weapon, bool holstered ) {
		// Unknown characters are ignored, and a missing HUDWeapons panel throws
		// ArgumentNullException.
		if ( character == Character.Unknown ) {
			return;
		}
		if( weapons == null ) {
			throw new ArgumentNullException("You tried to update a weapon but you didn't assign 'HUDWeapons' in the inspector");
		}
		weapons.SetHolstered( character, holstered );
		// The name is shown only when the active character draws a weapon, not when it holsters
		// one.
		if ( character == activeCharacter && !holstered ) {
			ShowWeaponName( weapon );
		}

	}
	
	public void UpdateWeapon ( Character character, PlayerWeapon weapon ) {
		if ( character == Character.Unknown ) {
			return;
		}
		if( weapons == null ) {
			throw new ArgumentNullException("You tried to update a weapon but you didn't assign 'HUDWeapons' in the inspector");
		}
		
		weapons.SwitchWeapon( character, weapon.type );
		if ( character == activeCharacter ) {
			ShowWeaponName( weapon );
		}
	}

	// update score
	public void UpdateScore ( int score ) {
		scoring.UpdateScore( score );
	}

	// update accuracy
	public void UpdateAccuracy ( float accuracy ) {
		// Turns a 0–1 fraction into a whole percent; for example, 0.873 becomes 87.
		int accuracyInt = Mathf.RoundToInt( (accuracy)*100 );
		scoring.UpdateAccuracy( accuracyInt );
	}

	// update ammo in weapon
	public void UpdateAmmo ( Character character, Weapon weapon, int ammo ) {
		if ( character == Character.Unknown || weapon == Weapon.Unknown ) {
			return;
		}
		if( weapons == null ) {
			throw new ArgumentNullException("You tried to update a weapon but you didn't assign 'HUDWeapons' in the inspector");
		}
		weapons.UpdateAmmo( character, weapon, ammo );
	}

	// flash ammo
	public Coroutine FlashAmmo ( Character character, Weapon weapon ) {
		if ( character == Character.Unknown || weapon == Weapon.Unknown ) {
			return null;
		}
		if( weapons == null ) {
			throw new ArgumentNullException("You tried to update a weapon but you didn't assign 'HUDWeapons' in the inspector");
		}
		// The flash lasts a fixed 2 seconds; character and weapon are only checked, not passed on.
		return weapons.FlashAmmo( 2 );
	}

	public void UpdateHealth ( Character character, float health ) {
		if ( character == Character.Unknown ) {
			return;
		}
		if( healthBars == null ) {
			throw new ArgumentNullException("You tried to update the character's health but you didn't assign 'HUDHealthBars' in the inspector");
		}
		healthBars.UpdateHealth( character, health );
	}

	public void SwitchChar( Character newChar ) {
		if( portraits == null ) {
			throw new ArgumentNullException("You tried to update the character portraits but you didn't assign 'HUDPortraits' in the inspector");
		}
		// Portraits are required; the health bar and weapon panels are updated only when assigned.
		portraits.UpdateChar( newChar );
		if( healthBars != null ) {
			healthBars.SwitchCharacter( newChar );
		}
		if( weapons != null ) {
			weapons.SwitchCharacter( newChar );
		}
		// Set last, so later UpdateWeapon and UpdateHolstered calls compare against the new
		// character.
		activeCharacter = newChar;
	}

	public void ShowWeaponName( PlayerWeapon weapon ) {
		string text = translator.Translate( weapon.identifier );
		Texture2D texture = textGenerator.GetText( text );
		weapon_name.texture = texture;
		weapon_name.alpha = 1;
		// Stopping by name before restarting keeps an older fade from dimming the fresh name;
		// starting by name is what lets StopCoroutine find it.
		StopCoroutine("DoShowWeaponName");
		StartCoroutine("DoShowWeaponName", 1f);
	}

	/// <summary>
	/// With fadeTime 1, the name stays fully shown for 0.5 seconds, then fades to 0 over 1 second.
	/// </summary>
	IEnumerator DoShowWeaponName( float fadeTime ) {
		yield return new WaitForSeconds( 0.5f );
		Timer t = new Timer( fadeTime );
		float startAlpha = weapon_name.alpha;
		while( t ) {
			weapon_name.alpha = Mathf.Lerp( startAlpha, 0, t.progress );
			yield return null;
		}
		weapon_name.alpha = 0;
	}

}
