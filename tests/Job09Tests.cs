/*
 * Drives knock-out, respawn and damage through scripted input from Play.Run. Each test starts from
 * Fight.Ready and reads the results off CharacterStatus, PlayerControl, GUI.record and
 * Fight.scoring.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9: damage, death and respawn - health, damage modifiers, hit reactions, the deathbox, the checkpoint.</summary>
public class Job09Tests
{
	[Fact]
	public void WalkingIntoTheWaterKnocksTheHeroOutAndHeRespawnsAtTheStart()
	{
		PlayerControl holmes = Fight.Ready();
		CharacterStatus status = Level.holmes.GetComponent<CharacterStatus>();
		// Kept before moving, so the respawn can be measured against the start Holmes had when the
		// fight began.
		Vector3 start = holmes.startPos;

		Play.Run("axis Vertical -1", "wait 1.6", "axis Vertical 0", "wait 0.5");
		Assert.True(status.health <= 0);
		Assert.False(holmes.allowControl);
		Assert.Contains(GUI.record, d => d.text == "Keep away from the water: it knocks you out.");

		// Four seconds covers the respawn: health back at maxHealth, control back and a position
		// within 0.5 of the start all show it happened.
		Play.Run("wait 4");
		Assert.Equal(status.maxHealth, status.health);
		Assert.True(holmes.allowControl);
		Assert.True(Vector3.Distance(start, Level.holmes.transform.position) < 0.5f);
		Assert.Contains(GUI.record, d => d.text == "You were knocked out. 500 points were taken from your score.");
		Assert.Equal(0, Fight.scoring.score);
	}

	[Fact]
	public void AfterTheCheckpointTheHeroRespawnsBesideIt()
	{
		PlayerControl holmes = Fight.Ready();
		Transform second = GameObject.Find("Respawn Spot 2").transform;
		// Turning the second spot to 90 degrees lets the facing check tell its rotation apart from
		// the 0 expected at the other spot.
		second.rotation = Quaternion.Euler(0, 90, 0);
		Play.Run("axis Horizontal -1", "wait 0.7", "axis Horizontal 0", "axis Vertical -1", "wait 1.6", "axis Vertical 0");
		// The walk past the checkpoint moves Holmes's start to z = -3, the position the respawn is
		// checked against later.
		Assert.Equal(-3f, holmes.startPos.z);
		// Each hero faces the way of the spot he stands on.
		foreach (PlayerControl p in new[] { holmes, Level.watson.GetComponent<PlayerControl>() })
			Assert.Equal(p.startPos == second.position ? 90 : 0, Mathf.RoundToInt(p.startRot.eulerAngles.y));

		Play.Run("wait 4");
		Assert.True(Level.holmes.GetComponent<CharacterStatus>().health > 0);
		Assert.True(Mathf.Abs(Level.holmes.transform.position.z + 3f) < 0.5f);
	}

	[Fact]
	public void TheDamageModifierScalesByWeaponTypeAndInvulnerableTakesNothing()
	{
		Fight.Ready();
		CharacterStatus status = Level.holmes.GetComponent<CharacterStatus>();
		float health = status.health;

		status.Damage(new DamageData(WeaponType.firearm, 10, Level.enemy, InteractorType.enemy));
		// Ten firearm damage costs 5 and ten melee damage costs 10, so after both hits health is
		// 15 below where it began. The third hit, taken while invulnerable, leaves it there.
		Assert.Equal(health - 5, status.health);
		status.Damage(new DamageData(WeaponType.melee, 10, Level.enemy, InteractorType.enemy));
		Assert.Equal(health - 15, status.health);
		status.invulnerable = true;
		status.Damage(new DamageData(WeaponType.melee, 10, Level.enemy, InteractorType.enemy));
		Assert.Equal(health - 15, status.health);
	}

	[Fact]
	public void AMeleeHitHoldsTheHeroUntilItsReactionHasPlayed()
	{
		PlayerControl holmes = Fight.Ready();
		Level.holmes.GetComponent<CharacterStatus>().Damage(new DamageData(WeaponType.melee, 10, Level.enemy, InteractorType.enemy));
		// Two frames let the hit reaction begin, and it blocks movement.
		Play.Run("frames 2");
		Assert.False(holmes.allowMovement);

		// Drawing the revolver meanwhile crossfades the body to idle: the hit reaction still plays out.
		Play.Run("button Weapon2 down", "button Weapon2 up", "wait 2");
		Assert.True(holmes.allowMovement);
		Assert.True(holmes.allowAttack);
	}

	[Fact]
	public void AHitEnemyReactsAndTurnsOnItsAttacker()
	{
		Fight.Ready();
		AIObject ai = Level.enemy.GetComponent<AIObject>();
		// The culprit passed here is Holmes, so he is the one the enemy is expected to target.
		Level.enemy.GetComponent<CharacterStatus>().Damage(5, WeaponType.melee, Level.holmes);
		Play.Run("frames 2");

		Assert.True(Level.enemy.GetComponent<AIMeleeCombat>().takingHit);
		Assert.Equal(Level.holmes, ai.currentTarget);
	}
}
