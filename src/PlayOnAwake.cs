using UnityEngine;
using System.Collections;

// For when you don't want to play sounds from the level or sound manager

public class PlayOnAwake : MonoBehaviour
{
	public string soundClip;
	
	System.Collections.IEnumerator Start ()
	{
		// short delay for load
		yield return new WaitForSeconds(0.2f);
		ManagedClip clip = ManagedAudio.GetClip(soundClip);
		if (clip != null)
		{
			clip.PlayOnce(transform.position);
		}
	}
}
