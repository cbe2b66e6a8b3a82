using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lets several owners slow or stop time at once: Time.timeScale is the product of the scales of
/// all current owners, 1 with none.
/// </summary>
public static class TimeManager {

	static Dictionary<object, float> modifiers = new Dictionary<object, float>();

	/// <summary>
	/// Sets the owner's scale, replacing any scale it set before.
	/// </summary>
	public static void AddTimeModifier(object owner, float scale)
	{
		modifiers[owner] = scale;
		Apply();
	}

	/// <summary>
	/// Drops the owner's scale; an owner without one changes nothing.
	/// </summary>
	public static void RemoveTimeModifier(object owner)
	{
		modifiers.Remove(owner);
		Apply();
	}

	static void Apply()
	{
		// Owners destroyed without removing their scale are dropped.
		List<object> gone = new List<object>();
		foreach (object owner in modifiers.Keys)
		{
			Object unityObject = owner as Object;
			if ((object)unityObject != null && unityObject == null)
			{
				gone.Add(owner);
			}
		}
		foreach (object owner in gone)
		{
			modifiers.Remove(owner);
		}

		float scale = 1f;
		foreach (float s in modifiers.Values)
		{
			scale *= s;
		}
		Time.timeScale = scale;
	}
}
