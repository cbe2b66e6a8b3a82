using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 8: fists - punch combos at the enemy in front, the clips' events making the fists lethal.</summary>
public class Job08Tests
{
	/// <summary>Presses Attack (a raise first, then punches) up to count times or until the enemy is down.</summary>
	static void Punch(CharacterStatus enemy, int count)
	{
		for (int i = 0; i < count && enemy.health > 0; i++)
			Play.Run("button Attack down", "wait 0.5", "button Attack up", "frames 3");
	}

	[Fact]
	public void PunchingUpCloseKillsTheEnemyAndScores()
	{
		Fight.Ready();
		CharacterStatus enemy = Level.enemy.GetComponent<CharacterStatus>();
		int score = Fight.scoring.score;
		Play.Run("axis Vertical 1", "wait 0.8", "axis Vertical 0");

		Punch(enemy, 8);

		Assert.True(enemy.health <= 0);
		Assert.True(Fight.scoring.score >= score + 150);
		Assert.IsType<Weapon_Fists>(Level.holmes.GetComponent<WeaponControl>().currentWeapon);
	}

	[Fact]
	public void PunchesAtNothingHurtNoOne()
	{
		Fight.Ready();
		CharacterStatus enemy = Level.enemy.GetComponent<CharacterStatus>();
		Weapon_Fists fists = Level.holmes.GetComponentInChildren<Weapon_Fists>();

		Level.enemy.transform.position = new Vector3(20, 0, -20);
		// Watson beside Holmes, in reach of his right fist: a hero's fists pass through the heroes.
		Level.watson.transform.position = Level.holmes.transform.TransformPoint(new Vector3(0.9f, 0, 0.7f));
		Punch(enemy, 4);
		Play.Run("wait 1");

		Assert.Equal(100f, Level.watson.GetComponent<CharacterStatus>().health);
		Assert.Equal(0f, Fight.scoring.playerAccuracy);
		Assert.False(fists.fistRight.lethal || fists.fistLeft.lethal);
	}

	[Fact]
	public void TheFistsCeaseFireBeforeTheirFirstPunchWithoutFault()
	{
		Fight.Ready();
		Assert.IsType<Weapon_Fists>(Level.holmes.GetComponent<WeaponControl>().currentWeapon);
		Play.Run("frames 10");

		Assert.False(Fight.Threw("Weapon_Fists.CeaseFire"));
	}

	[Fact]
	public void AFistIsLethalOnlyBetweenItsClipsEventsAndHitsOncePerSwing()
	{
		Fight.Ready();
		CharacterStatus enemy = Level.enemy.GetComponent<CharacterStatus>();
		Weapon_Fists fists = Level.holmes.GetComponentInChildren<Weapon_Fists>();
		Level.holmes.transform.position = new Vector3(0.5f, 0, 5);
		Level.holmes.transform.rotation = Quaternion.identity;
		Animation anim = Level.holmes.GetComponent<Animation>();

		anim.Blend("punch_right", 1f, 0f);
		Play.Run("frames 2");
		Assert.False(fists.fistRight.lethal);
		Play.Run("frames 3");
		Assert.Equal(20f, enemy.health);		// lethal from 0.1 s: one hit, then unlethal again
		Play.Run("frames 8");
		Assert.Equal(20f, enemy.health);
		Assert.False(fists.fistRight.lethal);
	}
}
