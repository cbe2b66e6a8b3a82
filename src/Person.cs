/*
 * Holds user profiles pooled by id, each with its own copy of a default picture that can later be
 * filled from a URL. Create returns the pooled object for a known id, so different field values
 * passed for the same id are ignored. LoadPicture downloads the image once through a coroutine and
 * writes it into that picture texture. Equality compares ids only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Person
{
	private static Texture2D _defaultPicture;

	public static readonly string[] supportedImages = { ".jpg", ".jpeg", ".png" };

	public static Texture2D defaultPicture
	{
		get
		{
			if (_defaultPicture == null)
			{
				// Falls back to a 1x1 transparent texture if the resource is missing.
				_defaultPicture = (Texture2D)Resources.Load("default_user_pic");

				if (_defaultPicture == null)
				{
					_defaultPicture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					_defaultPicture.SetPixel(0,0, Color.clear);
					_defaultPicture.Apply();
				}

				// Make it persist between scenes
				GameObject.DontDestroyOnLoad(_defaultPicture);
			}

			return _defaultPicture;
		}
	}

	private Person () {}

	protected Person(string id, string name, string firstName, string pictureUrl)
	{
		this.id = id; this.name = name; this.firstName = firstName; this.pictureUrl = pictureUrl;
		picLoaded = false;

		// Start with a copy of the default picture
		Texture2D dp = defaultPicture;
		// Each person gets a separate texture so a download never overwrites the shared default.
		picture = new Texture2D(dp.width, dp.height, dp.format, false);
		picture.SetPixels(dp.GetPixels());
		picture.Apply();
		GameObject.DontDestroyOnLoad(picture);
	}

	protected static Dictionary<string, Person> pool = new Dictionary<string, Person>();

	public string id { get; private set; }
	public string name { get; private set; }
	public string firstName { get; private set; }

	public string pictureUrl { get; private set; }
	public Texture2D picture { get; private set; }

	protected bool picLoaded { get; private set; }
	
	public static Person Create(string id, string name, string firstName, string pictureUrl)
	{
		Person n;
		if (pool.ContainsKey(id))
		{
			n = pool[id];
		}
		else
		{
			n = new Person(id, name, firstName, pictureUrl);
			pool.Add(id, n);
		}

		return n;
	}

	public static Person Create(Hashtable data)
	{
		// Uses "uid" and "pic_square" when present, else "id" and "picture"; a missing key yields
		// null, and calling ToString on it throws.
		string id = data.ContainsKey("uid") ? data["uid"].ToString() : data["id"].ToString();
		string pic = data.ContainsKey("pic_square") ? data["pic_square"].ToString() : data["picture"].ToString();
		string name = data["name"].ToString();
		string firstName = data["first_name"].ToString();

		return Create(id, name, firstName, pic);
	}

	public Coroutine LoadPicture() { return LoadPicture(false); }
	public Coroutine LoadPicture(bool forceReload) { return Coroutines.Run(LoadPictureImpl(forceReload)); }
	private IEnumerator LoadPictureImpl(bool reload)
	{
		if (picLoaded && !reload) yield break;
		if (!IsValidPictureUrl(pictureUrl)) yield break;

		WWW www = new WWW(pictureUrl);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			www.LoadImageIntoTexture(picture);
		}
		// Set even when the download fails, so a failed picture is not retried unless forceReload
		// is passed.
		picLoaded = true;
	}

	public static bool IsValidPictureUrl(string url)
	{
		int x = url.LastIndexOf('.');
		if (x < 0) return false;

		// The extension includes the dot and is compared case-sensitively, so "a.PNG" or a URL
		// with a query string after the extension is rejected.
		string extension = url.Substring(x, url.Length - x);
		return Array.IndexOf(supportedImages, extension) >= 0;
	}

	public override string ToString()
	{
		return string.Format("(id: {0}, name: {1}, firstName: {2}, picture: {3})", id, name, firstName, pictureUrl);
	}

	public override bool Equals(object obj)
	{
		return this == (obj as Person);
	}

	public override int GetHashCode()
	{
		return id.GetHashCode() + name.GetHashCode();
	}

	public static bool operator ==(Person a, Person b)
	{
		// Matching references, including two nulls, are equal; otherwise only non-null objects
		// with the same id are.
		if (System.Object.ReferenceEquals(a, b)) return true;
		if (System.Object.ReferenceEquals(a, null) || System.Object.ReferenceEquals(b, null)) return false;
		return a.id == b.id;
	}
	public static bool operator !=(Person a, Person b)
	{
		return !(a == b);
	}
}
