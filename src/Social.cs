/*
 * Defines requests that run through the hosting page's JavaScript and requests sent to the game's
 * server scripts. A JSRequest first creates its own persistent object under a shared grouping
 * object and gives it a JSReceiver that forwards replies to OnResponse. It then evaluates the
 * script from CreateRequest and polls each frame until a reply or Cancel arrives. Finally
 * ParseResponse turns the reply into result. The FB_ requests build such scripts, each sending its
 * reply back to the request's object by name. SaveRequest, PrefsRequest and RedeemGiftsRequest
 * build WWW calls for WWWRequest and parse the text they get back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public abstract class JSRequest<T> : Request<T>
{
	protected abstract string CreateRequest ();
	protected abstract T ParseResponse (string message);

	/// <summary>
	/// Stays null until DoHandle creates it, so CreateRequest implementations can use its name only
	/// from that point on.
	/// </summary>
	protected GameObject gameObject;
	JSReceiver receiver;
	bool waiting;

	/// <summary>
	/// Static fields of a generic class exist once per type argument. Each JSRequest&lt;T&gt; type
	/// therefore counts ids from 0 separately and keeps its own grouping object.
	/// </summary>
	private static int lastId = 0;

	private int _id = -1;

	/// <summary>
	/// An id is taken from the counter the first time it is read and kept afterwards.
	/// </summary>
	private int id {
		get {
			if (_id < 0) {
				_id = lastId++;
			}
			return _id;
		}
	}

	private static GameObject _groupingObject = null;

	public static GameObject groupingObject {
		get {
			if (_groupingObject == null) {
				_groupingObject = new GameObject ("JavaScript Requests");
				GameObject.DontDestroyOnLoad (_groupingObject);
			}
			return _groupingObject;
		}
	}

	/// <summary>
	/// When false, the request's object is left in place after the request ends and stays under the
	/// grouping object across scene loads.
	/// </summary>
	public bool autoDestroy = true;
	
	public string response {
		get;
		private set;
	}
	
	public bool cancelled {
		get;
		private set;
	}

	protected JSRequest ()
	{	
	}

	protected override sealed IEnumerator DoHandle ()
	{
		// Resetting the flags here means a Cancel made before Start has no effect on this run.
		waiting = true;
		cancelled = false;
		// The object has to exist before CreateRequest runs, because the scripts embed its name as
		// the SendMessage target.
		gameObject = new GameObject ("JSRequest_"+Support.GetHash(id.ToString ()));
		gameObject.transform.parent = groupingObject.transform;
		receiver = gameObject.AddComponent<JSReceiver>();
		receiver.SetCallback(new JSReceiver.Callback(OnResponse));
		GameObject.DontDestroyOnLoad (gameObject);

		string script = CreateRequest ();
		Application.ExternalEval (script);
			
		// Waits until OnResponse, called by the receiver or by Cancel, clears waiting. With no
		// reply the loop never ends.
		while (waiting) {
			yield return null;
		}
		
		result = ParseResponse(response);

		if (autoDestroy) {
			GameObject.Destroy (gameObject);
		}
		
	}
	
	public void Cancel ()
	{
		cancelled = true;
		OnCancel ();
		// Passing an empty reply ends the wait in DoHandle, so ParseResponse still runs with "" as
		// its input. FB_LogoutRequest, for example, then yields false.
		OnResponse (string.Empty);
	}
	
	public void OnResponse (string message)
	{
		response = message;
		waiting = false;
	}
	
	protected virtual void OnCancel ()
	{
	}
}

public class SaveRequest : WWWRequest<bool>
{
	int score;
	int level;
	int vehicle;
	int platform;
	int[] upgrades;
	string userId;
	string challenge;

	public SaveRequest (int score, int levelId, int vehicleId, int[] upgrades) : this(score, levelId, vehicleId, upgrades, string.Empty)
	{
	}

	public SaveRequest (int score, int levelId, int vehicleId, int[] upgrades, string userId) : this(score, levelId, vehicleId, upgrades, userId, string.Empty)
	{
	}

	public SaveRequest (int score, int levelId, int vehicleId, int[] upgrades, string userId, string challengeHash) {
		this.score = score;
		this.level = levelId;
		this.vehicle = vehicleId;
		this.upgrades = upgrades;
		this.userId = userId;
		this.challenge = challengeHash;


		// platform is this fixed value in every SaveRequest. It is sent and also signed.
		platform = (int)Platform.Facebook;
	}

	/// <summary>
	/// The signature hashes score, level, vehicle, upgrades text, platform, uid and challenge,
	/// concatenated in that order. An empty uid or challenge is left out of the form and adds
	/// nothing to the signed text. For score 120, level 3, vehicle 2 and upgrades {1,4}, the signed
	/// text starts "12032", then "1,4", then the platform number.
	/// </summary>
	protected override WWW CreateRequest ()
	{
		string url = Support.absoluteAddress + "src/connect.php?";
		StringBuilder signature = new StringBuilder ();
		
		string upgradesString = JoinInts (upgrades);
		
		WWWForm form = new WWWForm();
		form.AddField("action", "set");
		form.AddField("field", "highscores");
		form.AddField("score", score);
		signature.Append(score);
		form.AddField("level", level);
		signature.Append(level);
		form.AddField("vehicle", vehicle);
		signature.Append(vehicle);
		form.AddField("upgrades", upgradesString);
		signature.Append (upgradesString);
		form.AddField("platform", platform);
		signature.Append (platform);
		if (!string.IsNullOrEmpty(userId)) {
			form.AddField("uid", userId);
		}
		signature.Append (userId);
		if (!string.IsNullOrEmpty (challenge)) {
			form.AddField("challenge", challenge);
		}
		signature.Append (challenge);
		form.AddField("signature", Support.GetHash(signature.ToString()));
		
		return new WWW(url, form);
	}
	
	protected override bool ParseResponse (string message)
	{
		Hashtable data = JSON.JsonDecode (message) as Hashtable;
		// Counts as success if the reply is "success" in any case, or if it decodes to a JSON
		// object with a "game" key.
		bool success = (message.ToLower () == "success") || (data != null && data.ContainsKey ("game"));
		if (!success) {
			Debug.LogError ("[FB] - Uploading gamedata failed.\n" + message);
		}
		
		return success;
	}
}

public class PrefsRequest : WWWRequest<string>
{
	string uid;
	
	public PrefsRequest (string userId)
	{
		uid = userId;
	}
	
	protected override WWW CreateRequest ()
	{
		string url = Support.absoluteAddress + "scripts/connect.php";
		// Only the user id is signed.
		string toSign = uid;
		
		WWWForm form = new WWWForm();
		form.AddField("action", "get");
		form.AddField("field", "prefs");
		form.AddField("id", uid);
		form.AddField("signature", Support.GetHash(toSign));
		
		return new WWW(url, form);
	}
	
	protected override string ParseResponse (string message)
	{
		string prefsString = string.Empty;
		// Any failure, such as a reply that is not a JSON object or has no "prefs" key, leaves the
		// empty string. A missing key yields null from the Hashtable, whose ToString then throws.
		try {
			Hashtable jsResp = (Hashtable)JSON.JsonDecode (message);
			prefsString = jsResp ["prefs"].ToString ();
		} catch (System.Exception) {
			Debug.LogWarning ("[FB] - No prefs loaded from database.");
		}
		
		return prefsString;
	}
}

public class RedeemGiftsRequest : WWWRequest<List<int>>
{
	string uid;
	string hash;
	public int requestedId = -1;

	public RedeemGiftsRequest (string uid, string hash)
	{
		this.uid = uid;
		this.hash = hash;
	}

	protected override WWW CreateRequest ()
	{
		// The same seed is sent as key and later appended to the expected signature. It is drawn
		// once per request, so both uses see one value.
		string url = string.Format ("{0}src/connect.php?action=get&field=gift&uid={1}&hash={2}&key={3}", Support.absoluteAddress, uid, hash, seed);
		return new WWW (url);
	}

	protected override List<int> ParseResponse (string message)
	{
		List<int> result = new List<int> ();
		StringBuilder signature = new StringBuilder ();
		
		try {
			Hashtable response = JSON.JsonDecode (message) as Hashtable;
			ArrayList gifts = response ["gifts"] as ArrayList;
			// Each gift id is followed by a comma, then the seed is appended, so gifts [3, 7] with
			// seed 42 give the signed text "3,7,42".
			for (int i = 0; i < gifts.Count; i++) {
				object o = gifts [i];
				int id = int.Parse (o.ToString ());
				result.Add (id);
				signature.Append (id);
				if (i != gifts.Count) {
					signature.Append (",");
				}
			}
			// The linked id is kept only if it is among the gifts; otherwise requestedId is -1.
			requestedId = int.Parse (response ["linked"].ToString ());
			if (!result.Contains(requestedId)) {
				requestedId = -1;
			}

			signature.Append (seed);
			string responseSignature = response ["signature"].ToString ();


			string mySignature = Support.GetHash (signature.ToString ());
			if (responseSignature != mySignature) {
				throw new System.Exception ("Invalid signature detected");
			}
		} catch (System.Exception e) {
			result.Clear ();
			requestedId = -1;
			Debug.LogError (string.Format ("[GC] Invalid response format.\n{0}", e.ToString ()));
		}

		return result;
	}
}

public class FB_LoginRequest : JSRequest<Person>
{	
	Translator translator;
	
	public FB_LoginRequest (Translator translator)
	{
		this.translator = translator;
	}
	
	protected override string CreateRequest ()
	{
		// Braces are doubled for string.Format, and the texts go in as JSON strings, which
		// JavaScript reads as string literals. The reply returns by SendMessage to this request's
		// object.
		return string.Format(
		@"(function() {{
			var gameObject	= '{0}';
			var callback	= '{1}';
			
			if (typeof(FBS) == 'undefined') {{
				GetUnity().SendMessage(gameObject, callback, 'FBS undefined');
			}}
			else {{
				FBS.login({2}, {3}, {4}, gameObject, callback);
			}}
		}})();",
		gameObject.name,
		JSReceiver.ResponseFunction,		
		JSON.JsonEncode(translator.Translate("fb_login_message")),
		JSON.JsonEncode(translator.Translate("fb_login_connect")),
		JSON.JsonEncode(translator.Translate("fb_login_cancel")));
	}
	
	protected override Person ParseResponse (string message)
	{
		Person session;
		try {
			Hashtable jsResp = JSON.JsonDecode(message) as Hashtable;
			// Any exception thrown by decoding, Person.Create or LoadPicture is caught, and the
			// request's result is then null.
			session = Person.Create (jsResp);
			session.LoadPicture ();
		}
		catch (System.Exception) {
			session = null;
			Debug.Log ("[FB] - Invalid response. No Facebook session available. (" + message + ")");
		}
		
		return session;
	}
}

public class FB_LogoutRequest : JSRequest<bool>
{
	public FB_LogoutRequest ()
	{
	}
	
	protected override string CreateRequest ()
	{
		return 
			@"
			(function(){
				FB.logout(function(response){
					GetUnity().SendMessage('" + gameObject.name + "', '" + JSReceiver.ResponseFunction + @"', '1');
				});
			})();
		";
	}

	/// <summary>
	/// Only the exact reply "1" counts as success.
	/// </summary>
	protected override bool ParseResponse (string message)
	{
		return message == "1";
	}
}

public class FB_StatusRequest : JSRequest<object>
{
	public FB_StatusRequest ()
	{
	}

	protected override string CreateRequest ()
	{
		// The object name and the callback name are pasted between single quotes in the script.
		StringBuilder request = new StringBuilder (
		@"(function() {
			var gameObject	= '").Append(gameObject.name).Append (@"';
			var callback	= '").Append (JSReceiver.ResponseFunction).Append (@"';
			if (typeof(FBS) == 'undefined') {
				GetUnity().SendMessage(gameObject, callback, 'FBS undefined');
			}
			else {
				FBS.getStatus(gameObject, callback);
			}
		})();");
		return request.ToString ();
	}

	protected override object ParseResponse (string message)
	{
		// Whatever text comes back, including the "FBS undefined" message, is handed to the JSON
		// decoder unchanged.
		return JSON.JsonDecode (message);
	}
}

public class FB_GraphRequest : JSRequest<object>
{
	protected Hashtable parameters;
	protected string graphPath = "/me";
	protected string httpMethod = "GET";
	
	public FB_GraphRequest (string graphPath, string httpMethod, Hashtable parameters)
	{
		this.graphPath = graphPath;
		this.httpMethod = httpMethod;
		this.parameters = parameters;
	}
	
	protected override string CreateRequest ()
	{	
		StringBuilder request = new StringBuilder();
		request.Append("(function() { var gameObject = '");
		request.Append(gameObject.name);
		request.Append("'; var callback = '");
		request.Append(JSReceiver.ResponseFunction);
		request.Append("'; if (typeof(FBS) == 'undefined') { GetUnity().SendMessage(gameObject, callback, 'FBS undefined'); } else { ");
		// A "query" parameter switches to FBS.fqlRequest with only that query, encoded as a JSON
		// string. The other parameters are not sent.
		if (parameters != null && parameters.ContainsKey("query")) {
			request.Append("FBS.fqlRequest(").Append(JSON.JsonEncode(parameters["query"].ToString()));
		}
		else {
			// Otherwise, with the default path and method, the script reads
			// FBS.graphRequest('/me', 'GET', <parameters as JSON>, gameObject, callback).
			request.Append("FBS.graphRequest('");
			request.Append(graphPath);
			request.Append("', '");
			request.Append(httpMethod);
			request.Append("', ");				
			request.Append(JSON.JsonEncode(parameters));
		}
		request.Append(", gameObject, callback);");
		// The first brace closes the else block and the second closes the function before it is
		// invoked.
		request.Append("}})();");
		
		return request.ToString ();
	}
	
	protected override object ParseResponse (string message)
	{
		return JSON.JsonDecode (message);
	}
}
