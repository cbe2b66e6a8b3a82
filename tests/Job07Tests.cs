using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Into the London level with the intro skipped and no enemy but the body in front of Holmes; shared by the combat tests.</summary>
static class Fight
{
	public static PlayerControl Ready()
	{
		Play.ToLevel();
		PlayerControl holmes = Level.holmes.GetComponent<PlayerControl>();
		Assert.True(holmes.allowControl);
		// The waves stop and their enemies go, leaving the enemy body in front of Holmes alone.
		foreach (WaveManager waves in Object.FindObjectsOfType(typeof(WaveManager)))
			waves.enabled = false;
		foreach (AIObject ai in Object.FindObjectsOfType(typeof(AIObject)))
			if (ai.gameObject != Level.enemy)
				Hierarchy.SafeDestroy(ai.gameObject);
		Play.Run("frames 2");
		// The same spread and choices whichever tests ran before.
		Random.seed = 7;
		return holmes;
	}

	public static Weapon_Firearm Revolver(GameObject hero)
	{
		return hero.GetComponentInChildren<Weapon_Firearm>();
	}

	public static Scoring scoring { get { return GameObject.FindWithTag("Scoring").GetComponent<Scoring>(); } }

	/// <summary>Selects the revolver with its key; it is drawn and raised.</summary>
	public static void RaiseRevolver()
	{
		WeaponControl control = Level.holmes.GetComponent<WeaponControl>();
		// A key pressed while the weapon is still being raised or switched is ignored: press again.
		for (int i = 0; i < 4 && (control.currentWeapon != Revolver(Level.holmes) || control.readyState != WeaponReadyState.raised); i++)
			Play.Run("button Weapon2 down", "button Weapon2 up", "wait 1.5");
		Assert.Same(Revolver(Level.holmes), control.currentWeapon);
		Assert.Equal(WeaponReadyState.raised, control.readyState);
	}

	/// <summary>Switches to Watson (a switch is refused while a weapon is being raised: press again).</summary>
	public static void ToWatson()
	{
		PlayerToggling toggling = Play.Toggling();
		for (int i = 0; i < 4 && toggling.activePlayer != Level.watson.GetComponent<PlayerControl>(); i++)
			Play.Run("button ToggleCharacter down", "button ToggleCharacter up", "wait 1");
		Assert.Same(Level.watson.GetComponent<PlayerControl>(), toggling.activePlayer);
	}

	public static bool Threw(string where)
	{
		return Play.log.Any(l => l.Contains("at " + where));
	}
}

/// <summary>Job 7: firearms - select, raise, aim, fire with spread and ammunition at the enemy in front.</summary>
public class Job07Tests
{
	[Fact]
	public void ToggleWeaponReadinessLowersARaisedRevolverAndRaisesItAgain()
	{
		Fight.Ready();
		Fight.RaiseRevolver();
		WeaponControl control = Level.holmes.GetComponent<WeaponControl>();

		Play.Run("button ToggleWeaponReadiness down", "button ToggleWeaponReadiness up", "wait 1.5");
		Assert.Equal(WeaponReadyState.lowered, control.readyState);
		Play.Run("button ToggleWeaponReadiness down", "button ToggleWeaponReadiness up", "wait 1.5");
		Assert.Equal(WeaponReadyState.raised, control.readyState);
	}

	[Fact]
	public void HoldingAttackWithTheRevolverRaisedSpendsAmmoAndKillsTheEnemyInFront()
	{
		Fight.Ready();
		CharacterStatus enemy = Level.enemy.GetComponent<CharacterStatus>();
		int score = Fight.scoring.score;
		Fight.RaiseRevolver();
		HUD hud = Hierarchy.GetComponentWithTag<HUD>();
		Assert.Equal(12, hud.weapons.ammo.number);

		Play.Run("button Attack down", "wait 1");
		Weapon_Firearm revolver = Fight.Revolver(Level.holmes);
		Assert.True(revolver.weaponDeviation > revolver.minDeviation);	// the spread grows while firing
		for (int i = 0; i < 8 && enemy.health > 0; i++)
			Play.Run("wait 1");
		Play.Run("button Attack up", "frames 2");

		Assert.InRange(revolver.ammunition, 0, 11);
		Assert.True(enemy.health <= 0);
		Assert.True(Fight.scoring.score >= score + 150);
		Assert.Contains(Object.FindObjectsOfType(typeof(GameObject)), o => o.name == "Blood Impact(Clone)");
		Assert.Equal(revolver.ammunition, hud.weapons.ammo.number);
		Assert.Equal(Fight.scoring.score, hud.scoring.scoreNumbers.number);
		Assert.Equal(Mathf.RoundToInt(Fight.scoring.playerAccuracy * 100), hud.scoring.accuracyNumbers.number);
		Assert.InRange(Fight.scoring.playerAccuracy, 0.01f, 1f);
	}

