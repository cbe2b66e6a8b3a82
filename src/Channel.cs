using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named group of sounds sharing one volume (e.g. "sfx", "music"); see Channels.
/// </summary>
public class Channel {

	public string name;

	/// <summary>
	/// Factor applied to the volume of every sound of the channel.
	/// </summary>
	public float volume = 1f;

	/// <summary>
	/// Live sources and their own volume before the channel's factor.
	/// </summary>
	Dictionary<AudioSource, float> sources = new Dictionary<AudioSource, float>();

	public Channel(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Plays the source at baseVolume times the channel volume, now and after volume changes.
	/// </summary>
	public void Add(AudioSource source, float baseVolume)
	{
		Forget();
		sources[source] = baseVolume;
		source.volume = baseVolume * volume;
	}

	/// <summary>
	/// Sets the channel volume and applies it to its sources.
	/// </summary>
	public void SetVolume(float newVolume)
	{
		volume = newVolume;
		Scale(1f);
	}

	/// <summary>
	/// Plays the sources at their own volume times the channel volume times factor (the music's
	/// overall level, see Music.Fade).
	/// </summary>
	public void Scale(float factor)
	{
		Forget();
		foreach (KeyValuePair<AudioSource, float> pair in sources)
		{
			pair.Key.volume = pair.Value * volume * factor;
		}
	}

	/// <summary>
	/// Drops the sources that have been destroyed.
	/// </summary>
	void Forget()
	{
		List<AudioSource> gone = new List<AudioSource>();
		foreach (AudioSource source in sources.Keys)
		{
			if (source == null)
			{
				gone.Add(source);
			}
		}
		foreach (AudioSource source in gone)
		{
			sources.Remove(source);
		}
	}
}
