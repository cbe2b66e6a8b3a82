using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 27: score and HUD - kills and hits score, accuracy, the HUD's digits; notifications.</summary>
public class Job27Tests
{
	static HUD hud { get { return Hierarchy.GetComponentWithTag<HUD>(); } }

	[Fact]
	public void ShootingShowsAmmoScoreAndAccuracyOnTheHud()
	{
		Fight.Ready();
		CharacterStatus enemy = Level.enemy.GetComponent<CharacterStatus>();
		Fight.RaiseRevolver();
		Assert.Equal(12, hud.weapons.ammo.number);

		Play.Run("button Attack down");
		for (int i = 0; i < 8 && enemy.health > 0; i++)
			Play.Run("wait 1");
		Play.Run("button Attack up", "frames 2");

		Scoring scoring = Fight.scoring;
		Assert.Equal(Fight.Revolver(Level.holmes).ammunition, hud.weapons.ammo.number);
		Assert.Equal(scoring.score, hud.scoring.scoreNumbers.number);
		Assert.True(scoring.score >= 150);
		Assert.Equal(Mathf.RoundToInt(scoring.playerAccuracy * 100), hud.scoring.accuracyNumbers.number);
		Assert.InRange(scoring.playerAccuracy, 0.01f, 1f);
	}

	[Fact]
	public void AKnockoutIsExplainedAndAfterRespawnItsPenaltyIsTold()
	{
		Fight.Ready();
		Play.Run("axis Vertical -1", "wait 1.6", "axis Vertical 0", "wait 0.5");
		Assert.Contains(GUI.record, d => d.text == "Keep away from the water: it knocks you out.");

		Play.Run("wait 4");
		Assert.Contains(GUI.record, d => d.text == "You were knocked out. 500 points were taken from your score.");
		Assert.Equal(0, Fight.scoring.score);
	}

	[Fact]
	public void WalkingIntoAHintTriggerShowsItsNotification()
	{
		Fight.Ready();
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
