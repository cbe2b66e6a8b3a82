/*
 * Sends score data to the game's server scripts as form posts, each signed with Support.GetHash
 * over concatenated field text, and maps the text replies onto ServerResponse values.
 * FB_PostRequest tells apart success, a missing session and an empty reply. SubmitScoreRequest
 * reports only success or error.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class FB_PostRequest : WWWRequest<ServerResponse>
{
	string points;
	string level;
	string uid;
	string lang;

	public FB_PostRequest (int score, int levelId, string userId, string language)
	{
		points = score.ToString ();
		level = levelId.ToString ();
		uid = userId;
		lang = language;
	}
	
	protected override WWW CreateRequest ()
	{
		string url = Support.absoluteAddress + "src/connect.php?action=set&field=highscores";
		// The signed order (uid, score, level, language) differs from the form order. For uid
		// "u1", score 50, level 2 and language "en", the signed text is "u1502en".
		string toSign = uid + points + level + lang;
		
		WWWForm form = new WWWForm();
		form.AddField("score", points);
		form.AddField("uid", uid);
		form.AddField("level", level);
		form.AddField("language", lang);
		form.AddField("signature", Support.GetHash(toSign));
		
		return new WWW(url, form);
	}
	
	protected override ServerResponse ParseResponse (string message)
	{
		ServerResponse response;
		// Matching ignores case, so "SUCCESS" also counts. Every result other than SUCCESS is
		// logged.
		switch (message.ToLower()) {
		case "success":
			response = ServerResponse.SUCCESS;
			break;
		case "no session":
			response = ServerResponse.NO_SESSION;
			break;
		case "":
			response = ServerResponse.NONE;
			break;
		default:
			response = ServerResponse.ERROR;
			break;
		}

		if (response != ServerResponse.SUCCESS) {
			Debug.LogError ("[FB] - Posting failed.\n" + response.ToString ());
		}
		
		return response;
	}
}

public class SubmitScoreRequest : WWWRequest<ServerResponse>
{
	string userId;
	int score;
	int level;

	public SubmitScoreRequest (string userId, int score, int levelId)
	{
		this.userId = userId;
		this.score = score;
		this.level = levelId;
	}

	protected override WWW CreateRequest ()
	{
		string url = string.Format("{0}scripts/submit.php", Support.absoluteAddress);
		StringBuilder toSign = new StringBuilder ();
		toSign.Append (userId);
		toSign.Append (score);
		// For uid "u1", score 50 and level 2 the signed text is "u1502". This text is also logged
		// before hashing.
		toSign.Append (level);
		WWWForm form = new WWWForm();
		form.AddField("uid", userId);
		form.AddField("score", score);
		form.AddField("level", level);
		form.AddField("signature", Support.GetHash(toSign.ToString()));
		
		Debug.Log (string.Format ("[FB] Submitting score: {0}", toSign.ToString ()));
				
		return new WWW(url, form);
	}

	protected override ServerResponse ParseResponse (string message)
	{
		// A plain "success" in any case wins. Otherwise a JSON object with a "game" key also
		// counts, and anything else becomes ERROR.
		bool success = message.ToLower () == "success";

		if (!success) {
			Hashtable data = JSON.JsonDecode (message) as Hashtable;
			success = (data != null && data.ContainsKey ("game"));
		}

		if (!success) {
			Debug.LogError (string.Format ("[FB] - Submitting score failed: {0}", message));
		}
		
		return success ? ServerResponse.SUCCESS : ServerResponse.ERROR;
	}
}
