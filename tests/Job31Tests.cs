using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 31: footsteps by surface, character sounds and voices, enemy chatter.</summary>
public class Job31Tests
{
	static string[] Sounds(GameObject go)
	{
		return go.GetComponents<AudioSource>().Select(a => a.clip.name).ToArray();
	}

	[Fact]
	public void FootstepsOnTheStreetAndOnTheWoodenPlatformPickTwoSoundSets()
	{
		Extras.Ready();
		PlayerGetSurfaceTag surface = Level.holmes.GetComponent<PlayerGetSurfaceTag>();
		Extras.WalkUntil("Horizontal -1", () => Sounds(Level.holmes).Length > 0, 60);
		Assert.Equal("Stone", surface.currentSurfaceTag);
		Assert.NotEmpty(Sounds(Level.holmes));
		Assert.All(Sounds(Level.holmes), s => Assert.StartsWith("footstep_stone", s));

		// Up on the platform the steps sound of wood.
		Level.holmes.transform.position = new Vector3(-21f, 4f, -2f);
		Play.Run("wait 1.1");
		Extras.WalkUntil("Vertical 1", () => Sounds(Level.holmes).Any(s => s.StartsWith("footstep_wood")), 60);
		Assert.Equal("Wood", surface.currentSurfaceTag);
		Assert.Contains(Sounds(Level.holmes), s => s.StartsWith("footstep_wood"));
	}

	[Fact]
	public void AVoiceSpeaksOnTheFirstCallAndThenKeepsQuietForItsCooldown()
	{
		Fight.Ready();
		// The enemy body calls out the battle chatter's alert as it turns on a hero...
		Assert.True(Foes.Until(() => Sounds(Level.enemy).Any(s => s.StartsWith("enemy_alert")), 2));
		// ...and one death cry, as its death broadcasts it, in place of the alert.
		Level.enemy.BroadcastMessage("PlayDeathSound");
		Level.enemy.BroadcastMessage("PlayDeathSound");
		Play.Run("frames 1");
		Assert.Single(Sounds(Level.enemy));
		Assert.StartsWith("enemy_death", Sounds(Level.enemy)[0]);

		EnemyBattleChatter chatter = GameObject.FindWithTag("EnemyBattleChatter").GetComponent<EnemyBattleChatter>();
		Assert.StartsWith("enemy_attack", chatter.GetAttack());
		Assert.Equal(string.Empty, chatter.GetAttack());
		Play.Run("wait 0.6");
		Assert.StartsWith("enemy_attack", chatter.GetAttack());
	}
}
