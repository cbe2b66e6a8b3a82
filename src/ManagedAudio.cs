using UnityEngine;

/// <summary>
/// Holds the game's sounds by id; the scene has one. Scripts get a sound with GetClip.
/// </summary>
public class ManagedAudio : MonoBehaviour {

	public ManagedClip[] clips = new ManagedClip[0];

	static ManagedAudio instance;

	void Awake()
	{
		instance = this;
		// The saved audio setting sets the channel volumes before any sound plays.
		GameSettings.Load();
	}

	/// <summary>
	/// The sound with the id, or null when there is none.
	/// </summary>
	public static ManagedClip GetClip(string id)
	{
		if (instance == null)
		{
			instance = (ManagedAudio)Object.FindObjectOfType(typeof(ManagedAudio));
		}
		if (instance == null)
		{
			return null;
		}
		foreach (ManagedClip c in instance.clips)
		{
			if (c != null && c.id == id)
			{
				return c;
			}
		}
		return null;
	}
}
