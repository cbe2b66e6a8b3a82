using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the music, on the object tagged "Music": looping tracks taken from ManagedAudio by id,
/// each faded in and out on its own, under an overall level that Fade sets. The volume also
/// follows the "music" channel; the overall level also holds for the channel's other sounds
/// (the level music, which the waves start).
/// </summary>
public class Music : MonoBehaviour {

	class Track {
		public ManagedClip clip;
		public AudioSource source;
		public float level;
		public int fade; // counts fades started, so that a newer fade stops an older one
	}

	List<Track> tracks = new List<Track>();
	float level = 1f;
	int levelFade;

	/// <summary>
	/// Fades every other track out over fadeOut seconds and the track with the id in over fadeIn
	/// seconds, starting it if it is not playing.
	/// </summary>
	public void CrossFadeMusic(string id, float fadeOut, float fadeIn)
	{
		ManagedClip clip = ManagedAudio.GetClip(id);
		Track next = null;
		foreach (Track t in tracks.ToArray())
		{
			if (clip != null && t.clip == clip)
			{
				next = t;
			}
			else
			{
				StartCoroutine(FadeTrack(t, 0f, fadeOut));
			}
		}
		if (clip == null)
		{
			Debug.LogWarning("Music: no clip " + id);
			return;
		}
		if (next == null)
		{
			next = new Track();
			next.clip = clip;
			next.source = gameObject.AddComponent<AudioSource>();
			next.source.clip = clip.clip;
			next.source.loop = true;
			next.source.volume = 0f;
			next.source.Play();
			tracks.Add(next);
		}
		StartCoroutine(FadeTrack(next, 1f, fadeIn));
	}

	/// <summary>
	/// Fades all tracks out over the given seconds and stops them.
	/// </summary>
	public void FadeOutAll(float duration)
	{
		foreach (Track t in tracks.ToArray())
		{
			StartCoroutine(FadeTrack(t, 0f, duration));
		}
	}

	/// <summary>
	/// Fades the overall music level (0 silent, 1 full) over the given seconds; tracks keep playing.
	/// </summary>
	public void Fade(float to, float duration)
	{
		StartCoroutine(FadeLevel(to, duration));
	}

	IEnumerator FadeTrack(Track track, float to, float duration)
	{
		int fade = ++track.fade;
		float from = track.level;
		for (Timer t = new Timer(duration, true); t && track.fade == fade; )
		{
			track.level = Mathf.Lerp(from, to, t.progress);
			yield return null;
		}
		if (track.fade != fade)
		{
			yield break;
		}
		track.level = to;
		if (to <= 0f)
		{
			tracks.Remove(track);
			if (track.source != null)
			{
				track.source.Stop();
				Destroy(track.source);
			}
		}
	}

	IEnumerator FadeLevel(float to, float duration)
	{
		int fade = ++levelFade;
		float from = level;
		for (Timer t = new Timer(duration, true); t && levelFade == fade; )
		{
			level = Mathf.Lerp(from, to, t.progress);
			yield return null;
		}
		if (levelFade == fade)
		{
			level = to;
		}
	}

	void Update()
	{
		Channel channel = Channels.GetChannel("music");
		foreach (Track t in tracks)
		{
			if (t.source != null)
			{
				t.source.volume = t.clip.volume * t.level * level * channel.volume;
			}
		}
		channel.Scale(level);
	}
}
