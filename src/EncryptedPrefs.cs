using UnityEngine;

/// <summary>
/// Settings kept between runs. In this form values are stored plainly in PlayerPrefs, as strings.
/// </summary>
public static class EncryptedPrefs {

	/// <summary>
	/// The stored value as an int, or defaultValue when it is missing or not a number.
	/// </summary>
	public static int GetInt(string key, int defaultValue)
	{
		int value;
		if (PlayerPrefs.HasKey(key) && int.TryParse(PlayerPrefs.GetString(key), out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static void Set(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
}
