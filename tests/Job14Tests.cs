using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The enemies the example places in the level, by the names the scene gives them.</summary>
static class Foes
{
	public static GameObject Get(string name)
	{
		return Level.enemyByName[name];
	}

	public static AIObject AI(string name)
	{
		return Get(name).GetComponent<AIObject>();
	}

	/// <summary>
	/// Into the level, with only the named enemies of this part left: the others (also those of
	/// the waves, which are held back) are removed as the game removes them.
	/// </summary>
	public static void ToLevelWith(params string[] keep)
	{
		Play.ToLevel();
		WaveManager waves = (WaveManager)UnityEngine.Object.FindObjectOfType(typeof(WaveManager));
		if (waves != null)
			waves.enabled = false;
		List<GameObject> kept = keep.Select(Get).ToList();
		foreach (AIObject ai in UnityEngine.Object.FindObjectsOfType(typeof(AIObject)))
			if (!kept.Contains(ai.gameObject))
				Hierarchy.SafeDestroy(ai.gameObject);
		Host.Step();
		// The target picker forgets them as it forgets the dead.
		AITargetPicker picker = Hierarchy.GetComponentWithTag<AITargetPicker>("EnemyTargetPicker");
		foreach (List<AIObject> list in new[] { picker.allHostiles, picker.mainHostiles, picker.buddyHostiles })
			list.RemoveAll(ai => ai == null);
	}

	/// <summary>Records the hits a hero takes (CharacterStatus tells its object OnHit).</summary>
	public class Hits : MonoBehaviour
	{
		public readonly List<DamageData> taken = new List<DamageData>();
		/// <summary>The state the culprit (an enemy) was in when it dealt each hit.</summary>
		public readonly List<AIState> culpritStates = new List<AIState>();

		void OnHit(DamageData damage)
		{
			taken.Add(damage);
			AIObject ai = damage.culprit != null ? damage.culprit.GetComponent<AIObject>() : null;
			culpritStates.Add(ai != null ? ai.state : AIState.hostile);
		}
	}

	/// <summary>Records from now on the hits both heroes take.</summary>
	public static void Watch()
	{
		foreach (bool holmes in new[] { true, false })
		{
			Hits hits = Play.Hero(holmes).GetComponent<Hits>() ?? Play.Hero(holmes).AddComponent<Hits>();
			hits.taken.Clear();
			hits.culpritStates.Clear();
		}
	}

	/// <summary>The states culprit was in when it hit either hero since Watch.</summary>
	public static List<AIState> StatesWhenHitting(GameObject culprit)
	{
		return new[] { true, false }.Select(h => Play.Hero(h).GetComponent<Hits>())
			.SelectMany(hits => hits.taken.Select((d, i) => new { d, state = hits.culpritStates[i] }))
			.Where(x => x.d.culprit == culprit).Select(x => x.state).ToList();
	}

	/// <summary>The hits culprit dealt either hero since Watch.</summary>
	public static List<DamageData> HitsBy(GameObject culprit)
	{
		return new[] { true, false }.SelectMany(h => Play.Hero(h).GetComponent<Hits>().taken).Where(d => d.culprit == culprit).ToList();
	}

	public static GameObject Holmes { get { return Play.Hero(true); } }

	/// <summary>Puts Holmes at pos, facing dir (north when not given), and Watson two steps behind him.</summary>
	public static void Put(Vector3 pos, Vector3? dir = null)
	{
		Vector3 forward = dir ?? Vector3.forward;
		Holmes.transform.position = pos;
		Holmes.transform.rotation = Quaternion.LookRotation(forward);
		Play.Hero(false).transform.position = pos - forward * 2;
		Play.Hero(false).transform.rotation = Quaternion.LookRotation(forward);
	}

	/// <summary>Runs frames until cond holds, for at most seconds of game time; true if it came to hold.</summary>
	public static bool Until(Func<bool> cond, float seconds)
	{
		int frames = (int)(seconds * 30);
		for (int i = 0; i < frames; i++)
		{
			if (cond())
				return true;
			Host.Step();
		}
		return cond();
	}
}

