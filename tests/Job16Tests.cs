using UnityEngine;
using Xunit;

/// <summary>Job 16: gunners keep their distance and fire salvos.</summary>
public class Job16Tests
{
	[Fact]
	public void AGunnerKeepsItsDistanceAndItsSalvosLowerTheHerosHealth()
	{
		Foes.ToLevelWith("Gunner");
		AIObject gunner = Foes.AI("Gunner");
		Foes.Put(new Vector3(15, 0, -9), Vector3.back);
		Foes.Watch();

		Assert.True(Foes.Until(() => Foes.HitsBy(gunner.gameObject).Count > 0, 4));
		Assert.Equal(AIState.hostile, gunner.state);
		Assert.True(Vector3.Distance(gunner.transform.position, Foes.Holmes.transform.position) > 4);
	}

	[Fact]
	public void AGunnerStopsItsSalvoRatherThanShootAnAlly()
	{
		Foes.ToLevelWith("Gunner", "Thug");
		AIObject gunner = Foes.AI("Gunner");
		AIMachineGunCombat gun = gunner.GetComponent<AIMachineGunCombat>();
		// Holmes within the gun's reach but beyond the sleepRange of both; the thug stands right
		// in front of the gun, between the gunner and Holmes.
		Foes.Put(gunner.transform.position + Vector3.forward * 17);
		Foes.Get("Thug").transform.position = gunner.transform.position + Vector3.forward * 1.5f;
		gunner.currentTargetEyes = Foes.Holmes.GetComponent<PlayerEyesAndRange>();
		float thug = Foes.Get("Thug").GetComponent<CharacterStatus>().health;

		gun.StartFighting(Foes.Holmes.GetComponent<Player>());
		Assert.True(Foes.Until(() => gun.hitFriendly, 3));
		Assert.Equal(thug, Foes.Get("Thug").GetComponent<CharacterStatus>().health);
	}

	[Fact]
	public void AGunnerWithoutAnimationsKeepsFiring()
	{
		Foes.ToLevelWith("Gunner");
		AIObject gunner = Foes.AI("Gunner");
		Object.Destroy(gunner.GetComponentInChildren<Animation>());
		Host.Step();
		Foes.Put(new Vector3(15, 0, -9), Vector3.back);
		Foes.Watch();

		// Watson's shots hit it meanwhile; neither the hits nor the salvo need the clips.
		Assert.True(Foes.Until(() => Foes.HitsBy(gunner.gameObject).Count > 1, 4));
	}
}
