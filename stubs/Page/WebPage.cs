// Stand-in for the web page that hosts the game: it answers the game's Application.ExternalCall
// and ExternalEval as the page's script would, replying with SendMessage to the named object.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WebPage
{
	/// <summary>The parameters the page hands to the game, in its query form.</summary>
	private static readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

	/// <summary>Answers the game's calls from now on; address is where the game's files lie (this machine).</summary>
	public static void Install(string address)
	{
		parameters["absoluteAddress"] = address;
		Host.externalCall = Call;
		Host.externalEval = script => Debug.Log("[page] eval " + script);
	}

	static void Call(string function, object[] args)
	{
		if (function == "sendInitVariables")
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> p in parameters)
				pairs.Add(WWW.EscapeURL(p.Key) + "=" + WWW.EscapeURL(p.Value));
			GameObject target = GameObject.Find((string)args[0]);
			if (target != null)
				target.SendMessage((string)args[1], string.Join("&", pairs));
			return;
		}
		Debug.Log("[page] no answer to " + function);
	}
}
