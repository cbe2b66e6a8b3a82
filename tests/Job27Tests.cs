/*
 * Checks scoring and the HUD on a level prepared by Fight.Ready. A melee kill of the level's enemy
 * scores 150, and the HUD then shows a score of 150 and an accuracy of 100. A second Ready gives a
 * new Scoring that alone takes later points. A hint trigger draws its text, and Watson's medkit
 * count shows on the HUD while he is the hero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 27: score and HUD - kills and hits score, accuracy, the HUD's digits; notifications.</summary>
public class Job27Tests
{
	/// <summary>
	/// The HUD is looked up on each use.
	/// </summary>
	static HUD hud { get { return Hierarchy.GetComponentWithTag<HUD>(); } }

	[Fact]
	public void AKillScoresItsEnemysPointsAndTheHudShowsScoreAndAccuracy()
	{
		Fight.Ready();
		Level.enemy.GetComponent<CharacterStatus>().Damage(1000, WeaponType.melee, Level.holmes);
		// The test waits two frames so that the HUD can pick up the new score.
		Play.Run("frames 2");

		Assert.Equal(150, Fight.scoring.score);
		Assert.Equal(150, hud.scoring.scoreNumbers.number);
		Assert.Equal(100, hud.scoring.accuracyNumbers.number);
		// The HUD's texts are read from their render textures within bounds.
		Assert.DoesNotContain(Play.log, l => l.Contains("out of bounds"));
	}

	[Fact]
	public void AReloadedLevelScoresOnlyInItsOwnScoring()
	{
		Fight.Ready();
		Scoring old = Fight.scoring;
		Fight.Ready();
		Level.enemy.GetComponent<CharacterStatus>().Damage(1000, WeaponType.melee, Level.holmes);
		Play.Run("frames 2");

		// The Scoring from before the reload stays at zero, so points go only to the current
		// level.
		Assert.Equal(0, old.score);
		Assert.Equal(150, Fight.scoring.score);
	}

	[Fact]
	public void WalkingIntoAHintTriggerShowsItsNotification()
	{
		Fight.Ready();
		// From here Holmes walks forward for half a second into the hint trigger, then stands for
		// half a second while the notice is drawn.
		Level.holmes.transform.position = new Vector3(4, 0, 2);
		Play.Run("axis Vertical 1", "wait 0.5", "axis Vertical 0", "wait 0.5");

		Assert.Contains(GUI.record, d => d.text == "Walk over ammunition and medical kits to pick them up.");
	}

	[Fact]
	public void WatsonsMedkitsShowOnTheHudWhileHeIsTheHero()
	{
		Fight.Ready();
		HUDMediKit medikit = hud.GetComponentInChildren<HUDMediKit>();
		Fight.ToWatson();
		Level.watson.GetComponent<Medic>().medKits = 3;
		Play.Run("frames 2");

		Assert.Equal(3, medikit.icon_number.number);
	}
}
