/*
 * Loads a scene by name or by build index once Application.CanStreamedLevelBeLoaded reports it
 * ready, polling each frame in a coroutine started through Coroutines.Run. Yielding the returned
 * Coroutine waits until the load has been requested.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
	public static Coroutine LoadScene (string scene)
	{
		return Coroutines.Run (LoadSceneImpl (scene));
	}

	private static IEnumerator LoadSceneImpl (string scene)
	{
		while (!Application.CanStreamedLevelBeLoaded (scene)) {
			yield return null;
		}
		Application.LoadLevel (scene);
	}
	
	public static Coroutine LoadScene (int scene)
	{
		return Coroutines.Run (LoadSceneImpl (scene));
	}
	
	private static IEnumerator LoadSceneImpl (int scene)
	{
		while (!Application.CanStreamedLevelBeLoaded (scene)) {
			yield return null;
		}
		Application.LoadLevel (scene);
	}
}
