/*
 * Holds the four sets of battle sounds for an enemy, and each getter returns a clip name from its
 * own set.
 */
using UnityEngine;

public class EnemyBattleChatter : MonoBehaviour
{
	public CharacterSoundCollection apprehensionSounds = new CharacterSoundCollection();
	public CharacterSoundCollection alertSounds = new CharacterSoundCollection();
	public CharacterSoundCollection attackSounds = new CharacterSoundCollection();
	public CharacterSoundCollection takingFireSounds = new CharacterSoundCollection();
	
	public string GetApprehension() { return apprehensionSounds.GetClipName(); }
	public string GetAlert() { return alertSounds.GetClipName(); }
	public string GetAttack() { return attackSounds.GetClipName(); }
	public string GetTakingFire() { return takingFireSounds.GetClipName(); }
}
