/*
 * Plays the Holmes-vision finisher against the suspect. StartFinisher raises the fists and walks
 * Holmes in until the suspect's state turns disabled, Prompt reads which key the quick-time prompt
 * asks for, and Played reports whether any AudioSource holds a given clip. One test answers all
 * three prompts, the other answers the first one wrongly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 12: Holmes vision, the finisher with quick-time key prompts.</summary>
public class Job12Tests
{
	/// <summary>
	/// Looked up by tag on every read rather than cached.
	/// </summary>
	static Scoring scoring { get { return GameObject.FindWithTag("Scoring").GetComponent<Scoring>(); } }

	/// <summary>With his fists up Holmes walks up to the suspect until the finisher starts.</summary>
	static AIObject StartFinisher()
	{
		PlayerControl holmes = Extras.Ready();
		AIObject suspect = Level.suspect.GetComponent<AIObject>();
		Play.Run("button Weapon1 down", "button Weapon1 up", "wait 0.5");
		Extras.WalkUntil("Horizontal 1, Vertical 0.5", () => suspect.state == AIState.disabled, 240);
		Assert.Equal(AIState.disabled, suspect.state);
		return suspect;
	}

	/// <summary>The key the prompt shows, read from what OnGUI drew (its texture is named after the key).</summary>
	static string Prompt()
	{
		QTE qte = GameObject.FindWithTag("QTE").GetComponent<QTE>();
		for (int i = 0; i < 120; i++)
		{
			Play.Run("frames 1");
			GUIDraw letter = GUI.record.FirstOrDefault(d => d.texture == "Q" || d.texture == "E" || d.texture == "R");
			// A drawn letter counts only once the prompt's alpha passes 0.5, so no key is pressed
			// while the prompt is still faded out. After 120 frames with no such letter, null is
			// returned.
			if (letter != null && qte.letter.alpha > 0.5f)
				return letter.texture;
		}
		return null;
	}

	static bool Played(string clip)
	{
		return Object.FindObjectsOfType(typeof(AudioSource)).Any(a => ((AudioSource)a).clip != null && ((AudioSource)a).clip.name == clip);
	}

	[Fact]
	public void TheRightKeysInTimeKillTheSuspectAndScore()
	{
		AIObject suspect = StartFinisher();
		int score = scoring.score;

		// The explanation holds time until Space.
		Play.Run("wait 1");
		// A time scale of 0 shows that the explanation has paused the game.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains(GUI.record, d => d.text != null && d.text.StartsWith("Holmes vision:"));
		Play.Run("key Space down", "key Space up");

		for (int i = 0; i < 3; i++)
		{
			string key = Prompt();
			Assert.NotNull(key);
			Play.Run("key " + key + " down", "key " + key + " up", "frames 10");
			Assert.True(Played("holmesvision_correct"));
		}
		// Waits up to 300 frames for the death; the kill is then expected to be worth exactly 200
		// points.
		for (int i = 0; i < 300 && suspect.state != AIState.dead; i++)
			Play.Run("frames 1");
		Assert.Equal(AIState.dead, suspect.state);
		Assert.Equal(score + 200, scoring.score);
		Assert.True(Level.holmes.GetComponent<PlayerControl>().allowControl);
	}

	[Fact]
	public void AWrongKeyEndsTheFinisherAndTheSuspectTurnsHostile()
	{
		AIObject suspect = StartFinisher();
		int score = scoring.score;
		Play.Run("wait 1", "key Space down", "key Space up");

		string key = Prompt();
		// Any key other than the one shown counts as wrong: a Q prompt is answered with E, and an
		// E or R prompt with Q.
		string wrong = key == "Q" ? "E" : "Q";
		Play.Run("key " + wrong + " down", "key " + wrong + " up", "frames 30");
		Assert.True(Played("holmesvision_incorrect"));
		Assert.False(Played("holmesvision_correct"));
		Assert.Equal(AIState.hostile, suspect.state);
		Assert.Equal(score, scoring.score);
		Assert.True(Level.holmes.GetComponent<PlayerControl>().allowControl);
	}
}
