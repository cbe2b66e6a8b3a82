using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lookups through tags and the transform hierarchy, and destruction that warns the object first.
/// </summary>
public static class Hierarchy {

	/// <summary>
	/// The first T on an object tagged with T's class name.
	/// </summary>
	public static T GetComponentWithTag<T>() where T : Component
	{
		return GetComponentWithTag<T>(typeof(T).Name);
	}

	/// <summary>
	/// The first T on an object with the given tag, or null.
	/// </summary>
	public static T GetComponentWithTag<T>(string tag) where T : Component
	{
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
		{
			T component = go.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Every T on the objects tagged with T's class name.
	/// </summary>
	public static List<T> GetComponentsWithTag<T>() where T : Component
	{
		return GetComponentsWithTag<T>(typeof(T).Name);
	}

	/// <summary>
	/// Every T on the objects with the given tag (at most one per object).
	/// </summary>
	public static List<T> GetComponentsWithTag<T>(string tag) where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
		{
			T component = go.GetComponent<T>();
			if (component != null)
			{
				found.Add(component);
			}
		}
		return found;
	}

	/// <summary>
	/// The first T on the transform itself or on one of its parents, nearest first; null if none.
	/// </summary>
	public static T GetComponentInParents<T>(this Transform transform) where T : Component
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// The transform named name among root and all its descendants, depth first; null if none.
	/// </summary>
	public static Transform Find(Transform root, string name)
	{
		if (root.name == name)
		{
			return root;
		}
		foreach (Transform child in root)
		{
			Transform found = Find(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Sends OnSafeDestroy to the object and its children, so that they can unregister, then
	/// destroys it.
	/// </summary>
	public static void SafeDestroy(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		go.BroadcastMessage("OnSafeDestroy", SendMessageOptions.DontRequireReceiver);
		Object.Destroy(go);
	}
}
