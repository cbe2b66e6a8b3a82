/*
 * Follows an enemy from hostile to dead: it plays a death animation and sound, its navigation is
 * switched off, its colliders go and then the object itself is destroyed. A second test kills an
 * enemy in its sleep, and the kill takes effect only once a hero comes near. A third puts an enemy
 * in the disabled state, which holds it in place with rotation blocked until hostile is restored.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 19: a killed enemy plays its death, loses its colliders and is removed.</summary>
public class Job19Tests
{
	[Fact]
	public void AKilledEnemyPlaysItsDeathTurnsItsCollidersOffAndIsRemoved()
	{
		Foes.ToLevelWith("Sleeper");
		GameObject sleeper = Foes.Get("Sleeper");
		AIObject ai = sleeper.GetComponent<AIObject>();
		Foes.Put(new Vector3(-12, 0, -18), Vector3.left);
		// With the heroes put at this spot, the sleeper turns hostile within a second.
		Assert.True(Foes.Until(() => ai.state == AIState.hostile, 1));

		sleeper.GetComponent<CharacterStatus>().Damage(100, WeaponType.firearm, Foes.Holmes);
		Assert.Equal(AIState.dead, ai.state);
		Animation anim = sleeper.GetComponent<Animation>();
		// Either death clip passes.
		Assert.True(anim.IsPlaying("fall") || anim.IsPlaying("death"));
		Assert.Contains(sleeper.GetComponents<AudioSource>(), a => a.clip.name.StartsWith("enemy_death"));
		Assert.False(sleeper.GetComponent<AINavigation>().enabled);
		// The heroes leave its range: it stays dead.
		Foes.Put(new Vector3(12, 0, 12), Vector3.left);
		Play.Run("frames 3");
		Assert.Equal(AIState.dead, ai.state);

		// The colliders are removed while the object still exists.
		Assert.True(Foes.Until(() => sleeper.GetComponentsInChildren<Collider>().Length == 0, 1.5f));
		Assert.NotNull(sleeper);
		// Unity's overloaded equality reports a destroyed object as null, so this waits for the
		// removal itself.
		Assert.True(Foes.Until(() => sleeper == null, 3));
	}

	[Fact]
	public void AnEnemyKilledInItsSleepStaysAsleepUntilAHeroComesNearThenDies()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject ai = Foes.AI("Sleeper");
		ai.GetComponent<CharacterStatus>().Damage(100, WeaponType.firearm, Foes.Holmes);
		Play.Run("wait 0.5");
		// Half a second after lethal damage, the sleeper is still asleep and not yet dead.
		Assert.Equal(AIState.asleep, ai.state);

		Foes.Put(new Vector3(-12, 0, -18), Vector3.left);
		Assert.True(Foes.Until(() => ai.state == AIState.dead, 1));
	}

	[Fact]
	public void ADisabledEnemyStandsStillUntilItIsReleased()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject ai = Foes.AI("Sleeper");
		Foes.Put(new Vector3(-8, 0, -18), Vector3.left);
		Assert.True(Foes.Until(() => ai.state == AIState.hostile, 1));
		Play.Run("wait 0.3");

		ai.AttemptStateSwitch(AIState.disabled);
		Vector3 held = ai.transform.position;
		Play.Run("wait 0.5");
		// While disabled, the enemy's position does not change at all.
		Assert.Equal(held, ai.transform.position);
		Assert.True(ai.navigation.blockRotation);

		ai.AttemptStateSwitch(AIState.hostile);
		Assert.False(ai.navigation.blockRotation);
		Play.Run("wait 0.5");
		Assert.NotEqual(held, ai.transform.position);
	}
}
