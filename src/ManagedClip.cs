using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A sound of the game by id, as listed in the scene's ManagedAudio: the clip, the channel whose
/// volume it follows and its own volume. Each Play call makes a new AudioSource, which one-shot
/// sounds remove again when the clip has played.
/// </summary>
[System.Serializable]
public class ManagedClip {

	public string id;
	public AudioClip clip;
	public string channel = "sfx";
	public float volume = 1f;

	/// <summary>
	/// Sources that sit on objects made only to carry them; cleaning up removes the object too.
	/// </summary>
	static List<AudioSource> carriers = new List<AudioSource>();

	/// <summary>
	/// Plays the sound once, not placed in the world (as heard at the listener).
	/// </summary>
	public AudioSource PlayOnce()
	{
		return Play(new GameObject("Sound " + id), true, false);
	}

	/// <summary>
	/// Plays the sound once at a point in the world.
	/// </summary>
	public AudioSource PlayOnce(Vector3 position)
	{
		return Play(CarrierAt(position), true, false);
	}

	/// <summary>
	/// Plays the sound once from the object, following it as it moves.
	/// </summary>
	public AudioSource PlayOnce(GameObject go)
	{
		return Play(go, false, false);
	}

	/// <summary>
	/// Plays the sound in a loop at a point, until CleanUp is called with the source.
	/// </summary>
	public AudioSource PlayLooping(Vector3 position)
	{
		return Play(CarrierAt(position), true, true);
	}

	/// <summary>
	/// Plays the sound in a loop from the object; if it already loops this sound there, that
	/// source is given back instead of starting another.
	/// </summary>
	public AudioSource PlayLooping(GameObject go)
	{
		foreach (AudioSource playing in go.GetComponents<AudioSource>())
		{
			if (playing.loop && playing.isPlaying && playing.clip == clip)
			{
				return playing;
			}
		}
		return Play(go, false, true);
	}

	/// <summary>
	/// Stops the source and removes it (with its object if the object was made for it).
	/// </summary>
	public void CleanUp(AudioSource source)
	{
		bool carrier = carriers.Remove(source);
		if (source == null)
		{
			return;
		}
		source.Stop();
		if (carrier)
		{
			Object.Destroy(source.gameObject);
		}
		else
		{
			Object.Destroy(source);
		}
	}

	GameObject CarrierAt(Vector3 position)
	{
		GameObject go = new GameObject("Sound " + id);
		go.transform.position = position;
		return go;
	}

	AudioSource Play(GameObject go, bool carrier, bool loop)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		Channels.GetChannel(channel).Add(source, volume);
		source.Play();
		if (carrier)
		{
			carriers.Add(source);
		}
		if (!loop)
		{
			Coroutines.Run(CleanUpWhenPlayed(source));
		}
		return source;
	}

	IEnumerator CleanUpWhenPlayed(AudioSource source)
	{
		// Sounds play in real time, whatever Time.timeScale is.
		Timer t = new Timer(clip != null ? clip.length : 0f, true);
		while (t && source != null)
		{
			yield return null;
		}
		CleanUp(source);
	}
}