	[Fact]
	public void TheScrollWheelSelectsTheNextWeapon()
	{
		Fight.Ready();
		WeaponControl control = Level.holmes.GetComponent<WeaponControl>();
		for (int i = 0; i < 4 && control.currentWeapon is Weapon_Fists; i++)
			Play.Run("axis Mouse ScrollWheel 1", "axis Mouse ScrollWheel 0", "wait 1.5");

		Assert.Same(Fight.Revolver(Level.holmes), control.currentWeapon);

		// After the fists are taken with their key, the wheel goes on to the revolver again.
		for (int i = 0; i < 4 && !(control.currentWeapon is Weapon_Fists); i++)
			Play.Run("button Weapon1 down", "button Weapon1 up", "wait 2");
		Play.Run("axis Mouse ScrollWheel 1", "axis Mouse ScrollWheel 0", "wait 2");
		Assert.Same(Fight.Revolver(Level.holmes), control.currentWeapon);
	}

	[Fact]
	public void AHeroWithNoWeaponsTakesTheReadinessKeyAndTheWheelWithoutFault()
	{
		Play.ToLevel(built: () => Level.holmes.GetComponent<WeaponControl>().weapons.Clear());
		Play.Run("button ToggleWeaponReadiness down", "button ToggleWeaponReadiness up", "axis Mouse ScrollWheel 1", "axis Mouse ScrollWheel 0", "wait 1");

		Assert.Null(Level.holmes.GetComponent<WeaponControl>().currentWeapon);
		Assert.False(Fight.Threw("WeaponControl"));
	}

	[Fact]
	public void ASemiAutomaticRevolverFiresAPressMadeWithinItsInterval()
	{
		Fight.Ready();
		Fight.RaiseRevolver();
		Weapon_Firearm revolver = Fight.Revolver(Level.holmes);
		revolver.automatic = false;
		int ammo = revolver.ammunition;
		Play.Run("button Attack down", "frames 2", "button Attack up", "frames 2", "button Attack down", "wait 1.5", "button Attack up", "frames 2");

		Assert.Equal(ammo - 2, revolver.ammunition);
	}

	[Fact]
	public void FiringAtNothingHitsNothing()
	{
		Fight.Ready();
		Level.enemy.transform.position = new Vector3(20, 0, -20);
		Fight.RaiseRevolver();
		Play.Run("button Attack down", "wait 1", "button Attack up", "frames 2");

		Assert.InRange(Fight.Revolver(Level.holmes).ammunition, 0, 11);
		Assert.Equal(0f, Fight.scoring.playerAccuracy);
		Assert.Equal(30f, Level.enemy.GetComponent<CharacterStatus>().health);
	}

	[Fact]
	public void WithNoAmmoTheRevolverStopsAndTheFistsComeBack()
	{
		Fight.Ready();
		Fight.RaiseRevolver();
		Weapon_Firearm revolver = Fight.Revolver(Level.holmes);
		revolver.ammunition = 1;

		Play.Run("button Attack down", "wait 2", "button Attack up", "wait 1");

		Assert.Equal(0, revolver.ammunition);
		Assert.IsType<Weapon_Fists>(Level.holmes.GetComponent<WeaponControl>().currentWeapon);
	}

	[Fact]
	public void AimingZoomsThroughTheShoulderCameraAndHalvesTheSpeed()
	{
		PlayerControl holmes = Fight.Ready();
		ZoomMode zoom = Level.holmes.GetComponent<ZoomMode>();
		float speed = holmes.moveSpeed;

		Fight.RaiseRevolver();
		// Zoom waits while a raise (the AI input raises for the player on a new target) holds it off.
		for (int i = 0; i < 30 && !holmes.allowZoom; i++)
			Play.Run("frames 1");
		Play.Run("button Aim down", "frames 3");
		Assert.True(zoom.zoomed);
		Assert.Equal(speed / 2, holmes.moveSpeed);
		Assert.Same(Level.holmes.transform, GameObject.FindWithTag("CameraSystem").GetComponent<ShoulderCamera>().target);

		Play.Run("button Aim up", "frames 3");
		Assert.False(zoom.zoomed);
		Assert.Equal(speed, holmes.moveSpeed);
	}

	[Fact]
	public void AimingWithAHedgeBehindTheRightShoulderKeepsTheCameraOutOfIt()
	{
		PlayerControl holmes = Fight.Ready();
		// The hedge (x -5.25 to -4.75, north end z = -6) stands behind Holmes's right shoulder, where
		// the shoulder camera would be (0.8 behind, 0.4 right).
		Level.holmes.transform.position = new Vector3(-5.45f, 0, -5.5f);
		Fight.RaiseRevolver();
		for (int i = 0; i < 30 && !holmes.allowZoom; i++)
			Play.Run("frames 1");
		Play.Run("button Aim down", "wait 0.5");

		Assert.True(Level.holmes.GetComponent<ZoomMode>().zoomed);
		Assert.InRange(Camera.main.transform.position.x, -5.5f, -5.25f);
	}
}
