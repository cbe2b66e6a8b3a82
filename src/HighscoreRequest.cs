/*
 * Fetches one page of a level's highscore table over HTTP and turns the JSON reply into ScoreEntry
 * objects. The constructors clamp the page window, CreateRequest builds the query from it, and
 * ParseResponse fills the list, numbers each entry's place and sets hasNext from the reported
 * total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighscoreRequest : WWWRequest<List<ScoreEntry>> {
	private int level;
	private int offset;
	private int count;

	public bool hasPrev = false;
	public bool hasNext = false;
	
	public HighscoreRequest(int levelId)
		: this(levelId, 10) {
	}

	public HighscoreRequest(int levelId, int count)
		: this(levelId, 0, count) {
	}
	
	public HighscoreRequest(int levelId, int offset, int count) {
		this.level = levelId;
		this.offset = Mathf.Max(offset, 0);
		// Offset is floored at 0 and count at 1, so (3, -5, 0) requests offset 0 with count 1, and
		// hasPrev is false.
		this.count = Mathf.Max(count, 1);

		this.hasPrev = this.offset > 0;
	}
	
	override protected WWW CreateRequest() {
		string url = string.Format("{0}scripts/highscores.php?level={1}&offset={2}&limit={3}",
									Support.absoluteAddress, level, offset, count);
		
		return new WWW(url);
	}
	
	override protected List<ScoreEntry> ParseResponse(string message) {
		var entries = new List<ScoreEntry>();
		
		try {
			var rootNode = JSON.JsonDecode(message) as Hashtable;
			var scoreList = rootNode["highscores"] as ArrayList;
			
			for (int i=0; i<scoreList.Count; i++) {
				// A malformed entry is skipped with a warning and the rest are kept; its place
				// number is still used up, leaving a gap.
				try {
					var scoreNode = scoreList[i] as Hashtable;
					var score = int.Parse(scoreNode["score"].ToString());
					
					var userNode = scoreNode["user"] as Hashtable;
					var facebookId = userNode["uid"].ToString();
					var name = userNode["name"].ToString();
					var firstName = userNode["first_name"].ToString();
					var profilePic = userNode["pic_square"].ToString();
					
					var info = Person.Create(facebookId, name, firstName, profilePic);
					
					info.LoadPicture();
					
					// Place counts from the page start: offset 20 and i 0 give place 21.
					var place = offset + i + 1; // Array index to denote place
					var scoreEntry = new ScoreEntry(place, score, info);
					
					entries.Add(scoreEntry);
				}
				catch (System.Exception) {
					Debug.LogWarning ("[HS] - Invalid score entry found.");
				}
			}

			var totalCount = int.Parse(rootNode["total"].ToString());

			// With total 35, offset 20 and count 10, 35 > 30, so a next page exists.
			hasNext = totalCount > offset + count;

			// Avoid showing huge result sets
			if (entries.Count > count) {
				entries.RemoveRange(count, entries.Count - count);
			}
		}
		catch (System.Exception) {
			// A missing highscores list or total discards every entry and leaves hasNext as it
			// was.
			Debug.LogWarning("[HS] - Highscore format incorrect.");
			entries.Clear();
		}
		
		return entries;
	}
}
