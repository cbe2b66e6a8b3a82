/*
 * Plays the ending once the final wave is cleared. Start waits for level initialization, then
 * subscribes to the WaveManager's wave updates. When a completed wave's number equals the total,
 * PlayVictory switches each Player-tagged object to its first weapon and turns off its control,
 * keyed by this component. It then fades the screen out over 2 seconds from transparent white.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Victory : MonoBehaviour 
{
	private WaveManager waves;
	private PlayerControl[] player;
	public Transform exitPositionA;
	public Transform exitPositionB;
	public float moveTime = 5.0f;
	public float fadeAfterSeconds = 3.5f;
	
	public CameraPanToTarget pan;
	
	List<GameObject> ragdolls;
	
	IEnumerator Start() 
	{
        yield return LevelInitialization.WaitUntilReady();
		waves = GameObject.FindWithTag("WaveManager").GetComponent<WaveManager>();
		waves.SubscribeToWaveUpdates(gameObject);
	}
	
	void OnWaveStarted(WaveManager.WaveInformation wave) 
	{
	}
	
	void OnWaveCompleted(WaveManager.WaveInformation wave) 
	{
		// Only the last wave triggers victory; with 5 waves, only the wave numbered 5 does.
		if (wave.number == wave.total) 
		{
			StartCoroutine("PlayVictory");
		}
	}
	
	IEnumerator FadeOutAndExit(float wait) 
	{
		yield return new WaitForSeconds(wait);
	}
	
	IEnumerator PlayVictory() 
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject player in players) {
			WeaponControl wc = player.GetComponent<WeaponControl>();
			wc.SelectWeapon(wc.weapons[0]);
			PlayerControl pc = player.GetComponent<PlayerControl>();
			// Passes this component, so the block can later be lifted with Off's counterpart under
			// the same key.
			pc.allowControl.Off(this);
		}
		// Starting alpha 0 with white colour makes the fade run from clear to white.
		FaderOnGUI.color = new Color(1,1,1,0);
		yield return FaderOnGUI.FadeOut(2.0f);
	}
}
