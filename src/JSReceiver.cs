using UnityEngine;

/// <summary>
/// A Monobehaviour component for dealing with callbacks from JavaScript.
/// It will store a callback function which will be called with any messages sent from JavaScript.
/// </summary>
public class JSReceiver : MonoBehaviour
{
	/// <summary>
	/// Must match the name of OnJSResponse below, because the page calls it by name through
	/// SendMessage.
	/// </summary>
	public static readonly string ResponseFunction = "OnJSResponse";

	public delegate void Callback (string result);
	
	protected Callback callback;
	
	public void SetCallback (Callback function)
	{
		callback = function;
	}
	
	public void OnJSResponse (string message)
	{
		// If no callback is set, the message is dropped.
		if (callback != null) {
			callback (message);
		}
	}
}
