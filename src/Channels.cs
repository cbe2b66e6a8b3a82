using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The audio channels by name, made on first use at full volume.
/// </summary>
public static class Channels {

	static Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

	public static Channel GetChannel(string name)
	{
		Channel channel;
		if (!channels.TryGetValue(name, out channel))
		{
			channel = new Channel(name);
			channels.Add(name, channel);
		}
		return channel;
	}

	public static void SetVolumeForChannel(Channel channel, float volume)
	{
		channel.SetVolume(volume);
	}
}
