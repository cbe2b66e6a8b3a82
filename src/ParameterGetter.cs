/*
 * Gets start-up parameters from the hosting page. Create makes a persistent object named goName
 * and calls ObtainParameters. That call asks the page's sendInitVariables function to send a query
 * string back, by object name, to ReceiveParameters. ReceiveParameters fills the dictionary and
 * sets ready. WaitForParameters lets a caller yield until ready is set or waitTimer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParameterGetter : MonoBehaviour
{
	public static string goName = "Parameters";

	public bool ready = false;

	public Dictionary<string, string> parameters {
		get {
			if (!ready) {
				Debug.LogWarning ("Not ready!");
			}
			return _parameters;
		}
	}

	Dictionary<string, string> _parameters = new Dictionary<string, string> ();
	
	public Coroutine WaitForParameters ()
	{
		// The coroutine is started by its method name, so renaming WaitImpl breaks this call only
		// at run time.
		return StartCoroutine ("WaitImpl");
	}
	
	IEnumerator WaitImpl ()
	{
		Timer waitTimer = new Timer (2.0f, true);
		
		while (!ready && waitTimer) {
			yield return null;
		}
		
		if (!ready) {
			Debug.LogError ("Unable to retrieve parameters - wait time expired.");
		}
		else {
			Debug.Log ("PARAMETER GETTER: Received parameters!");
		}
	}

	public void ObtainParameters ()
	{
		Application.ExternalCall ("sendInitVariables", goName, "ReceiveParameters");
	}

	public void ReceiveParameters (string query)
	{
		// Each key and value is unescaped after splitting, so an encoded '&' or '=' stays inside
		// its value. Pairs without exactly one '=' are dropped.
		string[] parts = query.Split ('&');

		foreach (string p in parts) {
			string[] keyValue = p.Split ('=');

			if (keyValue.Length == 2) {
				// A repeated key keeps its last value.
				_parameters [WWW.UnEscapeURL (keyValue [0]).Trim ()] = WWW.UnEscapeURL (keyValue [1]).Trim ();
			}
		}
		// ready is set even when no pair was parsed, so an empty query still ends the wait.
		ready = true;
	}

	public static ParameterGetter Create ()
	{
		GameObject go = new GameObject (goName);
		ParameterGetter pg = go.AddComponent<ParameterGetter> ();
		pg.ObtainParameters ();
		
		GameObject.DontDestroyOnLoad (go);
		
		return pg;
	}
}
