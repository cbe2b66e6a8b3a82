/*
 * Waits for the page's Facebook script to report that it is ready, giving up after maxWaitTime
 * seconds. finished turns true when the callback arrives, when the wait times out, or at once when
 * Facebook is off. A caller that arrives while a wait is running blocks until the busy flag
 * clears.
 */
using UnityEngine;
using System.Collections;

public class FacebookInitializer : Initializer
{
	#region Modules

	bool busy;
	bool initialized;
	public float maxWaitTime = 10f; // Seconds
    #endregion


	public override bool finished
    {
		get { return initialized; }
	}
	
	public override IEnumerator Initialize()
    {
		// Need to bypass if FB is off
		if(!Facebook.useFacebook || initialized)
        {
            Debug.Log("No facebook! Break");
			initialized = true;
			yield break;
		}
		
		// A second caller waits here for the first caller's wait to end rather than registering
		// the callback again.
		if(busy)
        {
			while(busy) yield return null;
			yield break;
		}
		
		busy = true;
		
		// Page may load after Unity - Register FBManager's name for external callbacks
		string script = string.Format("FBS.setInitCallback('{0}', 'OnFacebookInitialized');", gameObject.name);
		Application.ExternalEval(script);
		
		yield return StartCoroutine(WaitForInit(maxWaitTime));
	}
	
	IEnumerator WaitForInit(float waitTime)
    {
		Timer t = new Timer(waitTime, true);
		while(!initialized && t) yield return null;
		
		// On timeout initialized is still set to true, so finished reports done and initialization
		// can continue without Facebook.
		if(!initialized)
        {
			Debug.LogError("[FB] Initialization request timed out.");
			initialized = true;
		}
		busy = false;
	}
	
	public void OnFacebookInitialized()
    {
		initialized = true;
		Debug.Log("[FB] JavaScript SDK initialized.");
	}
}
