using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lets scripts wait until the initializers of the loaded scenes have finished.
/// </summary>
public static class LevelInitialization {

	/// <summary>
	/// Initializers started from here, so that many waiting scripts start each one only once.
	/// </summary>
	static HashSet<Initializer> started = new HashSet<Initializer>();

	/// <summary>
	/// Yield on the result: it ends when every Initializer in the scene reports finished. One that
	/// has not finished and was not started here is started, in the order found.
	/// </summary>
	public static Coroutine WaitUntilReady()
	{
		return Coroutines.Run(WaitImpl());
	}

	static IEnumerator WaitImpl()
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(Initializer)))
		{
			Initializer i = (Initializer)o;
			if (!i.finished && started.Add(i))
			{
				i.StartCoroutine(i.Initialize());
			}
			while (i != null && !i.finished)
			{
				yield return null;
			}
		}
	}
}
