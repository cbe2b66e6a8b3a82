using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 10: pickups and healing - ammunition and medkit pickups, a medkit heals the hero and the companion close by.</summary>
public class Job10Tests
{
	[Fact]
	public void WalkingIntoTheAmmoPickupAddsAClip()
	{
		Fight.Ready();
		Weapon_Firearm revolver = Fight.Revolver(Level.holmes);
		int ammo = revolver.ammunition;

		Play.Run("axis Horizontal -1", "wait 0.8", "axis Horizontal 0", "wait 0.5");

		Assert.Equal(ammo + revolver.clipSize, revolver.ammunition);
		Assert.Null(GameObject.Find("AmmoPickup"));
	}

	[Fact]
	public void OnlyWatsonCarriesTheMedkitHePicksUp()
	{
		Fight.Ready();
		Medic medic = Level.watson.GetComponent<Medic>();
		int kits = medic.medKits;

		Play.Run("axis Horizontal 1", "wait 0.8", "axis Horizontal 0", "wait 0.5");
		Assert.Equal(kits, medic.medKits);
		Assert.NotNull(GameObject.Find("HealthPickup"));

		Fight.ToWatson();
		// Past the kit's edge at a walk: the kit spins in and out of his reach as it goes, and is taken once.
		Level.watson.transform.position = new Vector3(3.4f, 0, -2);
		Play.Run("axis Vertical 0.3", "wait 2", "axis Vertical 0", "wait 0.5");
		Assert.Equal(kits + 1, medic.medKits);
		Assert.Null(GameObject.Find("HealthPickup"));
	}

	[Fact]
	public void UsingAMedkitHealsWatsonAndHolmesCloseBy()
	{
		Fight.Ready();
		CharacterStatus holmes = Level.holmes.GetComponent<CharacterStatus>();
		CharacterStatus watson = Level.watson.GetComponent<CharacterStatus>();
		Medic medic = Level.watson.GetComponent<Medic>();
		Fight.ToWatson();
		holmes.health = 30;
		watson.health = 20;
		int kits = medic.medKits;

		Play.Run("button Use down", "button Use up");

		Assert.Equal(kits - 1, medic.medKits);
		Assert.Equal(70f, watson.health);
		Assert.Equal(80f, holmes.health);
		Play.Run("button Use down", "button Use up");
		Assert.Equal(70f, watson.health);
	}
}