/// <summary>Job 14: enemies sleep out of range, wake near a hero, see him, hear a shot and pass alerts on.</summary>
public class Job14Tests
{
	[Fact]
	public void AnEnemySleepsUntilAHeroComesNearThenWakesAndTurnsOnTheHeroItSees()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject sleeper = Foes.AI("Sleeper");
		Assert.Equal(AIState.asleep, sleeper.state);
		Assert.False(sleeper.GetComponent<Renderer>().enabled);

		// Within its sleepRange (10), in front of it (it faces east).
		Foes.Put(new Vector3(-12, 0, -18), Vector3.left);
		Assert.True(Foes.Until(() => sleeper.state == AIState.hostile, 1));

		Assert.True(sleeper.GetComponent<Renderer>().enabled);
		Assert.Contains(sleeper.name + " attempts to switch to state 'IDLE'", Play.log);
		Assert.NotNull(sleeper.currentTarget);
		Assert.Equal("Player", sleeper.currentTarget.tag);
	}

	[Fact]
	public void AnIdleEnemyDoesNotSeeAHeroBehindItButTurnsToAShotAndThenSeesHim()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject sleeper = Foes.AI("Sleeper");
		Foes.Put(new Vector3(-22, 0, -14));
		Assert.True(Foes.Until(() => sleeper.state == AIState.idle, 0.5f));
		Assert.False(Foes.Until(() => sleeper.state != AIState.idle, 1));

		Foes.Holmes.GetComponentInChildren<Weapon_Firearm>().GetComponent<NoiseSource>().MakeNoise();
		Assert.True(Foes.Until(() => sleeper.state == AIState.hostile, 2.5f));
	}

	[Fact]
	public void AnIdleEnemyThatSeesNoHeroWalksToItsPatrolSpotAndBack()
	{
		Foes.ToLevelWith("Brute");
		AIObject brute = Foes.AI("Brute");
		// In the south strip behind the brute (which faces north): within its sleepRange, out of its sight.
		Foes.Put(new Vector3(12.5f, 0, -24), Vector3.back);
		Assert.True(Foes.Until(() => brute.state == AIState.idle, 0.5f));
		Assert.True(Foes.Until(() => brute.transform.position.x > 14.5f, 8));
		Assert.True(Foes.Until(() => brute.transform.position.x < 10, 14));
		Assert.Equal(AIState.idle, brute.state);
	}

	[Fact]
	public void ASightingIsRelayedHopByHopToAlliesInRangeOnly()
	{
		Play.ToLevel();
		AIObject brute = Foes.AI("Brute");
		Foes.Get("Brute").GetComponent<AIEyes>().OnEnterView(Foes.Holmes.GetComponent<PlayerEyesAndRange>());

		Assert.NotNull(brute.currentTarget);
		// Thug and the gunner stand within broadcastRange (8) of the brute; the turret and the
		// sleeper do not.
		Assert.NotNull(Foes.AI("Thug").currentTarget);
		Assert.NotNull(Foes.AI("Gunner").currentTarget);
		Assert.Null(Foes.AI("Turret").currentTarget);
		Assert.Null(Foes.AI("Sleeper").currentTarget);
	}

	[Fact]
	public void OnlyANoiseWithinHearingRangeMakesAnEnemyLook()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject sleeper = Foes.AI("Sleeper");
		AIEars ears = sleeper.GetComponent<AIEars>();
		Foes.Put(new Vector3(-22, 0, -14));
		Foes.Until(() => sleeper.state == AIState.idle, 0.5f);

		// Too far: a noise of range 5 made 20 units off.
		ears.ListenForNoise(new Noises.Noise(new Vector3(-18, 0, 2), 5, Foes.Holmes));
		Assert.False(Foes.Until(() => sleeper.navigation.focus != null, 1));

		ears.ListenForNoise(new Noises.Noise(new Vector3(-18, 0, 2), 30, Foes.Holmes));
		Assert.True(Foes.Until(() => sleeper.navigation.focus != null, 1));
	}

	[Fact]
	public void EnemiesReleasedFromTheLeashGoBackToIdle()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject sleeper = Foes.AI("Sleeper");
		Foes.Put(new Vector3(-12, 0, -18), Vector3.left);
		Assert.True(Foes.Until(() => sleeper.state == AIState.hostile, 1));

		AIObject.ForceAllLeashed(true);
		AIObject.ForceAllLeashed(false);
		Assert.Equal(AIState.idle, sleeper.state);
	}
}
