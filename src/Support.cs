using UnityEngine;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Access to what the hosting page tells the game (through ParameterGetter), and hashing for
/// signed requests.
/// </summary>
public static class Support {

	/// <summary>
	/// Name of the page parameter holding the game's address.
	/// </summary>
	const string addressKey = "absoluteAddress";

	static ParameterGetter getter;

	/// <summary>
	/// Asks the page for its parameters (once) and gives a coroutine to yield on until they have
	/// arrived or the wait has timed out.
	/// </summary>
	public static Coroutine WaitForParameters()
	{
		if (getter == null)
		{
			getter = ParameterGetter.Create();
		}
		return getter.WaitForParameters();
	}

	/// <summary>
	/// The address the game is served from, ending in '/', e.g. "http://host/game/"; empty until
	/// the page has sent it.
	/// </summary>
	public static string absoluteAddress
	{
		get
		{
			string address;
			if (getter == null || !getter.ready || !getter.parameters.TryGetValue(addressKey, out address))
			{
				return string.Empty;
			}
			return address.EndsWith("/") ? address : address + "/";
		}
	}

	/// <summary>
	/// MD5 of the UTF-8 text, as 32 lower-case hex digits.
	/// </summary>
	public static string GetHash(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder hex = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			hex.Append(b.ToString("x2"));
		}
		return hex.ToString();
	}
}
