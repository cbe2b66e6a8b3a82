using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Random picks from arrays and lists, and stepping through enum values.
/// </summary>
public static class Arrays {

	/// <summary>
	/// A random element, or the default value when there are none.
	/// </summary>
	public static T PickRandom<T>(this IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Removes a random element from the list and returns it; the default value when empty.
	/// </summary>
	public static T PickRandomAndRemove<T>(this List<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		int i = Random.Range(0, list.Count);
		T picked = list[i];
		list.RemoveAt(i);
		return picked;
	}

	/// <summary>
	/// The next value of the enum in declaration order, wrapping from the last to the first.
	/// </summary>
	public static T CycleEnum<T>(T value) where T : struct, System.Enum
	{
		T[] values = (T[])System.Enum.GetValues(typeof(T));
		int i = System.Array.IndexOf(values, value);
		return values[(i + 1) % values.Length];
	}
}
