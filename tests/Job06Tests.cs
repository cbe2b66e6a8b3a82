/*
 * Checks the two-hero setup: ToggleCharacter presses move control between Holmes and Watson
 * through the PlayerToggling that Play.Toggling returns, and the hero not under control runs in ai
 * mode. Two tests change state before the level loads: the static Level.allowCompanion, which a
 * finally block restores, and the toggling's companion.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 6: two heroes (PlayerToggling, CharacterInputAI, AITargeting, Player).</summary>
public class Job06Tests
{
	[Fact]
	public void ToggleHandsControlToWatsonSwapsThePortraitsAndHolmesFollows()
	{
		Play.ToLevel();
		Play.Quiet();
		GameObject holmes = Play.Hero(true), watson = Play.Hero(false);
		Assert.Contains(GUI.record, d => d.texture == "portrait_holmes");

		Play.Run("button ToggleCharacter down", "button ToggleCharacter up", "wait 0.5");
		Assert.Equal(watson.GetComponent<PlayerControl>(), Play.Toggling().activePlayer);
		Assert.Equal(PlayerControlMode.ai, holmes.GetComponent<PlayerControl>().playerControlMode);
		// The controlled hero's portrait is drawn 80 wide, and the other hero's shows as the small
		// portrait.
		Assert.Contains(GUI.record, d => d.texture == "portrait_watson" && d.rect.width == 80);
		Assert.Contains(GUI.record, d => d.texture == "portrait_holmes_small");

		Vector3 holmesStart = holmes.transform.position;
		Play.Run("axis Vertical 1", "wait 2", "axis Vertical 0", "wait 2");
		Assert.True(watson.transform.position.z > 10f);
		// The two seconds after Watson stops let Holmes, now under ai, follow: he must gain more
		// than 5 along z and end within 10 of Watson.
		Assert.True(holmes.transform.position.z - holmesStart.z > 5f);
		Assert.True(Vector3.Distance(holmes.transform.position, watson.transform.position) < 10f);
	}

	[Fact]
	public void WithoutACompanionHolmesPlaysAloneAndTheSwitchDoesNothing()
	{
		Level.allowCompanion = false;
		try
		{
			Play.ToLevel();
			// The enemies come for Holmes; with no buddy the companion AI has no one to share them with.
			Play.Run("button ToggleCharacter down", "button ToggleCharacter up", "wait 5");

			Assert.False(Level.watson.active);
			Assert.Equal(Play.Hero(true).GetComponent<PlayerControl>(), Play.Toggling().activePlayer);
			Assert.DoesNotContain(Play.log, l => l.Contains("CharacterInputAI"));
		}
		finally
		{
			Level.allowCompanion = true;
		}
	}

	[Fact]
	public void WithNoCompanionAssignedHolmesTakesControlAndTheSwitchSoundLoads()
	{
		// The built callback clears the toggling's companion. Fight.Threw then searches Play.log
		// for a stack-trace line naming PlayerToggling.
		Play.ToLevel(built: () => Play.Toggling().companion = null);

		Assert.Same(Play.Hero(true).GetComponent<PlayerControl>(), Play.Toggling().activePlayer);
		Assert.NotNull(Play.Toggling().switchClip);
		Assert.False(Fight.Threw("PlayerToggling"));
	}

	[Fact]
	public void TheCompanionStandsStillWhileCloseToTheHero()
	{
		Play.ToLevel();
		Play.Quiet();
		GameObject watson = Play.Hero(false);
		Vector3 start = watson.transform.position;

		// Two units away is inside the follow distance (3 to start, 10 to stop following).
		Play.Run("wait 2");
		Assert.True(Vector3.Distance(start, watson.transform.position) < 0.01f);
	}

	[Fact]
	public void ASwitchWhileTheHeroCannotSwitchIsRefusedWithANotice()
	{
		Play.ToLevel();
		Play.Quiet();
		PlayerControl holmes = Play.Hero(true).GetComponent<PlayerControl>();

		holmes.allowCharacterSwitch.Off(holmes);
		Play.Run("button ToggleCharacter down", "button ToggleCharacter up", "wait 0.5");
		Assert.Equal(holmes, Play.Toggling().activePlayer);
		Assert.Contains(GUI.record, d => d.text == "You cannot switch characters right now.");

		holmes.allowCharacterSwitch.On(holmes);
		Play.Run("wait 1", "button ToggleCharacter down", "button ToggleCharacter up", "frames 1");
		Assert.NotEqual(holmes, Play.Toggling().activePlayer);
	}
}
