using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own, on an object that lasts across
/// scene loads.
/// </summary>
public class Coroutines : MonoBehaviour {

	static Coroutines runner;

	public static Coroutine Run(IEnumerator routine)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("Coroutines");
			runner = go.AddComponent<Coroutines>();
			DontDestroyOnLoad(go);
		}
		return runner.StartCoroutine(routine);
	}
}
