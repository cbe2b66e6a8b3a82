using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Images that are not built into the game (such as the logo) but fetched from the game's
/// address: Support.absoluteAddress + "external/img/" + name + ".png". An image that cannot be
/// fetched stays a blank texture.
/// </summary>
public static class ExternalImages {

	static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Fetches the image unless it is there already; yield on the result to wait until it is.
	/// </summary>
	public static Coroutine WaitForImage(string name)
	{
		return Coroutines.Run(Load(name));
	}

	/// <summary>
	/// The image, or null when it has not been fetched.
	/// </summary>
	public static Texture2D GetImage(string name)
	{
		Texture2D image;
		images.TryGetValue(name, out image);
		return image;
	}

	static IEnumerator Load(string name)
	{
		if (GetImage(name) != null)
		{
			yield break;
		}
		string url = Support.absoluteAddress + "external/img/" + name + ".png";
		WWW www = new WWW(url);
		yield return www;

		Texture2D image = new Texture2D(1, 1);
		image.name = name;
		if (string.IsNullOrEmpty(www.error))
		{
			www.LoadImageIntoTexture(image);
		}
		else
		{
			Debug.LogWarning("Image " + name + " not loaded from " + url + ": " + www.error);
		}
		images[name] = image;
	}
}
